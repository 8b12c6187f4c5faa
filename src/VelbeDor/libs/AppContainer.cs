using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using HandDriverWPF.libs;

namespace VelbeDor.libs
{
    /// <summary>
    /// Runs the hand view (an outside program) with its window parented into a WinForms panel,
    /// sized to the panel; ResetHost moves it to another panel.
    /// </summary>
    public class AppContainer
    {
        private Panel _host;
        private Process? _process;
        private IntPtr _window;

        public AppContainer(Panel host)
        {
            _host = host;
            _host.Resize += OnHostResize;
        }

        /// <summary>
        /// False when the program cannot start or shows no window within ten seconds. borderless
        /// takes the caption and frame off its window.
        /// </summary>
        public bool StartAndEmbedProcess(string exePath, bool borderless)
        {
            try
            {
                _process = Process.Start(new ProcessStartInfo(exePath) { UseShellExecute = false });
                if (_process == null) return false;
                for (int i = 0; i < 100 && _process.MainWindowHandle == IntPtr.Zero && !_process.HasExited; i++)
                {
                    Thread.Sleep(100);
                    _process.Refresh();
                }
                _window = _process.HasExited ? IntPtr.Zero : _process.MainWindowHandle;
                if (_window == IntPtr.Zero)
                {
                    CloseProcess();
                    return false;
                }
                if (borderless)
                {
                    var style = Win32Api.GetWindowLong(_window, Win32Api.GWL_STYLE);
                    Win32Api.SetWindowLong(_window, Win32Api.GWL_STYLE, style & ~(Win32Api.WS_CAPTION | Win32Api.WS_THICKFRAME));
                }
                ResetHost(_host);
                return true;
            }
            catch (Exception)
            {
                CloseProcess();
                return false;
            }
        }

        public void ResetHost(Panel host)
        {
            _host.Resize -= OnHostResize;
            _host = host;
            _host.Resize += OnHostResize;
            Win32Api.SetParent(_window, _host.Handle);
            OnHostResize(_host, EventArgs.Empty);
        }

        private void OnHostResize(object? sender, EventArgs e)
        {
            if (_window != IntPtr.Zero)
                Win32Api.MoveWindow(_window, 0, 0, _host.ClientSize.Width, _host.ClientSize.Height, true);
        }

        public void CloseProcess()
        {
            _host.Resize -= OnHostResize;
            if (_process != null && !_process.HasExited) _process.Kill();
            _process?.Dispose();
            _process = null;
            _window = IntPtr.Zero;
        }
    }
}
