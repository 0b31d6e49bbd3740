/*
 * Draws each splash frame purely from the elapsed seconds, so the same Render serves both the live
 * window and ExportFrames. Before 2.4 s, the path from LineOutlineBuilder.BuildCapsulePath between
 * two points converging on the centre is filled with a cached gradient texture over a light
 * background, while Theme.DrawIcon's disk fades between 1.1 and 1.48 s. From 2.4 s a textured
 * circle grows until it covers the frame. From 8.0 s two shrinking textured circles sit on black
 * under a darkening overlay with glow spots, and from 10.4 s the GlowRenderer draws the whole
 * frame. The gradient texture is rebuilt only when the frame size changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using App.Text;
using static System.Math;

namespace FishingBot;

/// <summary>
/// Вступительная анимация: градиентный фон проявляется через сужающуюся фигуру и кольцо, затем появляется надпись,
/// после чего кадр гаснет в чёрный со свечением и передаётся отдельному отрисовщику свечения.
/// </summary>
internal sealed class SplashRenderer : IDisposable
{
    public const double PhaseOneStart = 1.1;
    public const double PhaseTwoStart = 2.4;
    public const double PhaseThreeStart = 2.4;
    public const double PhaseThreeEnd = 3.6;
    public const double GlowFadeStart = 4.0;
    public const double GlowFadeEnd = 4.85;
    public const double BurstStart = 7.3;
    public const double BurstEnd = 8.2;
    public const double ExpandStart = 8.0;
    public const double CompletionTime = 10.4;
    public const double SettleTime = 10.4;
    public const double AnimationLength = 13.0;

    private readonly GlowRenderer glow = new();
    private Bitmap? backgroundTexture;
    private Size backgroundTextureSize;

    /// <summary>
    /// Normalises x into 0..1 between the edges, clamps it, and applies 3t²−2t³. For example,
    /// Smoothstep(1.1, 2.4, 1.75) gives t = 0.5 and returns 0.5; values before edge0 return 0 and
    /// values after edge1 return 1.
    /// </summary>
    public static double Smoothstep(double edge0, double edge1, double x)
    {
        var t = Math.Clamp((x - edge0) / (edge1 - edge0), 0.0, 1.0);
        return t * t * (3.0 - 2.0 * t);
    }

    /// <summary>Сила центрального диска в начале ролика: от полной до нуля.</summary>
    public static float BackgroundFade(double seconds)
        => (float)(1.0 - Smoothstep(PhaseOneStart, 1.48, seconds));

    /// <summary>Видимость надписи: нарастает, держится и затем гаснет.</summary>
    public static float GlowIntensity(double seconds)
        => (float)(Smoothstep(GlowFadeStart, GlowFadeEnd, seconds) * (1.0 - Smoothstep(BurstStart, BurstEnd, seconds)));

    /// <summary>Истинно один раз, когда время пересекает начало первой фазы.</summary>
    public static bool CrossesThreshold(double previousSeconds, double seconds)
        => previousSeconds < PhaseOneStart && seconds >= PhaseOneStart;

    /// <summary>Рисует один кадр; пригоден и для окна, и для записи кадров в файлы.</summary>
    public void Render(Graphics graphics, Size size, double seconds)
    {
        // A zero size, such as a minimized window, would make the Bitmap in
        // EnsureBackgroundTexture throw.
        if (size.Width < 1 || size.Height < 1) return;

        EnsureBackgroundTexture(size);
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        graphics.CompositingQuality = CompositingQuality.HighQuality;
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

        // Branches are tested from the latest phase downward, so each time value falls into
        // exactly one of them.
        if (seconds >= SettleTime)
        {
            glow.DrawFrame(graphics, size, seconds);
            return;
        }
        if (seconds >= ExpandStart)
        {
            DrawBurst(graphics, size, seconds);
            DrawCaption(graphics, size, seconds);
            return;
        }

        graphics.Clear(Color.FromArgb(251, 250, 253));
        var c = new PointF(size.Width / 2f, size.Height / 2f);
        // d is the capsule width term, at 48% of the shorter side: 259.2 px for 820×540.
        var d = Min(size.Width, size.Height) * 0.48f;

        // At profile 0 fromCorner is (0,0) and fromEdge is (W,H); at profile 1 both meet at the
        // centre.
        var profile = (float)Smoothstep(PhaseOneStart, PhaseTwoStart, seconds);
        var fromCorner = new PointF(c.X * profile, c.Y * profile);
        var fromEdge = new PointF(size.Width + (c.X - size.Width) * profile,
                                  size.Height + (c.Y - size.Height) * profile);
        var ringStrength = BackgroundFade(seconds);
        if (ringStrength > 0.001f)
        {
            // The disk is 20% of the shorter side, shrinking by up to 6% as profile rises; for a
            // 540 px shorter side it starts at 108 px.
            var diskDiameter = Min(size.Width, size.Height) * 0.20f * (1f - 0.06f * profile);
            Theme.DrawIcon(graphics, new RectangleF(c.X - diskDiameter / 2f, c.Y - diskDiameter / 2f, diskDiameter, diskDiameter), ringStrength);
        }
        if (seconds < PhaseTwoStart)
        {
            using var arcPath = LineOutlineBuilder.BuildCapsulePath(fromCorner, fromEdge, d);
            FillBounded(graphics, arcPath);
        }
        else
        {
            // Кольцо расширяется от заданного радиуса до охвата всего кадра.
            var midR = (float)Sqrt(c.X * c.X + c.Y * c.Y) + 3f;
            // The radius grows from d to midR between 2.4 and 3.6 s, for example from 259.2 to
            // 493.9 px.
            var ringR = d + (midR - d) * (float)Smoothstep(PhaseTwoStart, PhaseThreeEnd, seconds);
            using var ringPath = new GraphicsPath();
            ringPath.AddEllipse(c.X - ringR, c.Y - ringR, ringR * 2f, ringR * 2f);
            FillBounded(graphics, ringPath);
        }
        DrawCaption(graphics, size, seconds);
    }

    private void DrawCaption(Graphics graphics, Size size, double seconds)
    {
        var center = new PointF(size.Width / 2f, size.Height / 2f);
        var letterAlpha = GlowIntensity(seconds);
        // The caption is skipped while nearly invisible, which avoids creating a font on most
        // frames.
        if (letterAlpha > 0.001f)
            using (var typeface = new Font(StringTable.Text59(), Min(size.Width, size.Height) * 0.145f, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                // Fades the RGB of a dark colour to black between 7.3 and 8.2 s, while alpha
                // follows GlowIntensity.
                var focusAmount = 1.0 - Smoothstep(BurstStart, BurstEnd, seconds);
                using (var letterBrush = new SolidBrush(Color.FromArgb(
                    (int)Round(255f * letterAlpha),
                    (int)(22.0 * focusAmount),
                    (int)(12.0 * focusAmount),
                    (int)(19.0 * focusAmount))))
                using (var centeredText = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    // The text box is 30% of the height, centred vertically, and sits up to 8 px
                    // lower while faint, so the caption rises as it appears.
                    var offset = size.Height * 0.30f;
                    graphics.DrawString(StringTable.Text369(), typeface, letterBrush,
                        new RectangleF(0, center.Y - offset / 2f + (1f - letterAlpha) * 8f, size.Width, offset), centeredText);
                }
            }
    }

    private void DrawBurst(Graphics graphics, Size size, double seconds)
    {
        graphics.Clear(Color.Black);

        // progress runs from 0 to 1 between 8.0 and 10.4 s, the time GlowRenderer takes over.
        var progress = (float)Smoothstep(ExpandStart, SettleTime, seconds);
        var c = new PointF(size.Width / 2f, size.Height / 2f);
        // Scales a point toward the centre by progress: at 0 every point collapses onto the
        // centre, and at 1 it stays in place. The circles therefore travel out to the centres
        // GlowRenderer reports for SettleTime.
        PointF TransformLocal(PointF point)
            => new(c.X + (point.X - c.X) * progress, c.Y + (point.Y - c.Y) * progress);

        var (localTopLeft, localBottomRight) = GlowRenderer.ComputeGlowCenters(size, SettleTime);
        var localFromCorner = TransformLocal(localTopLeft);
        var localFromEdge = TransformLocal(localBottomRight);
        var fullRingRadius = (float)Sqrt(c.X * c.X + c.Y * c.Y) + 3f;
        // The radius shrinks from full-frame cover to 17% of the shorter side, for example to 91.8
        // px for 540.
        var ringRadius = fullRingRadius + (Min(size.Width, size.Height) * 0.17f - fullRingRadius) * progress;

        using (var itemPath = new GraphicsPath())
        {
            itemPath.AddEllipse(localFromCorner.X - ringRadius, localFromCorner.Y - ringRadius, ringRadius * 2f, ringRadius * 2f);
            FillBounded(graphics, itemPath);
        }
        using (var itemPath = new GraphicsPath())
        {
            itemPath.AddEllipse(localFromEdge.X - ringRadius, localFromEdge.Y - ringRadius, ringRadius * 2f, ringRadius * 2f);
            FillBounded(graphics, itemPath);
        }

        // Чёрный слой поверх всего кадра, плотнеющий со временем, и два пятна свечения поверх него.
        var overlayAlpha = (float)Smoothstep(8.65, 10.3, seconds);
        using (var overlay = new SolidBrush(Color.FromArgb((int)(255f * overlayAlpha), Color.Black)))
            graphics.FillRectangle(overlay, 0, 0, size.Width, size.Height);

        // The spots grow toward 60% of the shorter side. Their strength is the overlay alpha times
        // a factor falling with progress, for example 0.5 at progress 0 and 0.18 at progress 1 for
        // the first spot.
        var spotRadius = fullRingRadius + (Min(size.Width, size.Height) * 0.6f - fullRingRadius) * progress;
        glow.DrawGlow(graphics, localFromCorner, spotRadius, 0, overlayAlpha * (0.5f - 0.32f * progress));
        glow.DrawGlow(graphics, localFromEdge, spotRadius, 1, overlayAlpha * (0.46f - 0.30f * progress));
    }

    /// <summary>Заливает область текстурой фона.</summary>
    private void FillBounded(Graphics graphics, GraphicsPath path)
    {
        // The texture is frame-sized and anchored at the origin, so each filled pixel takes the
        // gradient colour at the same position. The null-forgiving use relies on Render calling
        // EnsureBackgroundTexture first.
        using (var fill = new TextureBrush(backgroundTexture!, WrapMode.Clamp))
            graphics.FillPath(fill, path);
    }

    /// <summary>Строит градиентную текстуру фона под размер кадра, если размер изменился.</summary>
    private void EnsureBackgroundTexture(Size size)
    {
        // Reuses the cached texture when the frame size is unchanged, so the per-pixel loop runs
        // only on the first frame or after a resize.
        if (backgroundTexture is not null && size == backgroundTextureSize) return;
        backgroundTexture?.Dispose();
        backgroundTextureSize = size;
        // Premultiplied format with alpha always 255, so the stored bytes equal the plain colour.
        backgroundTexture = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppPArgb);
        var data = backgroundTexture.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
        byte[] pixels;
        try
        {
            // Rows are addressed by Stride rather than Width×4 because a locked row may be padded.
            pixels = new byte[data.Stride * size.Height];
            var deep = Color.FromArgb(126, 23, 73);
            var rose = Color.FromArgb(222, 31, 86);
            var crimson = Color.FromArgb(177, 24, 61);
            var highlight = Color.FromArgb(100, 16, 63);
            for (var y = 0; y < size.Height; y++)
            for (var x = 0; x < size.Width; x++)
            {
                // Maps pixel coordinates to 0..1; Max(1, …) keeps a one-pixel width or height from
                // dividing by zero.
                double nx = (double)x / Max(1, size.Width - 1), ny = (double)y / Max(1, size.Height - 1);
                // A soft elliptical highlight peaking at 0.14 near (0.5, 0.48) adds up to about 36
                // to each channel.
                double white = 0.14 * Exp(-((nx - 0.5) * (nx - 0.5) / 0.20 + (ny - 0.48) * (ny - 0.48) / 0.25));
                var i = y * data.Stride + x * 4;
                // Bytes are written in blue, green, red, alpha order, as this 32-bit format lays
                // them out in memory.
                pixels[i] = Mix(deep.B, rose.B, crimson.B, highlight.B, nx, ny, white);
                pixels[i + 1] = Mix(deep.G, rose.G, crimson.G, highlight.G, nx, ny, white);
                pixels[i + 2] = Mix(deep.R, rose.R, crimson.R, highlight.R, nx, ny, white);
                pixels[i + 3] = 255;
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
        }
        finally { backgroundTexture.UnlockBits(data); }
    }

    /// <summary>
    /// Bilinear blend with a at top-left, b at top-right, d at bottom-left and c at bottom-right,
    /// plus the highlight, clamped to a byte. For example, blue at the top-left corner is 73 +
    /// about 4 = 77.
    /// </summary>
    private static byte Mix(byte a, byte b, byte c, byte d, double nx, double ny, double white)
        => (byte)Clamp(Round((a * (1 - nx) + b * nx) * (1 - ny) + (d * (1 - nx) + c * nx) * ny + white * 255), 0, 255);

    /// <summary>Записывает кадры всей анимации в <paramref name="directory"/>.</summary>
    public static void ExportFrames(string directory, Size size, int fps = 60)
    {
        Directory.CreateDirectory(directory);
        using var animation = new SplashRenderer();
        // At 60 fps this produces ⌈13 × 60⌉ = 780 frames, at times frame/fps from 0 up to about
        // 12.98 s.
        for (var frame = 0; frame < Ceiling(AnimationLength * fps); frame++)
        {
            using var bitmap = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(bitmap))
                animation.Render(graphics, size, (double)frame / fps);
            // Each file name joins string-table pieces around the frame number formatted by a
            // string-table pattern.
            bitmap.Save(Path.Combine(directory, StringTable.Text370() + frame.ToString(StringTable.Text371()) + StringTable.Text364()));
        }
    }

    public void Dispose()
    {
        backgroundTexture?.Dispose();
        glow.Dispose();
    }
}
