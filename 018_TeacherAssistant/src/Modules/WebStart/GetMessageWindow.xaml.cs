/*
 * Receives a start-parameter string from another process through WM_COPYDATA and decides whether
 * to reactivate the running client or show a platform warning. OnSourceInitialized attaches
 * WndProc to the window handle. WndProc unmarshals the payload and passes the trimmed string to
 * SartAction. SartAction parses space-separated key=value pairs into a fresh WebParam and into
 * AppPath. If AppPath matches this program's base directory, the parameters go to
 * ReActivedExcuteProgram; otherwise the WebStart process is killed and DiffPlatformWindow is shown
 * modally.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Quanevel.Common.Utility.Logger;
using System.Windows.Controls;

namespace TeacherAssistant.Modules.WebStart
{
    /// <summary>
    ///     GetMessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GetMessageWindow
    {
        /// <summary>
        /// This is the message identifier of WM_COPYDATA, whose lParam points to a COPYDATASTRUCT.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        public GetMessageWindow()
        {
            InitializeComponent();
            // Overwrites any title set in XAML with this fixed string.
            Title = "fdbd9c08-1220-4c5d-b7e9-77d9ae4eb979GetMessageWindow";
        }

        /// <summary>
        /// A new WebParam is built for every received message, so keys missing from a message keep
        /// WebParam's defaults rather than values from an earlier message.
        /// </summary>
        public WebParam webParam { get; set; }

        public string AppPath { get; set; }

        /// <summary>
        /// Win32 call that adds a message to, or removes it from, this process's User Interface
        /// Privilege Isolation message filter; flags selects which.
        /// </summary>
        [DllImport("user32")]
        public static extern bool ChangeWindowMessageFilter(uint msg, int flags);

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_COPYDATA carries the parameter string; lParam is read as CopyDataStruct, and
            // its lpData is marshaled as an ANSI string.
            if (msg == WM_COPYDATA)
            {
                //定义一个CopyDataStruct
                var data = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                var strStartType = data.lpData.Trim();
                Log.Debug("加载效果进程传过来的参数长度为：" + strStartType.Length);
                Log.Debug("准备激活已有客户端");
                SartAction(strStartType);
            }
            else if (msg == 75)
            {
                // On message 75 the main window is shown and activated; nothing happens if there
                // is no main window yet.
                if (App.Current.MainWindow != null)
                {
                    App.Current.MainWindow.Show();
                    App.Current.MainWindow.Activate();
                }
            }
            return hwnd;
        }

        /// <summary>
        /// The hook is added here because the HwndSource and its handle exist only once the source
        /// is initialized.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                var hWnd = source.Handle;
                source.AddHook(WndProc);
            }
        }
        /// <summary>
        /// 接收WebStart传过来的参数，再打开待编辑的课件；或者维持现状
        /// </summary>
        /// <param name="args"></param>
        protected void SartAction(string args)
        {
            try
            {
                webParam = new WebParam();

                Log.Debug("args length:" + args.Length);
                // For example, "bookId=12 startType=1 appPath=D:\App<Dir\" splits into three
                // items. Keys are case-sensitive and unknown keys are ignored. Because each item
                // is split on every '=', a value that contains '=' keeps only the part before it.
                string[] arr = args.Split(' ');
                foreach (var item in arr)
                {
                    Log.Debug("item:" + item.Split('=')[0]);
                    var arrPara = item.Split('=');
                    switch (arrPara[0])
                    {
                        // The session and token values are not written to the log; only their
                        // arrival is.
                        case "usessionId":
                            webParam.UsessionId = arrPara[1];
                            Log.Debug("UsessionId received");
                            break;

                        case "platformCode":
                            webParam.PlatformCode = arrPara[1];
                            Log.Debug("PlatformCode:" + webParam.PlatformCode);
                            break;

                        case "bookId":
                            webParam.BookId = arrPara[1];
                            Log.Debug("BookId:" + webParam.BookId);
                            break;

                        case "sectionId":
                            webParam.SectionId = arrPara[1];
                            Log.Debug("SectionId:" + webParam.SectionId);
                            break;

                        case "startType":
                            webParam.StartType = arrPara[1];
                            Log.Debug("StartType:" + webParam.StartType);
                            break;

                        case "uid":
                            webParam.Uid = (arrPara[1]);
                            Log.Debug("uid:" + webParam.Uid);
                            break;

                        case "accessToken":
                            webParam.AccessToken = arrPara[1];
                            Log.Debug("accessToken received");
                            break;

                        case "appPath":
                            AppPath = arrPara[1];
                            Log.Debug("AppPath:" + AppPath);
                            break;
                    }
                }
                // If no appPath pair was received, AppPath is null and this Replace call throws.
                // The outer catch then logs the error, and neither reactivation nor the warning
                // happens.
                Log.Debug(AppDomain.CurrentDomain.BaseDirectory + AppPath.Replace("<", " "));
                var localPath = AppDomain.CurrentDomain.BaseDirectory;
                Log.Debug("localPath:" + localPath);
                var fromPath = AppPath.Replace("<", " ");  //这里和WebStart约定，用<代表空格
                // The comparison is exact but case-insensitive, so the sent path must also match
                // BaseDirectory's trailing separator. "C:\App\" and "c:\app\" match, but "C:\App"
                // does not.
                if (localPath.ToUpper() == fromPath.ToUpper())
                {
                    new ReActivedExcuteProgram(webParam);

                }
                else
                {
                    try
                    {
                        // The WebStart process is ended before the modal dialog opens, because
                        // ShowDialog blocks until the dialog is closed.
                        KillWebStartLeading();
                        bool isStandard = false;
                        var LoginPlatformFlag = System.Configuration.ConfigurationManager.AppSettings["LoginPlatformFlag"];
                        // Only the value "0" selects the special panel; any other value, including
                        // a missing key (null), selects the standard panel.
                        if (LoginPlatformFlag == "0")
                            isStandard = false;
                        else
                            isStandard = true;
                        var dPlatformWindow = new DiffPlatformWindow(isStandard);
                        dPlatformWindow.ShowDialog(null, true);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 关闭WebStart
        /// </summary>
        public void KillWebStartLeading()
        {
            try
            {
                // Only the first process with exactly this name is killed, and any failure during
                // lookup or Kill is swallowed by the empty catch.
                Process[] myProcesses = Process.GetProcesses(); //得到所有打开的进程
                var process = myProcesses.FirstOrDefault(p => p.ProcessName == "TeacherAssistant.WebStart");
                if (process != null)
                {
                    process.Kill();
                }
            }
            catch
            {
            }
        }
        //定义一个CopyDataStruct，和发送端一致
        public struct CopyDataStruct
        {
            /// <summary>
            /// Field order and types must stay as they are, because PtrToStructure maps them in
            /// sequence onto the sender's COPYDATASTRUCT layout.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// lpData is read as a null-terminated ANSI string, and cbData plays no part in how
            /// much of it is read.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
