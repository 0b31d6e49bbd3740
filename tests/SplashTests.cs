using System.Diagnostics;
using System.Drawing;
using FishingBot;
using Xunit;

public class SplashTests
{
    private static Bitmap Frame(double seconds)
    {
        var frame = new Bitmap(820, 540);
        using (var renderer = new SplashRenderer())
        using (var graphics = Graphics.FromImage(frame))
            renderer.Render(graphics, frame.Size, seconds);
        return frame;
    }

    [Fact]
    public void PlaysTheWholeIntroAndClosesWithCompleted()
    {
        using var splash = new SplashForm(true, true);
        var clock = Stopwatch.StartNew();
        splash.ShowDialog();
        Assert.True(splash.Completed);
        Assert.InRange(clock.Elapsed.TotalSeconds, SplashRenderer.CompletionTime, SplashRenderer.CompletionTime + 3);
    }

    [Fact]
    public void FramesShowThePhaseOfTheirTime()
    {
        // Early the capsule along the diagonal shows the gradient and leaves the far corners pale.
        using (var early = Frame(1.3))
        {
            Assert.Equal(Color.FromArgb(251, 250, 253), early.GetPixel(810, 10));
            Assert.NotEqual(Color.FromArgb(251, 250, 253), early.GetPixel(600, 395));
        }
        // Mid-way the ring fills the frame with the gradient.
        using (var ring = Frame(3.0))
        {
            var centre = ring.GetPixel(410, 270);
            Assert.True(centre.R > 150 && centre.G < 110, centre.ToString());
        }
        // After 10.4 s the frame is black with the glows.
        using (var glow = Frame(11.0))
        {
            Assert.Equal(Color.Black.ToArgb(), glow.GetPixel(0, 539).ToArgb());
            var (topLeft, _) = GlowRenderer.ComputeGlowCenters(glow.Size, 11.0);
            var lit = glow.GetPixel((int)topLeft.X, (int)topLeft.Y);
            Assert.True(lit.R > 20 && lit.R > lit.G, lit.ToString());
        }
    }

    [Fact]
    public void TheGlowAfterTheBurstContinuesItsLastFrame()
    {
        using var last = Frame(SplashRenderer.SettleTime - 1e-6);
        using var next = Frame(SplashRenderer.SettleTime);
        for (var x = 0; x < 820; x += 41)
            for (var y = 0; y < 540; y += 27)
                Assert.InRange(last.GetPixel(x, y).R - next.GetPixel(x, y).R, -3, 3);
    }

    [Fact]
    public void SmoothstepAndThresholdRules()
    {
        Assert.Equal(0.0, SplashRenderer.Smoothstep(1, 2, 0.5));
        Assert.Equal(1.0, SplashRenderer.Smoothstep(1, 2, 3));
        Assert.Equal(0.5, SplashRenderer.Smoothstep(1, 2, 1.5));
        Assert.Equal(0.15625, SplashRenderer.Smoothstep(0, 4, 1));
        Assert.True(SplashRenderer.CrossesThreshold(-1, SplashRenderer.PhaseOneStart));
        Assert.False(SplashRenderer.CrossesThreshold(SplashRenderer.PhaseOneStart, 2));
        Assert.False(SplashRenderer.CrossesThreshold(-1, 1.0));
    }
}
