/*
 * Entry point that, when started without arguments, lets only one instance run by holding a named
 * mutex, then runs the WPF app and releases the browser layer after the app's Run call returns.
 */
using System;
using System.Windows;
using System.Threading;
using Quanevel.Common.Utility;


namespace TeacherAssistant
{
    public static class Program
    {
        private static Mutex mutex;

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                bool createdNew = false;
                mutex = new Mutex(true, "TeacherAssistant.exe", out createdNew);
                // The creating thread already owns the mutex, so this zero-wait check passes; it
                // fails when another process holds the name, and this process exits with code 1.
                if (!mutex.WaitOne(0, false))
                {
                    ProcessHelper.CheckRuning();
                    Environment.Exit(1);
                    return 0;
                }
            }

            App app = new App();
            app.InitializeComponent();
            app.Run();
            // Browsers are disposed before the CEF runtime is shut down.
            CefBrowserManager.DisposeAllBrowser();
            if (mutex != null)
            {
                mutex.Close();
            }
            CefLoader.ShutdownCef();
            return 0;
        }
    }
}
