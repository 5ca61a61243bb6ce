using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Finds the copy of this program already running and brings its main window to the front.
    /// </summary>
    public static class ProcessHelper
    {
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private const int SW_RESTORE = 9;

        /// <summary>
        /// True when another process of the same name runs; its window is then restored and activated.
        /// </summary>
        public static bool CheckRuning()
        {
            var current = Process.GetCurrentProcess();
            foreach (var process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id == current.Id) continue;
                var handle = process.MainWindowHandle;
                if (handle != IntPtr.Zero)
                {
                    ShowWindowAsync(handle, SW_RESTORE);
                    SetForegroundWindow(handle);
                }
                return true;
            }
            return false;
        }
    }
}
