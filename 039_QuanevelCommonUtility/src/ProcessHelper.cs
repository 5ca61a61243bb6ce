using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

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
                if (handle == IntPtr.Zero)
                    handle = ReadWindowHandle(process);
                if (handle != IntPtr.Zero)
                {
                    ShowWindowAsync(handle, SW_RESTORE);
                    SetForegroundWindow(handle);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the handle of a window about to be hidden (a hidden window is no MainWindowHandle),
        /// so that CheckRuning in a second copy can still restore it.
        /// </summary>
        public static void SaveWindowHandle(Window win)
        {
            var current = Process.GetCurrentProcess();
            var handle = new WindowInteropHelper(win).Handle;
            File.WriteAllText(HandleFile(current.ProcessName), current.Id + " " + handle.ToInt64());
        }

        private static IntPtr ReadWindowHandle(Process process)
        {
            string file = HandleFile(process.ProcessName);
            if (!File.Exists(file)) return IntPtr.Zero;
            var parts = File.ReadAllText(file).Split(' ');
            long handle;
            if (parts.Length == 2 && parts[0] == process.Id.ToString() && long.TryParse(parts[1], out handle))
                return new IntPtr(handle);
            return IntPtr.Zero;
        }

        private static string HandleFile(string processName)
        {
            return Path.Combine(Path.GetTempPath(), processName + ".hwnd");
        }
    }
}
