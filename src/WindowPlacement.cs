/*
 * Moves a game window, identified by its handle, to the centre of the first non-primary screen's
 * working area and back again. Before moving away, the window's outer bounds are saved as JSON in
 * the program's data folder. Restoring reads them back, and centres the window on the primary
 * screen instead when the file is missing, unreadable, or off that screen. Both directions keep
 * the window size and move it through NativeGame.MoveNoActivate.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using App.Text;
using MajesticFishing;

namespace FishingBot;

/// <summary>
/// Переносит окно игры на второй монитор и возвращает его обратно, запоминая исходное положение окна.
/// </summary>
internal static class WindowPlacement
{
    public static void CenterOnSecondaryScreen(nint gameHwnd)
    {
        // Throws when no non-primary screen exists, so nothing is saved or moved with a single
        // monitor.
        var secondary = Screen.AllScreens.FirstOrDefault(screen => !screen.Primary)
            ?? throw new InvalidOperationException(StringTable.Text366());
        var gameBounds = NativeGame.OuterBounds(gameHwnd);

        // Исходное положение запоминается, пока окно на основном мониторе или сохранения ещё нет.
        if (Screen.FromHandle(gameHwnd).Primary || !File.Exists(PositionPath))
        {
            Directory.CreateDirectory(FishingBot2.dataFolder);
            File.WriteAllText(PositionPath, JsonSerializer.Serialize(new WindowBounds(gameBounds.X, gameBounds.Y, gameBounds.Width, gameBounds.Height)));
        }

        var target = secondary.WorkingArea;
        // For example, a 1280×720 window on a working area of 1920×1040 starting at x = 1920 lands
        // at (2240, 160).
        NativeGame.MoveNoActivate(gameHwnd, new Rectangle(
            target.Left + (target.Width - gameBounds.Width) / 2,
            target.Top + (target.Height - gameBounds.Height) / 2,
            gameBounds.Width,
            gameBounds.Height));
    }

    public static void RestoreOrCenterOnPrimary(nint gameHwnd)
    {
        // A zero handle is rejected before any file is read.
        if (gameHwnd == 0)
            throw new InvalidOperationException(StringTable.Text367());
        var primary = Screen.PrimaryScreen ?? throw new InvalidOperationException(StringTable.Text368());
        Rectangle bounds;
        try
        {
            // A missing file raises FileNotFoundException, an IOException, and a literal null
            // deserialises to null; both end as Rectangle.Empty.
            var saved = JsonSerializer.Deserialize<WindowBounds>(File.ReadAllText(PositionPath));
            bounds = (saved is null) ? Rectangle.Empty : new(saved.X, saved.Y, saved.Width, saved.Height);
        }
        catch (Exception error) when (error is IOException or JsonException)
        {
            bounds = Rectangle.Empty;
        }
        // Saved bounds that no longer touch the primary screen, as after a monitor layout change,
        // fall back to centring there.
        if (bounds.IsEmpty || !primary.Bounds.IntersectsWith(bounds))
        {
            var gameBounds = NativeGame.OuterBounds(gameHwnd);
            var workingArea = primary.WorkingArea;
            bounds = new(workingArea.Left + (workingArea.Width - gameBounds.Size.Width) / 2,
                         workingArea.Top + (workingArea.Height - gameBounds.Size.Height) / 2,
                         gameBounds.Size.Width,
                         gameBounds.Size.Height);
        }
        NativeGame.MoveNoActivate(gameHwnd, bounds);
    }

    // Файл с исходным положением окна в папке данных программы.
    private static string PositionPath
        => Path.Combine(FishingBot2.dataFolder, StringTable.Text365());

    /// <summary>
    /// JSON shape of the saved bounds, serialised by property name.
    /// </summary>
    private sealed record WindowBounds(int X, int Y, int Width, int Height);
}
