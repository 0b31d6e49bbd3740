/*
 * Supplies the parts of a bait list that can be reordered by dragging or by arrow keys.
 * BaitUtilities.OrderBaits turns saved names into a full ordering, and BaitButton tiles report
 * drags and key moves through events. DragGhost draws a snapshot of a lifted tile that follows the
 * pointer. The buttons only raise events, so a host has to handle them, set Position, DragTarget
 * and Lifted, and create and move the ghost. The two records hold detected bait points with a
 * confidence, and the state of a bait slot.
 */
namespace FishingBot;

using MajesticFishing;
using App.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

internal static class BaitUtilities
{
    /// <summary>
    /// The result holds each kind in BaitCatalog.OrderableKinds exactly once, so partial or stale
    /// input still gives a complete ordering.
    /// </summary>
    public static BaitKind[] OrderBaits(IEnumerable<string> names)
    {
        var result = new List<BaitKind>();
        // A null list counts as empty. Names match case-insensitively, and unknown names, kinds
        // not in BaitCatalog.OrderableKinds and repeats are dropped.
        foreach (var name in names ?? Array.Empty<string>())
        {
            if (Enum.TryParse(name, true, out BaitKind kind) && BaitCatalog.OrderableKinds.Contains(kind) && !result.Contains(kind))
            {
                result.Add(kind);
            }
        }

        // Kinds left out keep their BaitCatalog.OrderableKinds order after the named ones, e.g.
        // OrderableKinds [A, B, C] with names ["c", "C", "x"] gives [C, A, B].
        foreach (var kind in BaitCatalog.OrderableKinds)
        {
            if (!result.Contains(kind))
            {
                result.Add(kind);
            }
        }

        return result.ToArray();
    }

    public static bool IsSafeUrl(string value)
    {
        return string.IsNullOrWhiteSpace(value) || (Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme == Uri.UriSchemeHttps && !string.IsNullOrEmpty(uri.Host) && string.IsNullOrEmpty(uri.UserInfo));
    }
}

internal sealed class BaitButton : Button
{
    private readonly BaitKind kind;
    public BaitKind Kind { get { return kind; } }

    /// <summary>
    /// Zero-based slot set by the host; the painted label shows Position + 1, so 0 appears as 1.
    /// </summary>
    private int position;
    [DefaultValue(0)]
    public int Position { get { return position; } set { position = value; } }

    /// <summary>
    /// DragTarget and Lifted only affect painting, and their setters do not repaint, so the host
    /// must invalidate the button after changing them.
    /// </summary>
    private bool dragTarget;
    [DefaultValue(false)]
    public bool DragTarget { get { return dragTarget; } set { dragTarget = value; } }

    private bool lifted;
    [DefaultValue(false)]
    public bool Lifted { get { return lifted; } set { lifted = value; } }

    /// <summary>
    /// Passes -1 for Left and +1 for Right, with or without Alt.
    /// </summary>
    public event Action<BaitButton, int> MoveRequested;

    /// <summary>
    /// LiftRequested gets the press point in client coordinates, while Moved and Released get
    /// screen coordinates.
    /// </summary>
    public event Action<BaitButton, Point> LiftRequested;

    public event Action<BaitButton, Point> Moved;

    public event Action<BaitButton, Point> Released;

    /// <summary>
    /// Raised when a drag ends through Escape, loss of mouse capture or a direct CancelDrag call,
    /// but not when it ends with a normal release.
    /// </summary>
    public event Action DragCancelled;

    private Point mouseDownPoint;
    private bool dragging;
    private bool hovered;

    public BaitButton(BaitKind kind)
    {
        this.kind = kind;
        Text = BaitCatalog.DisplayName(kind);

        AccessibleRole = AccessibleRole.PushButton;
        // UserPaint with double buffering lets OnPaint draw the whole tile itself without flicker.
        SetStyle(
            ControlStyles.AllPaintingInWmPaint |
            ControlStyles.OptimizedDoubleBuffer |
            ControlStyles.ResizeRedraw |
            ControlStyles.UserPaint,
            true);
        Cursor = Cursors.Hand;
        BackColor = Theme.Night;
    }

    public void CancelDrag()
    {
        if (!dragging) return;
        // dragging is cleared before Capture is released, so the capture-change callback this
        // triggers returns at the guard and DragCancelled is raised only once.
        dragging = false;
        Capture = false;
        DragCancelled?.Invoke();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        hovered = true;
        Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        hovered = false;
        Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        mouseDownPoint = e.Location;
        // A new press always starts undragged, so it never continues an earlier drag.
        dragging = false;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (!Enabled || e.Button != MouseButtons.Left) return;

        // A drag starts once the summed X and Y distance from the press exceeds 8 pixels, e.g. a
        // press at (10,10) moved to (15,14) gives 5 + 4 = 9.
        if (!dragging && (Math.Abs(e.X - mouseDownPoint.X) + Math.Abs(e.Y - mouseDownPoint.Y)) > 8)
        {
            dragging = true;
            // Capture keeps mouse messages coming to this button while the pointer is outside it.
            Capture = true;
            LiftRequested?.Invoke(this, mouseDownPoint);
        }

        if (dragging)
        {
            Moved?.Invoke(this, PointToScreen(e.Location));
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (dragging && e.Button == MouseButtons.Left)
        {
            // Clearing dragging before releasing capture makes the capture-change handler skip
            // CancelDrag, so a drop raises Released and not DragCancelled.
            dragging = false;
            Released?.Invoke(this, PointToScreen(e.Location));
            Capture = false;
        }

        base.OnMouseUp(e);
    }

    protected override void OnMouseCaptureChanged(EventArgs e)
    {
        base.OnMouseCaptureChanged(e);
        if (!Capture) CancelDrag();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape is taken only during a drag; otherwise it falls through to the base handling.
        if (keyData == Keys.Escape && dragging)
        {
            CancelDrag();
            return true;
        }

        if (keyData == Keys.Left || keyData == (Keys.Left | Keys.Alt))
        {
            MoveRequested?.Invoke(this, -1);
            return true;
        }

        if (keyData == Keys.Right || keyData == (Keys.Right | Keys.Alt))
        {
            MoveRequested?.Invoke(this, 1);
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(BackColor);

        // A lifted tile is drawn as a dashed outline only, which marks the gap it left while the
        // ghost shows its content.
        if (Lifted)
        {
            using (var path = Theme.CreateRoundedPath(new RectangleF(1, 1, Width - 3, Height - 3), 12))
            using (var pen = new Pen(Color.FromArgb(78, 61, 75)) { DashStyle = DashStyle.Dash })
            {
                g.DrawPath(pen, path);
            }
            return;
        }

        Theme.FillRoundedRect(
            g,
            new RectangleF(0, 0, Width - 1, Height - 1),
            DragTarget ? Color.FromArgb(66, 31, 46) : Theme.Slate,
            12,
            DragTarget || Focused ? Theme.Accent : (hovered ? Color.FromArgb(90, 65, 84) : Theme.Border));
        Theme.DrawText(g, $"{StringTable.Text149()}{Position + 1}", new Rectangle(10, 8, 30, 20), 8, Theme.TextMuted, true, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

        using (var dots = new SolidBrush(Theme.TextMuted))
        {
            for (var r = 0; r < 3; r++)
            {
                for (var c = 0; c < 2; c++)
                {
                    g.FillEllipse(dots, Width - 19 + c * 4, 11 + r * 4, 2, 2);
                }
            }
        }

        // The icon is at most 56 pixels and shrinks for narrow tiles, e.g. Width 60 gives 42.
        var size = Math.Min(56, Width - 18);
        BaitImages.DrawBait(g, Kind, new Rectangle((Width - size) / 2, 28, size, size));
        Theme.DrawText(g, Text, new Rectangle(4, Height - 29, Width - 8, 20), 9, Enabled ? Theme.TextPrimary : Theme.TextMuted, true, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
}

internal sealed class DragGhost : Control
{
    private readonly Bitmap snapshot;
    private readonly Point offset;
    /// <summary>
    /// grabOffset is the point inside the source where it was grabbed, so MoveTo keeps that point
    /// under the cursor.
    /// </summary>
    public DragGhost(BaitButton source, Point grabOffset)
    {
        snapshot = new Bitmap(source.Width, source.Height);
        // The snapshot is taken once, so later changes to the source do not show in the ghost.
        source.DrawToBitmap(snapshot, new Rectangle(Point.Empty, source.Size));
        offset = grabOffset;
        Text = StringTable.Text150();
        Size = source.Size;
        BackColor = Theme.Night;
        TabStop = false;
        // Being disabled and not selectable keeps the ghost out of focus and tab order.
        Enabled = false;
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.Selectable, false);
    }

    public void MoveTo(Point screenPoint)
    {
        // Does nothing until the ghost has been added to a parent, because the parent is needed to
        // convert screen coordinates.
        if (Parent == null) return;
        var point = Parent.PointToClient(screenPoint);
        Location = new Point(point.X - offset.X, point.Y - offset.Y);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.Clear(BackColor);
        e.Graphics.DrawImageUnscaled(snapshot, 0, 0);
    }

    protected override void Dispose(bool disposing)
    {
        // The ghost owns its snapshot bitmap and frees it with itself.
        if (disposing) snapshot.Dispose();
        base.Dispose(disposing);
    }
}

internal sealed record BaitHit(BaitKind Kind, Point Point, double Confidence);

internal sealed record BaitSelection(BaitKind Selected, Point Slot, bool MenuOpen, bool Empty, IReadOnlyList<BaitHit> Options);
