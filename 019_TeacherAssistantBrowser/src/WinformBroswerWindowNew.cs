/*
 * A borderless form hosting a CefSharp browser under the custom title bar. The constructor sizes
 * the form to the primary screen's working area and scales its minimum size by the menu font. It
 * then calls InitBorswer, which may fetch a ticket and append it to the URL, creates the browser,
 * attaches load, popup and download handlers, and exposes this form to page script as "bounds".
 * Frame-load and loading-state events track the first page, keep the back and forward buttons in
 * step with history, and raise the public Url events. Closing the form posts an IPC refresh event
 * chosen by its title.
 */
using CefSharp;
using CefSharp.WinForms;
using IntelligentDesktop.Ipc;
using MireRa.Logger;
using Newtonsoft.Json;
using NetDimension.Winform.FormShadow;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TeacherAssistant.Browser
{
    public partial class WinformBroswerWindowNew : Form
    {
        /// <summary>
        /// 浏览器对象
        /// </summary>
        public ChromiumWebBrowser WebBroswer { get; set; }
        /// <summary>
        /// 阴影
        /// </summary>
        protected readonly FormShadowDecorator ShadowDecorator;
        /// <summary>
        ///  URL加载完成回调
        /// </summary>
        public event Action UrlLoadedAction;
        /// <summary>
        ///  URL开始加载回调
        /// </summary>
        public event Action UrlStartAction;
        /// <summary>
        /// PostAuthUrl地址变更回调
        /// </summary>
        public event Action UrlChangeAction;

        /// <summary>
        /// Updated at the start of each frame load, except for about:blank, to that frame's URL.
        /// </summary>
        public string postAuthUrl = string.Empty;

        /// <summary>
        /// The first page that is neither the user-code page nor, in RaiseData, the SSO logon page.
        /// Back is disabled while it is shown; nothing shown here resets it.
        /// </summary>
        public string firstUrl = string.Empty;
        public Action<string, int> GetPaperInfo;
        private string Urltype = "";
        private string urlparam = "";
        /// <summary>
        /// The type argument from the constructor. ReturnMain acts only when it is 1,
        /// ReturnPaperInfo only when it is not 1, and PopupRequestHandler uses it to choose the
        /// popup title.
        /// </summary>
        private int ArgType = 0;
        /// <summary>
        /// Called when loading stops. It posts to the UI thread, copies CanGoBack and CanGoForward
        /// to the buttons, then forces back off on the first page. It does nothing if the handle
        /// does not exist yet, and errors are logged.
        /// </summary>
        private void RaiseData()
        {
            try
            {
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            titleWinForm.imageforword.Enabled = WebBroswer.CanGoForward;
                            titleWinForm.imageButton1.Enabled = WebBroswer.CanGoBack;
                            // Records firstUrl here if FrameLoadStart has not, skipping login
                            // redirect pages so they never become the home page.
                            if (string.IsNullOrEmpty(firstUrl) && !WebBroswer.Address.Contains(@"Section/userCode")
                                && !WebBroswer.Address.Contains("login/ssoLogon"))
                            {
                                firstUrl = WebBroswer.Address;
                            }
                            if (WebBroswer.Address == firstUrl || string.IsNullOrEmpty(firstUrl))
                            {
                                // The window titled 我的题库 is exempt, so its back button keeps the
                                // browser's CanGoBack value even on the first page.
                                if (Urltype != @"我的题库")
                                    titleWinForm.imageButton1.Enabled = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            Log<Default>.Error(ex);
                        }

                    }));
                }
            }
            catch (Exception ex)
            {
                Log<Default>.Error(ex);
            }
        }
        /// <summary>
        /// 弹出窗口回调处理
        /// </summary>
        /// <param name="targetUrl"></param>
        private void PopupRequestHandler(string targetUrl)
        {
            if (string.IsNullOrEmpty(targetUrl))
            {
                Log<Default>.Error("PopoutWindow.PopupRequestHandler(), param 'targetUrl' is null or empty");
                return;
            }
            // The URL picks a title. The ArgType check below overrides it for any type other than
            // 1; for example, type 2 with an answer_card URL yields 统计分数. With type 1, a URL
            // matching neither pattern gives an empty title.
            string posturl = "";
            if (targetUrl.Contains(@"/answerSheet/answer_card"))
            {
                posturl = @"打分规范";
            }
            else if (targetUrl.Contains(@"managePreview?Id"))
            {
                posturl = "生成题卡";
            }
            if (ArgType != 1) posturl = "统计分数";
            // The popup opens as a nested instance of type 1 that needs a ticket, so InitBorswer
            // appends "&ticket=…" to targetUrl. ShowDialog blocks until the popup closes, and
            // Owner keeps it above this window.
            new WinformBroswerWindowNew(posturl, targetUrl, 1, true) { Owner = this }.ShowDialog();
        }
        /// <summary>
        /// 下载回调处理
        /// </summary>
        private void DownloadCompleteProc()
        {
            this.BeginInvoke((Action)(() =>
            {
                return;
            }));
        }

        /// <summary>
        /// Only type-1 windows react. Status 0, 1 or 5 closes the form on the UI thread, and every
        /// other status is ignored.
        /// </summary>
        public void ReturnMain(int status)
        {
            if (ArgType == 1)
            {
                this.BeginInvoke((Action)(() =>
                {
                    if (status == 0 || status == 1 || status == 5)
                    {
                        Close();
                    }
                 
                }));
            }
        }
        /// <summary>
        /// Only non-type-1 windows react. When the handle exists, the form closes first and then
        /// passes the paper id and count to GetPaperInfo inside the same posted action.
        /// </summary>
        public void ReturnPaperInfo(string paperId, int ExerciseCount)
        {
            if (ArgType != 1)
            {
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke((Action)(() =>
                    {
                        Close();
                        if (GetPaperInfo != null) GetPaperInfo(paperId, ExerciseCount);
                    }));
                }
                else
                {
                    this.BeginInvoke((Action)(() =>
                    {
                        if (GetPaperInfo != null) GetPaperInfo(paperId, ExerciseCount);
                    }));
                }
            }
        }
        /// <summary>
        /// 页面加载开始回调处理
        /// </summary>
        private void WebBroswer_FrameLoadStart(object sender, CefSharp.FrameLoadStartEventArgs e)
        {
            // about:blank is skipped so it never becomes postAuthUrl or firstUrl.
            if (e.Frame.Url == "about:blank")
                return;
            postAuthUrl = e.Frame.Url;
            // Example: a load of …/Section/userCode… is skipped, and the next page, X, becomes
            // firstUrl.
            if (string.IsNullOrEmpty(firstUrl) && !e.Frame.Url.Contains(@"Section/userCode"))
            {
                firstUrl = postAuthUrl;
            }
            // This fires for every frame load start, including subframes, whose URL differs from
            // firstUrl.
            if (!firstUrl.Equals(postAuthUrl) && UrlChangeAction != null)
            {
                UrlChangeAction();
            }
            if (UrlStartAction != null)
            {
                UrlStartAction();
            }
        }
        /// <summary>
        /// Raised once per frame, off the UI thread, hence the BeginInvoke calls. Back is enabled
        /// unless this frame is the first page, and RaiseData sets it again when loading stops.
        /// </summary>
        private void WebBroswer_FrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs e)
        {
            if (WebBroswer != null)
            {
                if (string.IsNullOrEmpty(firstUrl) || e.Frame.Url == firstUrl)
                {
                    this.BeginInvoke((Action)(() => { titleWinForm.imageButton1.Enabled = false; }));
                   
                }
                else
                {
                    this.BeginInvoke((Action)(() => { titleWinForm.imageButton1.Enabled = true; }));
                }
                if (UrlLoadedAction != null)
                {
                    UrlLoadedAction();
                }
                this.BeginInvoke((Action)(() => { this.TopMost = false; }));
                  


            }
            
        }
        #region 释放cef
        /// <summary>
        /// 释放cef
        /// </summary>
        public void DisposeCef()
        {
            // Clears event subscribers, detaches FrameLoadEnd, force-closes the browser, disposes
            // the form and forces a collection. Any exception is logged rather than rethrown.
            try
            {
                UrlChangeAction = null;
                UrlLoadedAction = null;
                UrlStartAction = null;
                if (WebBroswer != null)
                {
                    WebBroswer.FrameLoadEnd -= WebBroswer_FrameLoadEnd;
                    // Passing true closes the browser without waiting for the page's unload
                    // handlers.
                    WebBroswer.GetBrowser().CloseBrowser(true);
                    WebBroswer = null;
                }

                Dispose(true);
                GC.Collect();
            }
            catch (Exception ex)
            {
                Log<Default>.Error("Cef释放报错", ex);
            }
        }
        #endregion

        /// <summary>
        /// Presses and hit tests that reach the form's own handle are reported as caption presses,
        /// so dragging empty form area moves the window.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0201)//截取WM_LBUTTONDOWN消息
            {
                m.Msg = 0x00A1;//将消息修改为WM_NCLBUTTONDOWN
                m.LParam = IntPtr.Zero;
                m.WParam = new IntPtr(2);//鼠标状态为点住标题栏
            }
            base.WndProc(ref m);
            if (m.Msg == 0x84)//0x0084=132(WM_NCHITTEST)
            {
                if ((int)m.Result == 0x1)//HTCLIENT
                    m.Result = (IntPtr)0x2;//变更为：HTCAPTION
            }

        }

        /// <summary>
        /// Base minimum size; the constructor scales it by the menu font before use.
        /// </summary>
        private int WindowMinWidth = 1200;
        private int WindowMinHeight = 714;

        /// <summary>
        /// When true, InitBorswer fetches a ticket and appends it to the URL.
        /// </summary>
        public bool IsNeedTicket = true;
        /// <summary>
        /// InitializeComponent must run first, because everything below uses the designer controls.
        /// </summary>
        public WinformBroswerWindowNew(string urltype, string urlParam = "", int type = 1, bool isneedticket = true)
        {
            InitializeComponent();
            IsNeedTicket = isneedticket;
            string iconpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app.ico");
            if (System.IO.File.Exists(iconpath))
            {
                this.Icon = new Icon(iconpath);
            }
            this.Text = urltype;

            double menuFontSize = SystemInformation.MenuFont.Size;
            // Example: a 9-point menu font gives a scale of 0.75, so the minimum becomes 900 by
            // 536 (535.5 rounds to the even 536). A 12-point font leaves 1200 by 714.
            double scale = (menuFontSize == 12.0 ? 1.0 : menuFontSize / 12);
            WindowMinWidth = Convert.ToInt32(WindowMinWidth * scale);
            WindowMinHeight = Convert.ToInt32(WindowMinHeight * scale);
            // The form starts at the full working area. imagemax_Click and panel1_MouseDown treat
            // that width as the maximized state.
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            this.MinimumSize = new Size(WindowMinWidth, WindowMinHeight);

            this.ArgType = type;
            Urltype = urltype;
            urlparam = urlParam;

            this.ShadowDecorator = new FormShadowDecorator(this, true);
            this.ShadowDecorator.EnableResize(true);
            this.titleWinForm.lblText.Text = urltype;
            //订阅窗体关闭事件
            this.FormClosed += WinformBroswerWindowNew_FormClosed;
            // Presses on the title panel or caption label start a window drag.
            this.titleWinForm.panel1.MouseDown += panel1_MouseDown;
            titleWinForm.lblText.MouseDown += panel1_MouseDown;
            this.titleWinForm.imageButton1.Click += imageButton1_Click;
            this.titleWinForm.imageforword.Click += imageforword_Click;
            this.titleWinForm.imagemin.Click += imagemin_Click;
            this.titleWinForm.imagemax.Click += imagemax_Click;
            this.titleWinForm.imageclose.Click += imageclose_Click;
            // Retry runs on mouse down and calls InitBorswer again.
            this.btnRetry.MouseDown += BtnRetry_MouseClick;
            // InitBorswer is async void. When a ticket is needed, the constructor returns before
            // the browser exists.
            InitBorswer();
            this.Location = new Point(0, 0);
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        private void WinformBroswerWindowNew_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (Urltype == "设置")
                {

                    // The main application is told which list to refresh based on the window
                    // title. Other titles send nothing.
                    // Sent before returning: the process ends once this window closes, which cuts
                    // off a send still running in the background.
                    IpcMemory.FireEvent("Browser/refreshPcRecord");
                }
                else if (Urltype == "选题组卷")
                {

                    IpcMemory.FireEvent("Browser/refreshPaperList");
                }
                else if (Urltype == "去制卡")
                {

                    IpcMemory.FireEvent("Browser/refreshCardRecord");
                }
                // A non-forced close lets the page run its unload handlers.
                WebBroswer?.GetBrowser().CloseBrowser(false);
            }
            catch (Exception ex)
            {
                Log<Default>.Error(ex);
            }
        }

        /// <summary>
        /// 超时页面大小跟随浏览器
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Keeps the loading indicator centered in panel2. For example, a panel 1200 wide with
            // a loader 200 wide puts the loader at x 500.
            base.OnResize(e);
            if (this.paneltimeout.Visible)
            {
                TimeoutAutoSize();
            }

            int loadingXvector = (int)(((panel2.Width - loading.Width) * 0.5));
            int loadingYvector = (int)(((panel2.Height - loading.Height) * 0.5));
            this.loading.Location = new Point(loadingXvector, loadingYvector);
        }

        /// <summary>
        /// 超时页面大小跟随浏览器自适应
        /// </summary>
        private void TimeoutAutoSize()
        {
            // Centers horizontally against the form's width and keeps the designer Y positions.
            int pbImagexvector = (int)(((this.Width - this.pbImage.Width) * 0.5));
            int pbImageYvector = this.pbImage.Location.Y;
            int paneltextXvector = (int)(((this.Width - this.paneltext.Width) * 0.5));
            int paneltextYvector = this.paneltext.Location.Y;
            this.pbImage.Location = new Point(pbImagexvector, pbImageYvector);
            this.paneltext.Location = new Point(paneltextXvector, paneltextYvector);
        }

        private void BtnRetry_MouseClick(object sender, MouseEventArgs e)
        {
            InitBorswer();
        }

        /// <summary>
        /// 设置超时页面ui
        /// </summary>
        private void controlWin(bool isError)
        {
            // Only true changes anything: it shows the timeout panel, centers it and hides the
            // browser panel. The work is posted to the UI thread.
            this.BeginInvoke((Action)(() =>
            {
                if (isError)
                {
                    this.paneltimeout.Visible = true;
                    TimeoutAutoSize();
                    this.panel2.Visible = false;
                }
            }));
        }

        /// <summary>
        /// 初始化浏览器加载
        /// </summary>
        private async void InitBorswer()
        {
            // Switches back to the browser panel before each attempt, so Retry hides the error
            // page.
            this.paneltimeout.Visible = false;
            this.panel2.Visible = true;
            controlWin(false);
            // The ticket starts non-empty so the check below passes when no ticket is requested.
            string ticket = "1";
            string url = this.urlparam;
            if (IsNeedTicket)
            {
                // If the fetched ticket is null or empty, the check below shows the error page
                // instead of creating a browser.
                ticket = await DataServices.GetTicketAsync();
                url = url + "&ticket=" + ticket;
            }
            if (!string.IsNullOrEmpty(ticket))
            {
                // Each call creates a new browser and adds it to panel2.
                WebBroswer = new ChromiumWebBrowser(url, null)
                {
                    MenuHandler = new MenuHandler()
                };
                // Removing before adding keeps the handler from being attached twice to this
                // instance.
                WebBroswer.FrameLoadStart -= WebBroswer_FrameLoadStart;
                WebBroswer.FrameLoadStart += WebBroswer_FrameLoadStart;
                WebBroswer.FrameLoadEnd += WebBroswer_FrameLoadEnd;

                var bounds = new BoundObjectHost<BoundObject, WinformBroswerWindowNew>(new BoundObject(), this);
                WebBroswer.LifeSpanHandler = new WinFromLifeSpanHandler { OnPopupRequest = PopupRequestHandler };
                // The third argument, false, registers the object for synchronous binding. With
                // CamelCaseJavascriptNames off, script sees the .NET member names unchanged.
                this.WebBroswer.JavascriptObjectRepository.Register("bounds", bounds, false, new CefSharp.BindingOptions() { CamelCaseJavascriptNames = false });

                DownloadHandler got = new DownloadHandler();
                WebBroswer.DownloadHandler = got;
                got.DownCompleteAction -= DownloadCompleteProc;
                got.DownCompleteAction += DownloadCompleteProc;
                WebBroswer.LoadingStateChanged += WebBroswer_LoadingStateChanged;
                WebBroswer.BackColor = Color.White;
                WebBroswer.Dock = DockStyle.Fill;
                panel2.Controls.Add(WebBroswer);
                // Sets the browser's z-order position among panel2's children, which also include
                // the loading indicator.
                panel2.Controls.SetChildIndex(WebBroswer, 9);
            }
            else
            {
                // On failure the navigation buttons are disabled, so their handlers are never
                // reached while WebBroswer is unset.
                Log<Default>.Error("获取跳转地址出错");
                controlWin(true);
                this.InvokeIfNeeded(() => {
                    this.titleWinForm.imageButton1.Enabled = false;
                    titleWinForm.imageforword.Enabled = false;
                
                });//这里使用异步
            }
        }

        /// <summary>
        /// When loading stops, the indicator is hidden and the buttons are resynced.
        /// </summary>
        private void WebBroswer_LoadingStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            if (e.IsLoading == false)
            {
                this.InvokeIfNeeded(() => { loading.Visible = false; });
                RaiseData();
            }
        }

        /// <summary>
        /// On the UI thread the action runs inline. Otherwise it is posted with BeginInvoke, and
        /// the caller does not wait for it.
        /// </summary>
        public void InvokeIfNeeded(Action action)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        #region 自定义title bar按钮事件
        void imageButton1_Click(object sender, EventArgs e)
        {
            if (WebBroswer.CanGoBack)
            {
                WebBroswer.Back();
            }
        }

        void imageforword_Click(object sender, EventArgs e)
        {
            if (WebBroswer.CanGoForward)
            {
                WebBroswer.Forward();
            }
        }

        void imageclose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void imagemin_Click(object sender, EventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Full working-area width counts as maximized. Example: a 1920×1040 work area with a
        /// 1200×714 minimum restores to (360, 163) using integer division. Refresh repaints the
        /// title gradient at the new width.
        /// </summary>
        void imagemax_Click(object sender, EventArgs e)
        {
            if (this.Width == Screen.PrimaryScreen.WorkingArea.Width)
            {

                this.Width = WindowMinWidth;
                this.Height = WindowMinHeight;
                this.Location = new Point(Convert.ToInt32(Screen.PrimaryScreen.WorkingArea.Width / 2 - WindowMinWidth / 2),
                    Convert.ToInt32(Screen.PrimaryScreen.WorkingArea.Height / 2 - WindowMinHeight / 2));
            }
            else
            {

                this.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.Height = Screen.PrimaryScreen.WorkingArea.Height;
                this.Location = new Point(0, 0);
            }

            titleWinForm.panel1.Refresh();
        }

        void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging is allowed only when the form is not full width. ReleaseCapture frees the
            // mouse before the system message begins the move.
            if (this.Width != Screen.PrimaryScreen.WorkingArea.Width)
            {
                //用于实现拖动窗体
                User32Manage.ReleaseCapture();
                User32Manage.SendMessage(this.Handle, 0x112, 0xF012, 0);
            }
        }
        #endregion
    }
}
