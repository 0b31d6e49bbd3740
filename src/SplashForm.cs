/*
 * Plays the SplashRenderer animation in a borderless 820×540 window. A 16 ms WinForms timer
 * invalidates the form, and each paint draws the frame for the stopwatch's elapsed seconds. Each
 * tick starts the embedded instrumental once, when time first reaches PhaseOneStart, and marks
 * completion at CompletionTime. On completion the form either closes or, when autoClose is false,
 * slows its redraw and waits for F5 to restart through Start. Escape closes the form at any time,
 * and a left-button drag moves it because there is no title bar.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using App.Text;
using Timer = System.Windows.Forms.Timer;

namespace FishingBot;

/// <summary>
/// Окно без рамки, в котором проигрывается вступительная анимация.
/// </summary>
internal sealed class SplashForm : Form
{
    /// <summary>
    /// Set by Tick once elapsed time reaches CompletionTime and cleared by Start. With autoClose, a
    /// form closed by Escape before the end still reads false afterwards.
    /// </summary>
    public bool Completed { get; private set; }

    private readonly SplashRenderer animation = new();
    private readonly Stopwatch clock = new();
    private readonly Timer timer = new() { Interval = 16 };
    /// <summary><c>true</c> — окно закрывается по окончании анимации; <c>false</c> — остаётся открытым, F5 запускает анимацию заново.</summary>
    private readonly bool autoClose;
    /// <summary>
    /// Kept as a field so Dispose can release it after the player that reads from it.
    /// </summary>
    private readonly Stream? audioStream;
    private readonly SoundPlayer? instrumental;
    /// <summary>
    /// Keeps the sound to at most one play per run of Start.
    /// </summary>
    private bool instrumentalPlayed;
    /// <summary>
    /// Cursor position in client coordinates at the left-button press, or null when no drag is in
    /// progress.
    /// </summary>
    private Point? dragStart;
    /// <summary>Время предыдущего тика; -1 до первого тика после запуска.</summary>
    private double previousTickSeconds = -1;

    public SplashForm(bool autoClose = true, bool withInstrumental = true)
    {
        this.autoClose = autoClose;
        Text = StringTable.Text372();
        ClientSize = new Size(820, 540);
        StartPosition = FormStartPosition.CenterScreen;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        KeyPreview = true;
        BackColor = Color.FromArgb(251, 250, 253);
        // User painting with double buffering lets OnPaint draw every pixel of the frame itself
        // without background erase flicker.
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        using (var iconStream = typeof(SplashForm).Assembly.GetManifestResourceStream(StringTable.Text107()))
            if (iconStream is not null) Icon = new Icon(iconStream);

        // Холостой кадр до показа окна, чтобы первая отрисовка не задерживала анимацию.
        using (var warmup = new Bitmap(1, 1))
        using (var graphics = Graphics.FromImage(warmup))
            animation.Render(graphics, ClientSize, 0);

        if (withInstrumental)
        {
            audioStream = typeof(SplashForm).Assembly.GetManifestResourceStream(StringTable.Text373());
            // If loading fails with one of the listed exceptions, the player is disposed and left
            // null, and the animation runs silently because every later use goes through ?. calls.
            if (audioStream is not null)
                try { instrumental = new SoundPlayer(audioStream); instrumental.Load(); }
                catch (Exception error) when (error is IOException or InvalidOperationException or TimeoutException)
                { instrumental?.Dispose(); instrumental = null; }
        }

        // Start is deferred to Shown so the clock counts from the moment the window is visible.
        Shown += (_, _) => Start();
        timer.Tick += Tick;
        KeyDown += KeyPressed;
        MouseDown += BeginDrag;
        MouseMove += DragTo;
        MouseUp += (_, _) => dragStart = null;
        // Stopping the timer on close prevents further ticks against a closed form.
        FormClosed += (_, _) => { timer.Stop(); instrumental?.Stop(); };
    }

    /// <summary>
    /// Resets all run state so F5 can replay from zero. previousTickSeconds of -1 lets the sound
    /// threshold fire again, and the interval returns to 16 ms after the 33 ms slowdown.
    /// </summary>
    private void Start()
    {
        instrumental?.Stop();
        Completed = false;
        instrumentalPlayed = false;
        previousTickSeconds = -1;
        clock.Restart();
        timer.Interval = 16;
        timer.Start();
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
        => animation.Render(e.Graphics, ClientSize, clock.Elapsed.TotalSeconds);

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            timer.Dispose();
            instrumental?.Dispose();
            audioStream?.Dispose();
            animation.Dispose();
        }
        base.Dispose(disposing);
    }

    private void Tick(object? sender, EventArgs e)
    {
        var seconds = clock.Elapsed.TotalSeconds;
        // For example, a previous tick at 1.09 s and a current one at 1.106 s straddle 1.1 s, so
        // the sound starts on exactly that tick.
        if (!instrumentalPlayed && SplashRenderer.CrossesThreshold(previousTickSeconds, seconds))
        {
            instrumentalPlayed = true;
            try { instrumental?.Play(); }
            catch (InvalidOperationException) { /* сбой озвучки не должен останавливать анимацию */ }
        }
        previousTickSeconds = seconds;
        Invalidate();
        // The Completed guard makes the close or slowdown happen once per run, although ticks
        // continue when the form stays open.
        if (!Completed && seconds >= SplashRenderer.CompletionTime)
        {
            Completed = true;
            if (autoClose)
            {
                Close();
                // Returns immediately because the form is closing and no further work applies.
                return;
            }

            // После завершения кадр обновляется реже.
            timer.Interval = 33;
        }
    }

    private void KeyPressed(object? sender, KeyEventArgs e)
    {
        // F5 only restarts when the form stays open after the animation, since an auto-closing
        // form would already be gone.
        if (e.KeyCode == Keys.F5 && !autoClose)
        {
            Start();
            e.Handled = true;
            return;
        }
        if (e.KeyCode == Keys.Escape)
        {
            Close();
            e.Handled = true;
        }
    }

    /// <summary>Окно без заголовка перетаскивается левой кнопкой за любую точку.</summary>
    private void BeginDrag(object? sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left) dragStart = e.Location;
    }

    private void DragTo(object? sender, MouseEventArgs e)
    {
        if (dragStart is { } anchor && e.Button == MouseButtons.Left)
            Location = new Point(Location.X + e.X - anchor.X, Location.Y + e.Y - anchor.Y);
    }
}
