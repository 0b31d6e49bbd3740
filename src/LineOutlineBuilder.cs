using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FishingBot
{
    internal static class LineOutlineBuilder
    {
        /// <summary>
        /// A capsule: half-circles of the radius around both ends joined by straight sides. With
        /// both ends on one point it is a circle of that radius.
        /// </summary>
        public static GraphicsPath BuildCapsulePath(PointF from, PointF to, float radius)
        {
            var path = new GraphicsPath();
            float dx = to.X - from.X, dy = to.Y - from.Y, diameter = radius * 2f;
            if (dx * dx + dy * dy < 1e-6f)
            {
                path.AddEllipse(from.X - radius, from.Y - radius, diameter, diameter);
                return path;
            }
            // Each end's half-circle faces away from the other end; AddArc joins the two with the
            // straight sides.
            var angle = (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI);
            path.AddArc(to.X - radius, to.Y - radius, diameter, diameter, angle - 90f, 180f);
            path.AddArc(from.X - radius, from.Y - radius, diameter, diameter, angle + 90f, 180f);
            path.CloseFigure();
            return path;
        }
    }
}
