/*
 * Entry point: it logs a start banner with the assembly file version and creates the App. It then
 * attaches loggers for unhandled exceptions from the app domain, the dispatcher and unobserved
 * tasks. Finally it runs the app inside a SingletonManager scope and returns the exit code.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using MireRa;
using MireRa.Logger;
using MireRa.Windows;

namespace TeacherAssistant.Marking
{
    internal static class Program
    {
        static Program()
        {
            Log.Info($"{new string( '*', 32 )} 程序启动 v{FileVersionInfo.GetVersionInfo(typeof(Program).Assembly.Location).FileVersion} {new string('*', 32 )}");
        }

        [STAThread, DebuggerNonUserCode]
        private static int Main( string[] args )
        {
           // Created before the handlers are attached, because Application.Current is null until
           // an Application exists.
           var app = new App();

            AppDomain.CurrentDomain.UnhandledException +=
                ( sender, e ) =>
                {
                    Log.Fatal( "应用程序域中存在引发但未处理异常：", e.ExceptionObject as Exception );
                };

            // Only logs; Handled is not set, so the exception still ends the dispatcher loop.
            Application.Current.DispatcherUnhandledException +=
                ( sender, e ) =>
                {
                    Log.Fatal( "应用程序中存在引发但未处理异常：", e.Exception );
                };

            TaskScheduler.UnobservedTaskException +=
                ( sender, e ) =>
                {
                    Log.Fatal( "任务中存在引发但未处理异常：", e.Exception );
                };
            using (new SingletonManager())
            {
                return app.Run();
            }

        }
    }
}
