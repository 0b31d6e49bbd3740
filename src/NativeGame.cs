using System;
using System.Configuration;
using System.Drawing;
using System.Runtime.InteropServices;
using App.Text;

namespace MajesticFishing
{
    /// <summary>The game's window and the running helper's, through user32.</summary>
    internal static class NativeGame
    {
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const int SW_RESTORE = 9;

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern nint FindWindow(string? className, string? windowName);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(nint hwnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(nint hwnd, nint insertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(nint hwnd, int command);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(nint hwnd);

        /// <summary>The game window's handle, 0 when the game is not running.</summary>
        public static nint FindGameWindow()
            => FindWindow(null, ConfigurationManager.AppSettings["GameWindowTitle"]);

        /// <summary>The window's outer bounds in screen coordinates.</summary>
        public static Rectangle OuterBounds(nint hwnd)
            => GetWindowRect(hwnd, out var rect)
                ? Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom)
                : throw new InvalidOperationException("The game window is not open.");

        /// <summary>Moves and sizes the window without activating it or changing its z-order.</summary>
        public static void MoveNoActivate(nint hwnd, Rectangle bounds)
        {
            if (!SetWindowPos(hwnd, 0, bounds.X, bounds.Y, bounds.Width, bounds.Height, SWP_NOZORDER | SWP_NOACTIVATE))
                throw new InvalidOperationException("The game window could not be moved.");
        }

        /// <summary>Restores and raises the running helper's main window.</summary>
        public static void ShowExistingHelper()
        {
            var hwnd = FindWindow(null, StringTable.Text56());
            if (hwnd == 0) return;
            ShowWindow(hwnd, SW_RESTORE);
            SetForegroundWindow(hwnd);
        }
    }
}
