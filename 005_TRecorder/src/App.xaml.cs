using System;
using System.Linq;
using System.IO.Pipes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Threading;

using PreBookRecorder;
using System.Runtime.InteropServices;

namespace TRecorder
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Win32 calls used to bring an already running instance's main window to the front.
        /// </summary>
        static class NativeMethods
        {
            [DllImport("user32.dll")]
            internal static extern bool SetForegroundWindow(IntPtr hWnd);
            [DllImport("user32.dll")]
            internal static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);
        }
        /// <summary>
        /// Values mirror the Win32 SW_* show commands passed to ShowWindow. Maximize shares 3 with
        /// ShowMaximized.
        /// </summary>
        internal enum WindowShowStyle : uint
        {
            /// <summary>Hides the window and activates another window.</summary>
            /// <remarks>See SW_HIDE</remarks>
            Hide = 0,
            /// <summary>Activates and displays a window. If the window is minimized or
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window
            /// for the first time.</summary>
            /// <remarks>See SW_SHOWNORMAL</remarks>
            ShowNormal = 1,
            /// <summary>Activates the window and displays it as a minimized window.</summary>
            /// <remarks>See SW_SHOWMINIMIZED</remarks>
            ShowMinimized = 2,
            /// <summary>Activates the window and displays it as a maximized window.</summary>
            /// <remarks>See SW_SHOWMAXIMIZED</remarks>
            ShowMaximized = 3,
            /// <summary>Maximizes the specified window.</summary>
            /// <remarks>See SW_MAXIMIZE</remarks>
            Maximize = 3,
            /// <summary>Displays a window in its most recent size and position. This value
            /// is similar to <see cref="ShowNormal"/>, except
            /// the window is not activated.</summary>
            /// <remarks>See SW_SHOWNOACTIVATE</remarks>
            ShowNormalNoActivate = 4,
            /// <summary>Activates the window and displays it in its current size and position.</summary>
            /// <remarks>See SW_SHOW</remarks>
            Show = 5,
            /// <summary>Minimizes the specified window and activates the next top-level
            /// window in the Z order.</summary>
            /// <remarks>See SW_MINIMIZE</remarks>
            Minimize = 6,
            /// <summary>Displays the window as a minimized window. This value is similar to
            /// <see cref="ShowMinimized"/>, except the
            /// window is not activated.</summary>
            /// <remarks>See SW_SHOWMINNOACTIVE</remarks>
            ShowMinNoActivate = 7,
            /// <summary>Displays the window in its current size and position. This value is
            /// similar to <see cref="Show"/>, except the
            /// window is not activated.</summary>
            /// <remarks>See SW_SHOWNA</remarks>
            ShowNoActivate = 8,
            /// <summary>Activates and displays the window. If the window is minimized or
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when restoring a minimized window.</summary>
            /// <remarks>See SW_RESTORE</remarks>
            Restore = 9,
            /// <summary>Sets the show state based on the SW_* value specified in the
            /// STARTUPINFO structure passed to the CreateProcess function by the
            /// program that started the application.</summary>
            /// <remarks>See SW_SHOWDEFAULT</remarks>
            ShowDefault = 10,
            /// <summary>Windows 2000/XP: Minimizes a window, even if the thread
            /// that owns the window is hung. This flag should only be used when
            /// minimizing windows from a different thread.</summary>
            /// <remarks>See SW_FORCEMINIMIZE</remarks>
            ForceMinimized = 11
        }
        /// <summary>
        /// Enforces a single instance, sets the default font, checks the capture driver, then opens
        /// the settings window. It also wires two named pipes to the companion teaching app: one
        /// for receiving "Close" and one for reporting the saved file.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Process current = Process.GetCurrentProcess();
            // Instances are matched by process name only. Any other process with the same
            // executable name counts as a running copy.
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id)
                {
                    // 如果可以找到,则把第2个进程调到最前面 
                    NativeMethods.SetForegroundWindow(process.MainWindowHandle);
                    // Restore is used so a minimized copy is also shown, not only focused.
                    NativeMethods.ShowWindow(process.MainWindowHandle, WindowShowStyle.Restore);

                    // This new process exits after handing focus to the existing copy. The return
                    // keeps the rest of startup from running.
                    Application.Current.Shutdown();
                    return;
                }
            }

            // Major version 6 and above is Vista or later. The font metadata override must happen
            // before any window is created to take effect on it.
            if (Environment.OSVersion.Version.Major >= 6 )                        //如果当前操作系统是Vista及以上版本                                              
            {
                TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(new
System.Windows.Media.FontFamily("Microsoft YaHei"))); //将指定的字体属性的值设置为 Microsoft YaHei  
                TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(new
System.Windows.Media.FontFamily("Microsoft YaHei")));  
            } 

            // When the driver DLL is absent, startup stops here without opening a window.
            if (!CanLaunch()) { return; }
            RecorderConfigWindow rcw = new RecorderConfigWindow();
            if (e.Args != null && e.Args.Length > 0)
            {
                // The first command-line argument, if any, is taken as the chapter name. Other
                // arguments are ignored.
                rcw.vm.Model.ChapterName = e.Args[0];
            }
            rcw.ShowInTaskbar = false;

            RecorderPipe pipe = new RecorderPipe();
            pipe.Listen(() =>
            {
                // The callback runs off the UI thread, so the window must be stopped
                // and closed through the Dispatcher.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    rcw.StopRecord();

                    rcw.Close();
                }));
            });

            // Runs when the user closes the window. The companion app is told where the recording
            // went only on this path, not after a pipe "Close".
            rcw.Closed += (o, ev) =>
                {
                    // The companion is notified only if one of these process names is running.
                    // Otherwise the client Connect below would have no server to reach.
                    pipe.Closed(rcw.DstFilePath, IsRunning("TeacherAssistant") || IsRunning("TeacherAssistant.vshost") || IsRunning("TRecorderClientTest.vshost") || IsRunning("TRecorderClientTest")); //老师端启动
                };

            rcw.Show();
        }

        public bool IsRunning(string processName)
        {
            Process[] processs = Process.GetProcessesByName(processName);
            return processs.Count() != 0;
        }
        private bool CanLaunch()
        {
            bool canLaunch = true;
            if (Environment.OSVersion.Version.Major >= 6)
            {
                string systemdrive = Environment.GetEnvironmentVariable("systemdrive");
                string systemFolder = string.Empty;
                // SysWOW64 is checked first, so on 64-bit Windows the DLL must be present in the
                // 32-bit system folder.
                if (Directory.Exists(string.Format("{0}\\Windows\\SysWOW64",systemdrive)))
                {
                    systemFolder = string.Format("{0}\\Windows\\SysWOW64",systemdrive);//优先取SysWOW64
                }
                else
                {
                    systemFolder = string.Format("{0}\\Windows\\System32", systemdrive);
                }
                // The check only runs on Vista and later. Older systems always pass.
                if (!File.Exists(systemFolder + "\\audio_sniffer.dll"))
                {
                    canLaunch = false;
                    new MsgWindow().ShowInfo("无法启动程序：未注册audio_sniffer.dll");
                }
            }
            return canLaunch;
        }
    }
}
