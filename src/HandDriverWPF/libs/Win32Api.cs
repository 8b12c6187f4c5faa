/*
 * Declares the user32 functions and style bits used to raise a window and to re-parent one window
 * into another. WS_CAPTION and WS_THICKFRAME are bit masks. They are meant to be cleared from the
 * value GetWindowLong returns for GWL_STYLE before writing it back with SetWindowLong, which
 * removes the title bar and sizing border. MoveWindow then places the window inside its new
 * parent.
 */
using System;
using System.Runtime.InteropServices;

namespace HandDriverWPF.libs
{
    /// <summary>
    /// user32 calls: raising the running instance's window (App) and parenting the hand view's
    /// window into a panel (AppContainer).
    /// </summary>
    public static class Win32Api
    {
        public const int GWL_STYLE = -16;
        public const int WS_CAPTION = 0x00C00000;
        public const int WS_THICKFRAME = 0x00040000;

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// ShowWindowAsync posts the show request to the window's own thread instead of waiting for
        /// it, unlike ShowWindow.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// These variants read and write 32-bit values, which is enough for the GWL_STYLE word.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);
    }
}
