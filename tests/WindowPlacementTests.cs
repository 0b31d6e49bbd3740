using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FishingBot;
using MajesticFishing;
using Xunit;

public class WindowPlacementTests
{
    // Needs two screens and the user32 stand-in (stubs/user32); a window of ours plays the game.
    [Fact]
    public void CentresTheGameOnTheSecondScreenAndRestoresIt()
    {
        using var game = new Form { Text = ConfigurationManager.AppSettings["GameWindowTitle"], StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(100, 120, 400, 300) };
        game.Show();
        Application.DoEvents();
        var hwnd = NativeGame.FindGameWindow();
        var saved = NativeGame.OuterBounds(hwnd);

        WindowPlacement.CenterOnSecondaryScreen(hwnd);
        var area = Screen.AllScreens.First(screen => !screen.Primary).WorkingArea;
        Assert.Equal(new Rectangle(area.Left + (area.Width - saved.Width) / 2, area.Top + (area.Height - saved.Height) / 2, saved.Width, saved.Height), NativeGame.OuterBounds(hwnd));

        WindowPlacement.RestoreOrCenterOnPrimary(hwnd);
        Assert.Equal(saved, NativeGame.OuterBounds(hwnd));

        // With no game window both moves fail with a message for the status line.
        Assert.Throws<InvalidOperationException>(() => WindowPlacement.CenterOnSecondaryScreen(0));
        Assert.Throws<InvalidOperationException>(() => WindowPlacement.RestoreOrCenterOnPrimary(0));
    }
}
