using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FishingBot
{
    /// <summary>The program's dark palette, fonts and the shapes its controls are drawn with.</summary>
    internal static class Theme
    {
        public static readonly Color Ink = Color.FromArgb(22, 12, 19);
        public static readonly Color Night = Color.FromArgb(32, 19, 29);
        public static readonly Color Slate = Color.FromArgb(46, 29, 42);
        public static readonly Color Border = Color.FromArgb(64, 47, 60);
        public static readonly Color Accent = Color.FromArgb(222, 31, 86);
        public static readonly Color TextPrimary = Color.FromArgb(246, 238, 243);
        public static readonly Color TextMuted = Color.FromArgb(164, 144, 158);

        public static Font CreateFont(float size) => new Font(FontFamily.GenericSansSerif, size);

        public static void DrawText(Graphics graphics, string text, Rectangle bounds, float size, Color color, bool bold, TextFormatFlags flags)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, size, bold ? FontStyle.Bold : FontStyle.Regular))
                TextRenderer.DrawText(graphics, text, font, bounds, color, flags);
        }

        /// <summary>The program's round mark: an accent disc with a pale ring, faded by alpha (0 to 1).</summary>
        public static void DrawIcon(Graphics graphics, RectangleF bounds, float alpha)
        {
            var a = (int)(255f * alpha);
            using (var fill = new LinearGradientBrush(bounds, Color.FromArgb(a, Accent), Color.FromArgb(a, 126, 23, 73), 45f))
                graphics.FillEllipse(fill, bounds);
            using (var ring = new Pen(Color.FromArgb(a, TextPrimary), bounds.Width * 0.07f))
                graphics.DrawEllipse(ring, RectangleF.Inflate(bounds, -bounds.Width * 0.24f, -bounds.Height * 0.24f));
        }

        public static GraphicsPath CreateRoundedPath(RectangleF bounds, float radius)
        {
            var diameter = radius * 2f;
            var path = new GraphicsPath();
            path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
            path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
            path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        public static void FillRoundedRect(Graphics graphics, RectangleF bounds, Color fill, float radius, Color border)
        {
            using (var path = CreateRoundedPath(bounds, radius))
            using (var brush = new SolidBrush(fill))
            using (var pen = new Pen(border))
            {
                graphics.FillPath(brush, path);
                graphics.DrawPath(pen, path);
            }
        }
    }
}
