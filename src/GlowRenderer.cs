using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FishingBot
{
    /// <summary>Draws the intro's closing glows, and every frame after the burst.</summary>
    internal sealed class GlowRenderer : IDisposable
    {
        private static readonly Color[] GlowColors = { Color.FromArgb(222, 31, 86), Color.FromArgb(126, 23, 73) };

        /// <summary>
        /// The two glow centres, up-left and down-right of the frame's centre. They sway slowly
        /// from SettleTime on, where they match the end of the burst.
        /// </summary>
        public static (PointF, PointF) ComputeGlowCenters(Size size, double seconds)
        {
            var sway = (float)Math.Sin((seconds - SplashRenderer.SettleTime) * 0.6) * Math.Min(size.Width, size.Height) * 0.03f;
            float cx = size.Width / 2f, cy = size.Height / 2f, dx = size.Width * 0.2f, dy = size.Height * 0.18f;
            return (new PointF(cx - dx + sway, cy - dy), new PointF(cx + dx - sway, cy + dy));
        }

        /// <summary>A soft radial glow in the colour chosen by index (0 or 1), its alpha set by strength.</summary>
        public void DrawGlow(Graphics graphics, PointF centre, float radius, int index, float strength)
        {
            if (radius < 1f || strength <= 0f) return;
            using var path = new GraphicsPath();
            path.AddEllipse(centre.X - radius, centre.Y - radius, radius * 2f, radius * 2f);
            var color = GlowColors[index];
            using var brush = new PathGradientBrush(path)
            {
                CenterPoint = centre,
                CenterColor = Color.FromArgb((int)(255f * Math.Min(1f, strength)), color),
                SurroundColors = new[] { Color.FromArgb(0, color) }
            };
            graphics.FillPath(brush, path);
        }

        /// <summary>Black with the two glows, as the burst leaves them at SettleTime.</summary>
        public void DrawFrame(Graphics graphics, Size size, double seconds)
        {
            graphics.Clear(Color.Black);
            var (topLeft, bottomRight) = ComputeGlowCenters(size, seconds);
            var radius = Math.Min(size.Width, size.Height) * 0.6f;
            DrawGlow(graphics, topLeft, radius, 0, 0.18f);
            DrawGlow(graphics, bottomRight, radius, 1, 0.16f);
        }

        // Nothing is held between frames.
        public void Dispose() { }
    }
}
