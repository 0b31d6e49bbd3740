using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using App.Text;
using MajesticFishing;
using Timer = System.Windows.Forms.Timer;

namespace FishingBot;

/// <summary>
/// The main window: the bait order as a row of cards, reordered by keys or dragging and saved in
/// the data folder, and the buttons that move the game window between screens.
/// </summary>
internal sealed class OverlayForm : Form
{
    private const int CardWidth = 96, CardHeight = 120, Gap = 12, Edge = 24;

    private readonly List<BaitButton> baits = new();
    private readonly Label statusLabel;
    // Looks for the stop flag four times a second.
    private readonly Timer stopTimer = new() { Interval = 250 };
    private DragGhost? ghost;

    public OverlayForm(bool topMost, bool hideFromTaskbar, bool startMinimized)
    {
        Text = StringTable.Text56();
        TopMost = topMost;
        ShowInTaskbar = !hideFromTaskbar;
        WindowState = startMinimized ? FormWindowState.Minimized : FormWindowState.Normal;
        BackColor = Theme.Ink;
        ForeColor = Theme.TextPrimary;
        Font = Theme.CreateFont(10f);

        foreach (var kind in BaitUtilities.OrderBaits(LoadOrder()))
        {
            var card = new BaitButton(kind) { Size = new Size(CardWidth, CardHeight) };
            card.MoveRequested += (source, step) => Place(source, source.Position + step);
            card.LiftRequested += Lift;
            card.Moved += (_, point) => Hover(point);
            card.Released += (source, _) => Drop(source);
            card.DragCancelled += EndDrag;
            baits.Add(card);
        }
        Controls.AddRange(baits.ToArray());
        LayoutRow();

        var rowEnd = Edge + baits.Count * (CardWidth + Gap) - Gap;
        var toSecond = new FlatButton { Text = "Game to second screen" };
        var restore = new FlatButton { Text = "Game back" };
        statusLabel = new Label { AutoSize = false, ForeColor = Theme.TextMuted };
        toSecond.SetBounds(Edge, 168, 200, 36);
        restore.SetBounds(Edge + 212, 168, 160, 36);
        statusLabel.SetBounds(Edge, 214, rowEnd - Edge, 40);
        toSecond.Click += (_, _) => OnGame(WindowPlacement.CenterOnSecondaryScreen);
        restore.Click += (_, _) => OnGame(WindowPlacement.RestoreOrCenterOnPrimary);
        Controls.AddRange(new Control[] { toSecond, restore, statusLabel });
        ClientSize = new Size(rowEnd + Edge, 264);

        stopTimer.Tick += (_, _) =>
        {
            if (!File.Exists(FishingBot2.stopFlagPath)) return;
            File.Delete(FishingBot2.stopFlagPath);
            Close();
        };
        stopTimer.Start();
    }

    private static string OrderPath => Path.Combine(FishingBot2.dataFolder, "bait-order.json");

    private static string[] LoadOrder()
    {
        try
        {
            return JsonSerializer.Deserialize<string[]>(File.ReadAllText(OrderPath)) ?? Array.Empty<string>();
        }
        catch (Exception error) when (error is IOException or JsonException)
        {
            return Array.Empty<string>();
        }
    }

    private void OnGame(Action<nint> move)
    {
        try
        {
            move(NativeGame.FindGameWindow());
            statusLabel.Text = "";
        }
        catch (InvalidOperationException error)
        {
            statusLabel.Text = error.Message;
        }
    }

    /// <summary>Moves the card to the index, held at the ends, then lays out and saves the row.</summary>
    private void Place(BaitButton card, int index)
    {
        baits.Remove(card);
        baits.Insert(Math.Max(0, Math.Min(baits.Count, index)), card);
        LayoutRow();
        Directory.CreateDirectory(FishingBot2.dataFolder);
        File.WriteAllText(OrderPath, JsonSerializer.Serialize(baits.Select(bait => bait.Kind.ToString())));
        card.Focus();
    }

    private void LayoutRow()
    {
        for (var i = 0; i < baits.Count; i++)
        {
            baits[i].Position = i;
            baits[i].Location = new Point(Edge + i * (CardWidth + Gap), Edge);
            baits[i].Invalidate();
        }
    }

    private void Lift(BaitButton card, Point grabOffset)
    {
        ghost = new DragGhost(card, grabOffset);
        Controls.Add(ghost);
        ghost.BringToFront();
        card.Lifted = true;
        card.Invalidate();
    }

    private void Hover(Point screenPoint)
    {
        ghost?.MoveTo(screenPoint);
        var under = baits.FirstOrDefault(card => card.RectangleToScreen(card.ClientRectangle).Contains(screenPoint));
        foreach (var card in baits)
        {
            card.DragTarget = card == under && !card.Lifted;
            card.Invalidate();
        }
    }

    /// <summary>The card takes the place of the drag target that the last move marked.</summary>
    private void Drop(BaitButton card)
    {
        var target = baits.FirstOrDefault(bait => bait.DragTarget);
        EndDrag();
        if (target is not null) Place(card, target.Position);
    }

    /// <summary>Removes the ghost and puts every card back as it was.</summary>
    private void EndDrag()
    {
        ghost?.Dispose();
        ghost = null;
        foreach (var card in baits)
        {
            card.Lifted = card.DragTarget = false;
            card.Invalidate();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) stopTimer.Dispose();
        base.Dispose(disposing);
    }
}
