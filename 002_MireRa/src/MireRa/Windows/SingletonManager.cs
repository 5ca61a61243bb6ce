using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using MireRa.Interop;

namespace MireRa.Windows
{
    /// <summary>
    /// Keeps one instance of the program: the first one holds a named mutex until it is disposed;
    /// a later one brings the first one's window to the front and ends.
    /// </summary>
    public sealed class SingletonManager : IDisposable
    {
        private readonly Mutex mutex;

        public SingletonManager()
        {
            var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            mutex = new Mutex(true, "Local\\MireRa.Singleton." + name, out bool createdNew);
            if (!createdNew)
            {
                var current = Process.GetCurrentProcess();
                foreach (var process in Process.GetProcessesByName(current.ProcessName))
                {
                    if (process.Id != current.Id && process.MainWindowHandle != IntPtr.Zero)
                    {
                        NativeMethods.ShowWindow(process.MainWindowHandle, 9);
                        NativeMethods.SetForegroundWindow(process.MainWindowHandle);
                        break;
                    }
                }
                mutex.Dispose();
                mutex = null;
                Environment.Exit(0);
            }
        }

        public void Dispose()
        {
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
            }
        }
    }
}
