/*
 * Hosts a CefSharp Chromium browser in a WPF window and lets page script control that window. The
 * constructor stores the instance in a static field and builds the browser with an empty context
 * menu, a download handler and an async bound object. Once the window has loaded, the browser
 * opens the URL in the NotifyData data context. BoundObject reaches the window through the static
 * field, and each window method runs on the window's dispatcher. Closing disposes the browser and
 * clears the weakly held handler's link back to this window.
 */
using System;
using System.Windows.Interop;
using CefSharp;
using teacherAssistant.Handlers;
using teacherAssistant.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace teacherAssistant.Views
{
    /// <summary>
    /// CefWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CefWindow : Window
    {
        /// <summary>
        /// Each constructor call overwrites this, and BoundObject's window methods act on whatever
        /// window it holds at the time.
        /// </summary>
        public static CefWindow cefWindow;

        /// <summary>
        /// The reference is weak, so this window does not keep the handler alive; it is read and
        /// written through TheHandler.
        /// </summary>
        private WeakReference _TheHandler;

        public CefWindow()
        {
            cefWindow = this;
            InitializeComponent();
            // Comes after InitializeComponent, so the Controls panel that receives the browser
            // already exists.
            InitializeChromium();
            this.Loaded += CefWindow_Loaded;

        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            // The hook is added here because the window handle exists only once the source is
            // initialized; from then on it sees every message sent to the window.
            hwndSource.AddHook(WndProc);
        }

        //窗体监听事件
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            //监听关闭事件
            if (msg == 274 && ((int)wParam) == 61536)
            {
                Console.WriteLine("WndProc close");
            }

            // Returns zero without setting handled, so every message, the close one included,
            // still goes on to normal processing.
            return IntPtr.Zero;
        }


        /// <summary>  
        /// 显示数据
        /// </summary>  
        private void CefWindow_Loaded(object sender, RoutedEventArgs e)
        {
            NotifyData dt = this.DataContext as NotifyData;

            if (dt != null)
            {
                // Setting Address starts navigation; if the data context is not a NotifyData, no
                // page is loaded.
                chromeBrowser.Address = dt.Content;

            }
        }

        public void closeWindow()
        {
            // Hides instead of closing, so Window_Closing and OnClosed do not run and the browser
            // stays alive; Invoke applies the change on the window's thread even when page script
            // calls in from another thread.
            this.Dispatcher.Invoke(() =>
            {
                this.Hide();
            });
        }


        public void maxWindow()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            });
        }

        public void minWindow()
        {
            this.Dispatcher.Invoke(() =>
            {
                this.WindowState = WindowState.Minimized;
            });
        }

        void InitializeChromium()
        {
            // Any exception here is caught and ignored, so the later steps are skipped and
            // chromeBrowser may stay null.
            try
            {

                // Lets the registered object reach page script without the page binding it
                // explicitly, and is set before the browser is created.
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                // Cef.Initialize may run only once per process, so later windows reuse the runtime
                // that is already running.
                if (!Cef.IsInitialized)
                {
                    CefSharp.Wpf.CefSettings settings = new CefSharp.Wpf.CefSettings();
                    settings.Locale = "zh-CN";
                    Cef.Initialize(settings);
                }


                chromeBrowser = new CefSharp.Wpf.ChromiumWebBrowser();

                Controls.Children.Add(chromeBrowser);

                BrowserSettings browserSettings = new BrowserSettings();
                // Pages loaded from file URLs get no access to other files or other origins.
                browserSettings.FileAccessFromFileUrls = CefState.Disabled;
                browserSettings.UniversalAccessFromFileUrls = CefState.Disabled;

                chromeBrowser.BrowserSettings = browserSettings;

                chromeBrowser.MenuHandler = new MenuHandler();
                chromeBrowser.DownloadHandler = new DownloadHandler();
                // Page script sees this object as boundAsync, and with isAsync set each method
                // call returns a promise in JavaScript.
                chromeBrowser.JavascriptObjectRepository.Register("boundAsync", new BoundObject(), isAsync: true, options: null);

            }
            catch (Exception)
            {
            }

        }
        public CefSharp.Wpf.ChromiumWebBrowser chromeBrowser;

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The null check covers an initialization that failed before the browser was created.
            chromeBrowser?.Dispose();

            if (chromeBrowser != null)
            {
                chromeBrowser = null;
            }
        }

        public object TheHandler
        {
            get
            {
                return _TheHandler?.Target;
            }
            set
            {
                if (_TheHandler == null)
                {
                    // The first assignment creates the weak reference, and later ones retarget it
                    // instead of allocating a new one.
                    _TheHandler = new WeakReference(value);
                }
                else
                {
                    _TheHandler.Target = value;
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Clears the handler's cefWindow field after this window closes; nothing happens if
            // the handler was never set or has already been collected.
            CefHandler handler = (CefHandler)TheHandler;
            if (handler != null)
            {
                handler.cefWindow = null;
            }
            GC.Collect();
        }

        public class MenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                // Emptying the model before display leaves no items, so a right-click shows no
                // menu.
                model.Clear();
            }

            public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
            {
            }

            public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                // False keeps CEF's default display, which here has nothing to show.
                return false;
            }
        }

        public class BoundObject
        {
            public void showMessage(string msg)
            {
                System.Windows.Forms.MessageBox.Show(msg);
            }
            public void closeWindow()
            {
                // Goes through the static field, so it targets the latest CefWindow, and it hides
                // that window rather than closing it.
                CefWindow.cefWindow.closeWindow();
            }
            public void maxWindow()
            {
                CefWindow.cefWindow.maxWindow();
            }

            public void minWindow()
            {
                CefWindow.cefWindow.minWindow();
            }

            public void openDev()
            {

            }

            public string getTicket()
            {
                return Config.ticket;
            }
        }


        public class DownloadHandler : IDownloadHandler
        {
            public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
            {
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        string downloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\";
                        // GetFileName keeps only the last path segment of the suggested name, and
                        // a null name becomes empty.
                        string fileName = System.IO.Path.GetFileName(downloadItem.SuggestedFileName ?? string.Empty);
                        if (fileName.Length == 0)
                        {
                            // Returning without Continue leaves the download unstarted, while the
                            // using block still disposes the callback.
                            return;
                        }
                        string targetPath = System.IO.Path.GetFullPath(downloadFolder + fileName);
                        string folderPath = System.IO.Path.GetFullPath(downloadFolder).TrimEnd('\\');
                        // Accepts only a path whose parent is exactly the Downloads folder. For
                        // "report.pdf" the target is <profile>\Downloads\report.pdf, which passes.
                        // For ".." GetFullPath resolves to the profile folder, whose parent
                        // differs, so nothing is saved.
                        if (string.Equals(System.IO.Path.GetDirectoryName(targetPath), folderPath, StringComparison.OrdinalIgnoreCase))
                        {
                            // Passing true shows the save dialog, starting at targetPath.
                            callback.Continue(targetPath, true);
                        }
                    }
                }
            }

            public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
            {
            }

            public bool OnDownloadUpdated(DownloadItem downloadItem)
            {
                return false;
            }
        }
    }
}
