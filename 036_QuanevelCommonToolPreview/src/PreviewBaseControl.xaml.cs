/*
 * Shows a preview of one resource inside webGrid, picking a viewer from the play type, the control
 * type and whether a local copy exists. The viewers are a CefGlue browser, a WinForms WebBrowser,
 * an XPS DocumentViewer, a PlayerNew media player and a WPF Image. InitPreviewBaseControl stores
 * the extension, resource id and H5 flag, then either opens a local viewer or calls CanOpen, which
 * may ask the server first. Each successful path ends in PreviewLoadComplete, which clears the
 * busy indicator, shows the grid, enables the full-screen button and runs DoCompleteAction. The
 * full-screen button moves the current content into FullScreenPreviewWindow and resizes it by
 * script on open and close.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.VideoPlayer;
using Quanevel.Common.Tool.WPFInterop;
using Quanevel.Common.Tool.WPFInterop.Interop;
using Quanevel.Common.Utility;
using Logger = Quanevel.Common.Utility.Logger;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using LoadEndEventArgs = Xilium.CefGlue.WPF.LoadEndEventArgs;
using LoadEndEventHandler = Xilium.CefGlue.WPF.LoadEndEventHandler;
using WebBrowser = System.Windows.Forms.WebBrowser;
using WebBrowserDocumentCompletedEventArgs = System.Windows.Forms.WebBrowserDocumentCompletedEventArgs;

namespace Quanevel.Common.Tool.Preview
{
    /// <summary>
    /// Logique d'interaction pour PreviewBaseControl.xaml
    /// </summary>
    public partial class PreviewBaseControl : UserControl, IDisposable
    {
        public PreviewBaseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Browser used for online documents, local text, GIF and SWF. When it is non-null, the
        /// full-screen handlers resize the page through JavaScript.
        /// </summary>
        WpfCefBrowser CefViewer;
        /// <summary>
        /// Stays open while DocViewer shows its fixed document sequence. Dispose closes it.
        /// </summary>
        XpsDocument xpsDoc;
        DocumentViewer DocViewer;
        WebBrowser WebViewer;
        Win32HostRenderer host;
        /// <summary>
        /// Wraps WebViewer so the WinForms browser can sit in the WPF grid. Dispose detaches the
        /// child before disposing the host.
        /// </summary>
        WindowsFormsHost host1;
        Image ImageViewer;
        /// <summary>
        /// Only InitMediaPlayer assigns this. Once it is non-null, PreviewLoadComplete and the
        /// full-screen handlers take their media branches.
        /// </summary>
        public PlayerNew player { get; private set; }
        /// <summary>
        /// Null means the H5 setting is unknown. CanOpen then asks the server, and CanPreview
        /// writes the answer back here through its out parameter.
        /// </summary>
        private bool? isH5PreviewValue;
        private bool isEduCloudResource;
        private bool isOneDirvePreviewValue;
        private string fileExtValue;
        private string resIdValue;
        /// <summary>
        /// Last script run by CefViewer_LoadEnd. It is re-run when full screen closes, which puts
        /// the normal in-grid layout back.
        /// </summary>
        private string JsCode;

        /// <summary>
        /// 是否是本地加载
        /// </summary>
        public bool IsViewLocally { get; private set; }
        /// <summary>
        /// Path or URL that CanOpen hands to the chosen viewer. For online play types, and for
        /// local PDF and Office files without a usable XPS, it holds the online path.
        /// </summary>
        private string filePath;
        /// <summary>
        /// False makes PreviewLoadComplete give the media full-screen button a compact size.
        /// </summary>
        private bool pageValue = true;
        /// <summary>
        /// Cache folder for downloaded images, with each file named by resource id. The trailing
        /// separator is needed because file paths are built by plain string concatenation.
        /// </summary>
        string ImageDir = Path.Combine(Path.GetTempPath(), "previewBig\\");
        bool showFullBtn;
        private PreviewControlType controlTypeValue;
        /// <summary>
        /// Toggled by WebViewer_NewWindow, so each new-window request either enters or leaves full
        /// screen.
        /// </summary>
        private bool isInFullPreivew;

        /// <summary>
        /// Decides whether the resource may be shown, then creates the viewer for controlTypeValue.
        /// Edu-cloud resources, or resources whose H5 flag is unknown, are checked on the server in
        /// the background. Images use CanDownload and every other type uses CanPreview. All other
        /// resources are opened directly.
        /// </summary>
        public void CanOpen()
        {
            this.resourceCannotPreview.Visibility = System.Windows.Visibility.Collapsed;
            this.resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Collapsed;
            string errorMessage = string.Empty;
            // Set before the background check. The failure branches or PreviewLoadComplete clear
            // it.
            tbusy.IsBusy = true;
            if (this.isEduCloudResource || !this.isH5PreviewValue.HasValue)
            {
                // The out argument writes straight into isH5PreviewValue. CefViewer_LoadEnd reads
                // that field later to choose between the H5 layout script and the fixed-size
                // layout script.
                AsyncHelper.DoAsync(() => !PreviewType.CheckControlType(PreviewControlType.Image, fileExtValue)
                    ? PreviewControlResource.CanPreview(resIdValue, out errorMessage, out isH5PreviewValue)
                    : PreviewControlResource.CanDownload(resIdValue, out errorMessage), e =>
                {
                    // An exception from the check (e.Error set) is handled like a false answer and
                    // shows the same notice.
                    if (e.Error == null)
                    {
                        if (!e.Result)
                        {
                            tbusy.IsBusy = false;
                            // The caller sets showDownTip to choose between the notice that offers
                            // a download and the plain notice.
                            if (showDownTip)
                            {
                                resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                resourceCannotPreview.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                        else
                        {
                            // Video goes to the WinForms browser, Image to the Image control, and
                            // the listed document and media types go to the CefGlue browser. Any
                            // other control type creates no viewer here.
                            switch (controlTypeValue)
                            {
                                case PreviewControlType.Word:
                                case PreviewControlType.Ppt:
                                case PreviewControlType.Excel:
                                case PreviewControlType.Pdf:
                                case PreviewControlType.Txt:
                                case PreviewControlType.Gif:
                                case PreviewControlType.Music:
                                case PreviewControlType.Swf: InitCefBroswer(filePath);
                                    break;
                                case PreviewControlType.Image: IntiImageView(filePath);
                                    break;
                                case PreviewControlType.Video: InitWinformWebBroswer(filePath);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        tbusy.IsBusy = false;
                        if (showDownTip)
                        {
                            resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            resourceCannotPreview.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                });
            }
            else
            {
                // Not an edu-cloud resource and the H5 flag is already known, so no server round
                // trip is made.
                switch (controlTypeValue)
                {
                    case PreviewControlType.Word:
                    case PreviewControlType.Ppt:
                    case PreviewControlType.Excel:
                    case PreviewControlType.Pdf:
                    case PreviewControlType.Txt:
                    case PreviewControlType.Gif:
                    case PreviewControlType.Music:
                    case PreviewControlType.Swf: InitCefBroswer(filePath);
                        break;
                    case PreviewControlType.Image: IntiImageView(filePath);
                        break;
                    case PreviewControlType.Video: InitWinformWebBroswer(filePath);
                        break;
                }
            }
        }

        /// <summary>
        /// Puts the control in its failed state: busy off, viewer grid hidden, and only the plain
        /// notice visible. The image download failure path calls it.
        /// </summary>
        public void ShowNoticeTip()
        {
            this.tbusy.IsBusy = false;
            resourceCannotPreview.Visibility = System.Windows.Visibility.Visible;
            resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Collapsed;
            webGrid.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 预览器初始化函数
        /// </summary>
        /// <param name="controlType">控件程序集类型</param>
        /// <param name="playType">预览类型(在线,离线)</param>
        /// <param name="onlinePath">在线路径</param>
        /// <param name="localPath">路径(离线时是路径)</param>
        /// <param name="fileExt">文件后缀名</param>
        /// <param name="resId">文件Id</param>
        /// <param name="isEduCloud">是否是园云资源</param>
        /// <param name="isUseH5">H5预览是否打开1是0否</param>
        /// <param name="isNormalPage">是否是正常的页面分辨率</param>
        public void InitPreviewBaseControl(PreviewControlType controlType, PreviewPlayType playType, string onlinePath, string localPath, string fileExt, string resId, bool isEduCloud, string isUseH5, bool isNormalPage = true)
        {
            // OneDriveOnline skips CanOpen and goes straight to the WinForms browser further down.
            isOneDirvePreviewValue = playType.Equals(PreviewPlayType.OneDriveOnline);
            // The normalised extension is what CanOpen, the LoadEnd handlers and the full-screen
            // scripts compare against.
            fileExtValue = Utils.GetFormatFileType(fileExt);
            resIdValue = resId;
            isEduCloudResource = isEduCloud;
            // Example: "1" gives true, "0" gives false, and null or "" gives null, which makes
            // CanOpen run the server check.
            isH5PreviewValue = string.IsNullOrEmpty(isUseH5) ? null : (bool?)(isUseH5 == "1");
            pageValue = isNormalPage;
            // The full-screen panel stays hidden until a viewer reaches a state where it is made
            // visible.
            this.stkPanelFullScreen.Visibility = System.Windows.Visibility.Collapsed;
            controlTypeValue = controlType;
            // Every online play type uses the online path. Only OneDriveOnline bypasses the
            // preview check.
            switch (playType)
            {
                case PreviewPlayType.Online:
                case PreviewPlayType.H5Online:
                case PreviewPlayType.OneDriveOnline:
                    filePath = onlinePath;
                    if (isOneDirvePreviewValue)
                    {
                        InitOneDriveBroswer(filePath);
                        return;
                    }
                    CanOpen();
                    break;
                case PreviewPlayType.Localline:
                case PreviewPlayType.Offline:
                    // Local play types need the file to exist on disk. Otherwise the control goes
                    // straight to the not-previewable state.
                    if (File.Exists(localPath))
                    {
                        this.filePath = localPath;
                        switch (controlType)
                        {
                            case PreviewControlType.Pdf:
                                // Local PDFs are still previewed from the online path through
                                // CanOpen. The local file is not read.
                                filePath = onlinePath; //本地PDF预览处理
                                CanOpen();
                                break;
                            case PreviewControlType.Excel:
                            case PreviewControlType.Word:
                            case PreviewControlType.Ppt:
                                {
                                    // The XPS copy must sit next to the source with the same base
                                    // name. Example: C:\docs\a.docx gives C:\docs\a.xps. It is
                                    // used only when it exists and OfficeHelper.ExistsRegedits
                                    // accepts the type name ("Word", "Excel" or "Ppt"); otherwise
                                    // the online path is used.
                                    var xpsFilePath = Path.GetDirectoryName(localPath) + "\\" + Path.GetFileNameWithoutExtension(localPath) + ".xps";
                                    if (File.Exists(xpsFilePath) && OfficeHelper.ExistsRegedits(controlType.ToString()))
                                    {
                                        InitDocumentView(xpsFilePath);
                                    }
                                    else
                                    {
                                        filePath = onlinePath;
                                        CanOpen();
                                    }
                                }
                                break;
                            case PreviewControlType.Swf:
                                InitSwfPlayer(localPath);
                                break;
                            case PreviewControlType.Txt:
                                InitTextView(localPath);
                                break;
                            case PreviewControlType.Gif:
                                InitGifCefBroswer(localPath);
                                break;
                            case PreviewControlType.Video:
                            case PreviewControlType.Music:
                                // Forcing pageValue to true keeps the media full-screen button at
                                // its normal size for local playback.
                                pageValue = true;
                                InitMediaPlayer(localPath);
                                break;
                            case PreviewControlType.Image:
                                IntiImageView(localPath);
                                break;
                        }
                    }
                    else
                    {
                        this.tbusy.IsBusy = false;
                        resourceCannotPreview.Visibility = System.Windows.Visibility.Visible;
                        resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Collapsed;
                        webGrid.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
                // Play types not listed here leave the control untouched.
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化旧的图片预览信息
        /// </summary>
        /// <param name="onlinePath"></param>
        /// <param name="resId"></param>
        public void InitOldImageInfo(string onlinePath, string resId)
        {
            // isOldImage=true makes IntiImageView download from onlinePath itself instead of the
            // configured URL. If onlinePath is an existing local file, it is shown directly. The
            // resource id still names the cached file.
            resIdValue = resId;
            IntiImageView(onlinePath, true);
        }

        /// <summary>
        /// 使用winform控件加载需要重定向网页
        /// </summary>
        /// <param name="path"></param>
        private void InitWinformWebBroswer(string path)
        {
            // A new WebBrowser is created on each call. Its context menu, script error dialogs and
            // scroll bars are turned off.
            WebViewer = new WebBrowser();
            WebViewer.IsWebBrowserContextMenuEnabled = false;
            WebViewer.ScriptErrorsSuppressed = true;
            WebViewer.ScrollBarsEnabled = false;
            WebViewer.Name = "wb";
            // The handler is removed before it is added, so it is attached only once to this
            // browser.
            WebViewer.DocumentCompleted -= this.WebViewer_DocumentCompleted;
            WebViewer.DocumentCompleted += this.WebViewer_DocumentCompleted;
            // Clears the previous viewer before the new host takes the grid's content.
            webGrid.Content = null;
            host1 = new WindowsFormsHost();
            WebViewer.Navigate(new Uri(path));
            host1.Child = WebViewer;
            webGrid.Content = host1;
        }

        /// <summary>
        /// Once the page has loaded, the DOM is forced to hide scrolling and take the grid's
        /// current size before the preview is reported complete.
        /// </summary>
        private void WebViewer_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            var win = sender as WebBrowser;
            mshtml.HTMLDocument doc = (mshtml.HTMLDocument)win.Document.DomDocument;
            doc.documentElement.style.overflow = "hidden";
            doc.body.style.setAttribute("scroll", "no", 1);
            doc.body.style.textAlign = "left";
            doc.body.style.width = webGrid.ActualWidth;
            doc.body.style.height = webGrid.ActualHeight;
            PreviewLoadComplete();
        }

        /// <summary>
        /// 加载浏览器控件
        /// </summary>
        private void InitCef()
        {
            // Builds a fresh browser and swaps it into the grid. The grid is set to Hidden so a
            // half-loaded page is not shown; PreviewLoadComplete makes it Visible.
            CefViewer = new WpfCefBrowser();
            CefViewer.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f0"));
            CefViewer.Name = "cefWb";
            CefViewer.MouseLeftButtonDown -= CefViewer_MouseLeftButtonDown;
            CefViewer.MouseLeftButtonDown += CefViewer_MouseLeftButtonDown;
            CefViewer.MouseEnter -= CefViewer_MouseEnter;
            CefViewer.MouseEnter += CefViewer_MouseEnter;
            CefViewer.MouseLeave -= CefViewer_MouseLeave;
            CefViewer.MouseLeave += CefViewer_MouseLeave;
            webGrid.Content = null;
            webGrid.Content = CefViewer;
            webGrid.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 初始化要加载浏览器控件
        /// </summary>
        /// <param name="path"></param>
        private void InitCefBroswer(string path)
        {
            // The path is passed through unchanged. CefViewer_LoadEnd applies the layout script
            // after the page loads.
            InitCef();
            CefViewer.LoadEnd -= CefViewer_LoadEnd;
            CefViewer.LoadEnd += CefViewer_LoadEnd;
            CefViewer.NavigateTo(path);
        }

        private void InitOneDriveBroswer(string path)
        {
            // Example: ".../view.aspx?action=view&x=1" becomes
            // ".../view.aspx?action=embedview&x=1". Paths without "action=view" are kept as they
            // are.
            if (path.Contains("action=view"))
            {
                path = path.Replace("action=view", "action=embedview");
            }
            InitWinformWebBroswer(path);
            // Only this browser path treats new-window requests as full-screen toggles.
            WebViewer.NewWindow -= WebViewer_NewWindow;
            WebViewer.NewWindow += WebViewer_NewWindow;
        }

        /// <summary>
        /// Cancels every new-window request and uses it as a full-screen toggle instead. The first
        /// request moves the grid content into FullScreenPreviewWindow and sizes the WinForms
        /// browser to the play area once that window has loaded. The next request sizes it back to
        /// the grid and closes the window.
        /// </summary>
        private void WebViewer_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            if (!isInFullPreivew)
            {
                isInFullPreivew = true;
                win = new FullScreenPreviewWindow(webGrid.Content, webGrid);
                win.OnFullScreenPreviewLoaded = () =>
                {
                    // The play-area size is turned into an int by formatting it as text and
                    // parsing it back.
                    WebViewer.Width = int.Parse(win.FullScreenPlayAreaWidth.ToString());
                    WebViewer.Height = int.Parse(win.FullScreenPlayAreaHeight.ToString());
                };
                win.Owner = Application.Current.MainWindow;
                // Show is used rather than ShowDialog, so this handler returns and the next
                // request from the page can reach the closing branch.
                win.Show();
            }
            else
            {
                isInFullPreivew = false;
                WebViewer.Width = (int)webGrid.ActualWidth;
                WebViewer.Height = (int)webGrid.ActualHeight;
                WpfApplication.DoEvents();
                win.Close();
            }
        }

        /// <summary>
        /// 加载Gif浏览器控件
        /// </summary>
        /// <param name="path"></param>
        private void InitGifCefBroswer(string path)
        {
            InitCef();
            CefViewer.LoadEnd -= Gif_CefWb_LoadEnd;
            CefViewer.LoadEnd += Gif_CefWb_LoadEnd;
            CefViewer.NavigateTo(new Uri(path).ToString());
        }

        /// <summary>
        /// 打开超链接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Replays the click into the browser host as a left-button release with a click count
            // of 1, at the point relative to the browser.
            var pointToControl = e.GetPosition(CefViewer);
            CefMouseEvent mouseEvent = new CefMouseEvent()
            {
                X = (int)pointToControl.X,
                Y = (int)pointToControl.Y
            };
            CefViewer.Browser.GetHost().SendMouseClickEvent(mouseEvent, CefMouseButtonType.Left, true, 1);
        }
        private bool isMouseInCef;
        private void CefViewer_MouseEnter(object sender, MouseEventArgs e)
        {
            isMouseInCef = true;
        }

        private void CefViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseInCef = false;
            //解决在网页里拖拉再移到外部还受影响，多这一步
            var pointToControl = e.GetPosition(CefViewer);
            CefMouseEvent mouseEvent = new CefMouseEvent()
            {
                X = (int)pointToControl.X,
                Y = (int)pointToControl.Y
            };
            CefViewer.Browser.GetHost().SendMouseClickEvent(mouseEvent, CefMouseButtonType.Left, true, 1);
        }

        /// <summary>
        /// 浏览器加载完成
        /// </summary>
        void CefViewer_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // Example: ".DOCX" becomes "docx". An empty extension gives "", which is passed to the
            // H5 helpers as it is.
            string exetensionsName = string.IsNullOrEmpty(fileExtValue) ? "" : fileExtValue.Trim(new char[] { '.' }).ToLower();

            string jsStr = string.Empty;
            // For video extensions the page's mouse wheel is disabled.
            if (PreviewType.CheckControlType(PreviewControlType.Video, fileExtValue))
            {
                jsStr += "document.onmousewheel=function(){return false;};";
            }
            // Convert.ToBoolean on a null bool? returns false, so an unknown H5 flag takes the
            // fixed-size branch.
            if (Convert.ToBoolean(isH5PreviewValue))
            {
                jsStr += "document.documentElement.style['overflowX']='hidden';" + "document.documentElement.className = '" + Utils.GetH5PreviewClass(exetensionsName) + "';" + Utils.GetScaleCode(exetensionsName);
            }
            else
            {
                // Non-H5 pages get overflow hidden and a body pinned to the grid's pixel size at
                // load time. Full screen clears this, and closing full screen re-runs it through
                // JsCode.
                jsStr += "document.documentElement.style['overflow']='hidden';" + "document.body.style['width']='" + webGrid.ActualWidth + "px';" + "document.body.style['height']='" + webGrid.ActualHeight + "px';" +
                    "document.body.style['padding-bottom']='0px';";
            }
            this.JsCode = jsStr;
            CefViewer.ExecuteJavaScript(jsStr);
            // The UI changes are queued onto the control's dispatcher instead of being made inside
            // the browser callback.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The full-screen button is shown for H5 Office, PDF and text previews, for SWF
                // and GIF, and for music that is not viewed locally. In any other case it stays
                // collapsed.
                if (Convert.ToBoolean(this.isH5PreviewValue) &&
                    (PreviewType.CheckControlType(PreviewControlType.Excel, fileExtValue) ||
                    PreviewType.CheckControlType(PreviewControlType.Word, fileExtValue) ||
                    PreviewType.CheckControlType(PreviewControlType.Ppt, fileExtValue) ||
                    PreviewType.CheckControlType(PreviewControlType.Pdf, fileExtValue) ||
                    PreviewType.CheckControlType(PreviewControlType.Txt, fileExtValue)) &&
                    !PreviewType.CheckControlType(PreviewControlType.Video, fileExtValue))
                {
                    this.stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                }
                else if (PreviewType.CheckControlType(PreviewControlType.Swf, fileExtValue) || PreviewType.CheckControlType(PreviewControlType.Gif, fileExtValue))
                {
                    this.stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                }
                else if (!IsViewLocally && PreviewType.CheckControlType(PreviewControlType.Music, fileExtValue))
                {
                    this.stkPanelFullScreen.Visibility = Visibility.Visible;
                }


                PreviewLoadComplete();
            }));
        }

        private void Gif_CefWb_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // GIFs are centred with scrolling hidden. The full-screen button is always shown for
            // them.
            string jsStr = "document.documentElement.style['overflow']='hidden';" + "document.documentElement.style['text-align']='center';";
            CefViewer.ExecuteJavaScript(jsStr);
            Dispatcher.BeginInvoke(new Action(() =>
             {
                 this.stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                 PreviewLoadComplete();
             }));
        }

        /// <summary>
        /// 加载文档查看器控件
        /// </summary>
        /// <param name="path"></param>
        private void InitDocumentView(string path)
        {
            DocViewer = new DocumentViewer();
            // Opened read-only and kept in a field because the viewer reads pages from it. Dispose
            // closes it.
            xpsDoc = new XpsDocument(path, FileAccess.Read); //在生产环境中，可以通过一组与 Package 类和 PackagePart 类集成的类来使用包下的 XPS 逻辑模型

            // TryFindResource returns null when the style is missing, and the default viewer style
            // is then kept.
            var styleTemp = this.TryFindResource("DocumentViewerStyle_Default");
            if (styleTemp != null)
            {
                DocViewer.Style = styleTemp as Style;
            }
            DocViewer.Document = xpsDoc.GetFixedDocumentSequence();
            DocViewer.FitToWidth();
            webGrid.Content = null;
            webGrid.Content = DocViewer;
            stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
            PreviewLoadComplete();
        }

        /// <summary>
        /// The setter also enables or disables the full-screen button. The shown code sets it only
        /// to true, in PreviewLoadComplete.
        /// </summary>
        public bool IsPreviewContentLoaded
        {
            get
            {
                return isPreviewContentLoaded;
            }
            private set
            {
                isPreviewContentLoaded = value;
                btnFullScreen.IsEnabled = value;
            }
        }

        /// <summary>
        /// 文本加载页面
        /// </summary>
        /// <param name="path"></param>
        private void InitTextView(string path)
        {
            // Local text is shown in the browser. A null result from Utils.GetTextFileEncoding
            // marks a file in neither UTF-8 nor Unicode, per the comment below. Such a file is
            // re-encoded to a UTF-8 temp copy, and completion is reported when that page finishes
            // loading.
            InitCef();
            IsViewLocally = true;
            var ecoding = Utils.GetTextFileEncoding(path);
            string temppath = null;
            if (ecoding == null)
            {
                //非utf-8或unicode
                temppath = Path.Combine(Path.GetTempPath(), "temp-text.txt");
                StreamWriter sw = null;
                StreamReader sr = null;
                try
                {
                    if (File.Exists(temppath))
                    {
                        File.Delete(temppath);
                    }
                    // The UTF-8 writer emits a byte order mark so the browser reads the copy as
                    // UTF-8. The reader decodes with gb18030, but a BOM in the source overrides
                    // that.
                    sw = new StreamWriter(temppath, false, new UTF8Encoding(true));
                    sr = new StreamReader(path, Encoding.GetEncoding("gb18030"), true);
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        sw.WriteLine(line);
                    }
                }
                catch (Exception ex)
                {
                    temppath = "";
                    Logger.Log.Error(ex);
                }
                finally
                {
                    // Each stream is closed in its own try block, so a failure closing the writer
                    // still lets the reader close.
                    if (sw != null)
                    {
                        try
                        {
                            sw.Close();
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error(ex);
                        }
                        finally
                        {
                            sw = null;
                        }
                    }
                    if (sr != null)
                    {
                        try
                        {
                            sr.Close();
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error(ex);
                        }
                        finally
                        {
                            sr = null;
                        }
                    }
                }
                // This handler is added to a browser created by InitCef just above, so it fires
                // for this page only.
                CefViewer.LoadEnd += (s, e1) =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                        PreviewLoadComplete();
                    }));
                };
                // The raw temp path is passed to NavigateTo, whereas the other branch converts to
                // a file URI first.
                CefViewer.NavigateTo(temppath);
            }
            else
            {
                CefViewer.NavigateTo(new Uri(path).ToString());
                stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                // Completion is reported right after navigation starts, without waiting for
                // LoadEnd.
                PreviewLoadComplete(); //文本处理为完整加载时间长 故先这样设置
            }
        }

        /// <summary>
        /// 加载音视频控件
        /// </summary>
        /// <param name="path"></param>
        public PlayerNew InitMediaPlayer(string path, bool canCut = false)
        {
            // A new player is stored in the public property on every call, replacing any earlier
            // one. NaN width and height let it size to the grid.
            player = new PlayerNew();
            player.Margin = new Thickness(0);
            player.Width = Double.NaN;
            player.Height = Double.NaN;
            if (!string.IsNullOrEmpty(path))
            {
                player.InitPlayerNew(path, canCut);
                webGrid.Content = null;
                webGrid.Content = player;
                // With canCut the full-screen button is hidden.
                if (!canCut)
                {
                    stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    stkPanelFullScreen.Visibility = System.Windows.Visibility.Collapsed;
                }
                stkPanelFullScreen.Margin = new Thickness(0, 0, 20, 20);
                PreviewLoadComplete();
            }
            else
            {
                // An empty path shows the notice, yet the uninitialised player is still kept and
                // returned. That means later full-screen and completion logic takes the media
                // branches.
                this.tbusy.IsBusy = false;
                resourceCannotPreview.Visibility = System.Windows.Visibility.Visible;
                resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Collapsed;
                webGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            return player;
        }

        /// <summary>
        /// 加载swf播放器
        /// </summary>
        /// <param name="path"></param>
        private void InitSwfPlayer(string path)
        {
            InitCef();
            IsViewLocally = true;
            // Both temp names are fixed, and the page refers to the SWF by a relative src. The two
            // files therefore have to sit together in the temp folder.
            string newPath = Path.Combine(Path.GetTempPath(), "temp.html");
            string swfPath = Path.Combine(Path.GetTempPath(), "swffile.swf");
            File.Copy(path, swfPath, true);
            // The embed gets the id "swfplayer" and the grid's current size. The full-screen
            // handlers look it up by that id to resize it.
            string swfHtmlStr = "<html><head></head><body style=\"margin:0\"><embed id=\"swfplayer\" src=\"swffile.swf\" width=\""
                + webGrid.ActualWidth + "\" height=\"" + webGrid.ActualHeight + "\"></embed></body></html>";

            if (File.Exists(newPath))
            {
                File.Delete(newPath);
            }

            File.WriteAllText(newPath, swfHtmlStr, Encoding.UTF8);
            CefViewer.LoadEnd -= CefViewer_LoadEnd;
            CefViewer.LoadEnd += CefViewer_LoadEnd;
            // The scheme is prefixed directly to the Windows path rather than built with Uri.
            CefViewer.NavigateTo("file:///" + newPath);
        }

        /// <summary>
        /// 初始化图片预览控件
        /// </summary>
        /// <param name="path"></param>
        private void IntiImageView(string path = "", bool isOldImage = false)
        {
            // Shows a local file directly when it exists. Otherwise it uses the cached copy named
            // by resource id, or downloads to a .tmp file that FillImage then moves into the
            // cache.
            ImageViewer = new Image();
            ImageViewer.VerticalAlignment = VerticalAlignment.Stretch;
            ImageViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
            webGrid.Content = null;
            webGrid.Content = ImageViewer;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                ImageViewer.Source = Utils.PathToBitmapImage(path);
                FileImageMode();
                stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                PreviewLoadComplete();
            }
            else
            {
                // The CMSDomain setting is concatenated with the ResourceDownUrlFormat setting,
                // and {0} in the result is replaced by the resource id. For old images this URL is
                // replaced by the given path.
                string url = String.Format(ConfigurationManager.AppSettings["CMSDomain"] + ConfigurationManager.AppSettings["ResourceDownUrlFormat"], resIdValue);
                if (isOldImage)
                {
                    url = path;
                }
                var dir = ImageDir;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // The cache key is the resource id alone, so a second preview of the same id skips
                // the download.
                var file = dir + resIdValue;
                if (File.Exists(file))
                {
                    FillImage(file);
                    return;
                }
                tbusy.IsBusy = true;
                // A leftover partial download is removed before a new one starts.
                if (File.Exists(file + ".tmp"))
                {
                    File.Delete(file + ".tmp");
                }
                var c = new WebClient();
                c.DownloadFileAsync(new Uri(url), file + ".tmp");
                c.DownloadFileCompleted += c_DownloadFileCompleted;
            }
        }
        /// <summary>
        /// On success the .tmp file is handed to FillImage, which moves it to the cached name. On
        /// failure the notice is shown, the error logged and the partial .tmp file removed.
        /// </summary>
        private void c_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    tbusy.IsBusy = false;
                    FillImage(ImageDir + resIdValue + ".tmp");
                }
                else
                {
                    ShowNoticeTip();
                    Logger.Log.Error("预览图片失败", e.Error);
                    if (File.Exists(ImageDir + resIdValue + ".tmp"))
                    {
                        File.Delete(ImageDir + resIdValue + ".tmp");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("预览图片失败", ex);
            }
        }

        /// <summary>
        /// 图片填满控件
        /// </summary>
        /// <param name="file"></param>
        private void FillImage(string file)
        {
            try
            {
                // A ".tmp" file is moved to the name without its last four characters. Example:
                // ...\previewBig\42.tmp becomes ...\previewBig\42, which is the cache name
                // IntiImageView checks.
                string ex = Path.GetExtension(file);
                if (ex != null && ex.ToLower() == ".tmp")
                {
                    var dist = file.Substring(0, file.Length - 4);
                    File.Copy(file, dist);
                    File.Delete(file);
                    ImageViewer.Source = Utils.PathToBitmapImage(dist);
                }
                else
                {
                    ImageViewer.Source = Utils.PathToBitmapImage(file);
                }
                FileImageMode();
                stkPanelFullScreen.Visibility = System.Windows.Visibility.Visible;
                PreviewLoadComplete();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("预览图片失败", ex);
            }
        }

        /// <summary>
        /// 图片控件显示模式
        /// </summary>
        private void FileImageMode()
        {
            // Images larger than the grid in either dimension are scaled down uniformly; smaller
            // ones keep their natural size. Example: 1920x1080 in an 800x600 grid gives Uniform,
            // and 400x300 gives None.
            if (ImageViewer.Source.Width > webGrid.ActualWidth || ImageViewer.Source.Height > webGrid.ActualHeight)
            {
                ImageViewer.Stretch = Stretch.Uniform;
            }
            else
            {
                ImageViewer.Stretch = Stretch.None;
            }
        }

        private void ShowTipControl(PreviewPlayType playType)
        {
            if (playType.Equals(PreviewPlayType.Offline) || playType.Equals(PreviewPlayType.Localline))
            {
            }
        }

        /// <summary>
        /// Used only by the WebViewer_NewWindow toggle. The full-screen button handler keeps its
        /// own local variable of the same name.
        /// </summary>
        private FullScreenPreviewWindow win;  //全屏控件
        /// <summary>
        /// Chosen by the caller. True makes the failure paths in CanOpen show the notice that
        /// offers a download.
        /// </summary>
        public bool showDownTip = false;

        /// <summary>
        /// 点击全屏按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FullScreenTButton_Click(object sender, RoutedEventArgs e)
        {
            // The media player is detached from webGrid first, because a WPF element can have only
            // one parent before FullScreenPreviewWindow takes it. Other content is passed along as
            // it is.
            FullScreenPreviewWindow win = null;
            if (player != null)
            {
                player.reload = false;
                webGrid.Content = null;
                win = new FullScreenPreviewWindow(player, webGrid);
            }
            else
            {
                win = new FullScreenPreviewWindow(webGrid.Content, webGrid);
            }
            //正在加载的全部界面展现之后修改浏览器界面的宽高
            win.OnFullScreenPreviewLoaded = () =>
            {
                if (CefViewer != null)  //浏览器预览修改为全屏
                {
                    string changeWebSize = string.Empty;
                    // H5 pages get the scale script, SWF gets its embed resized to the play area,
                    // and other pages have the fixed body size from CefViewer_LoadEnd cleared so
                    // they can fill the window.
                    if (Convert.ToBoolean(this.isH5PreviewValue))
                    {
                        changeWebSize = Utils.GetScaleCode(fileExtValue);
                    }
                    else if (fileExtValue.ToLower().Equals("swf"))
                    {
                        if (IsViewLocally)
                        {
                            // Local SWF uses the "swfplayer" id written by InitSwfPlayer. Online
                            // SWF pages are addressed through their first embed element.
                            changeWebSize = "document.getElementById('swfplayer').width='" + win.FullScreenPlayAreaWidth + "';" +
                                        "document.getElementById('swfplayer').height='" + win.FullScreenPlayAreaHeight + "';";
                        }
                        else
                        {
                            changeWebSize = "document.getElementsByTagName('embed')[0].width='" + win.FullScreenPlayAreaWidth + "';" +
                            "document.getElementsByTagName('embed')[0].height='" + win.FullScreenPlayAreaHeight + "';";
                        }
                    }
                    else
                    {
                        changeWebSize = "document.body.style['width']='';" + "document.body.style['height']=''";
                    }
                    if (!string.IsNullOrEmpty(changeWebSize))
                    {
                        CefViewer.ExecuteJavaScript(changeWebSize);
                    }
                }
                if (player != null)  //音视频预览修改为全屏
                {
                    player.RefreashPlayerInfo();
                }
                else if (ImageViewer != null)  //图片预览修改为全屏
                {
                    ImageViewer.Stretch = Stretch.Uniform;
                }
            };

            //全屏界面关闭修改界面的宽高
            win.OnFullScreenPreviewClosed = () =>
            {
                if (CefViewer != null)
                {
                    // SWF embeds are set back to the grid's size. Other pages re-run the stored
                    // layout script, unless none was stored.
                    if (fileExtValue.ToLower().Equals("swf"))
                    {
                        string swfSize = "document.getElementById('swfplayer').width='" + webGrid.ActualWidth + "';" +
                        "document.getElementById('swfplayer').height='" + webGrid.ActualHeight + "';";
                        if (!IsViewLocally)
                        {
                            swfSize = "document.getElementsByTagName('embed')[0].width='" + webGrid.ActualWidth + "';" +
                                   "document.getElementsByTagName('embed')[0].height='" + webGrid.ActualHeight + "';";
                        }
                        CefViewer.ExecuteJavaScript(swfSize);
                    }
                    else if (!string.IsNullOrEmpty(JsCode))
                    {
                        CefViewer.ExecuteJavaScript(JsCode);
                    }
                }
                if (player != null)
                {
                    player.RefreashPlayerInfo();
                }
                else if (ImageViewer != null)
                {
                    // The same rule as FileImageMode: scale down only when the image exceeds the
                    // grid.
                    if (ImageViewer.Source.Width > webGrid.ActualWidth || ImageViewer.Source.Height > webGrid.ActualHeight)
                    {
                        ImageViewer.Stretch = Stretch.Uniform;
                    }
                    else
                    {
                        ImageViewer.Stretch = Stretch.None;
                    }
                }
            };
            win.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the full-screen window closes.
            win.ShowDialog();
        }

        /// <summary>
        /// 加载预览文件完成
        /// </summary>
        private bool isPreviewContentLoaded;

        /// <summary>
        /// 加载完成后需要执行的操作
        /// </summary>
        public Action DoCompleteAction { get; set; }

        /// <summary>
        /// 注销控件
        /// </summary>
        public void Dispose()
        {
            // Releases whichever viewers were created. CefViewer, WebViewer and player remain
            // referenced afterwards.
            if (CefViewer != null)
            {
                CefViewer.Dispose();
            }
            if (xpsDoc != null)
            {
                xpsDoc.Close();
                xpsDoc = null;
            }
            DocViewer = null;
            // Only the player's inner sPlayer is stopped and disposed. The player itself stays in
            // the property.
            if (player != null && player.sPlayer != null)
            {
                player.sPlayer.Stop();
                player.sPlayer.Dispose();
            }
            if (WebViewer != null)
            {
                WebViewer.Visible = false;
                WebViewer.DocumentCompleted -= WebViewer_DocumentCompleted;
                WebViewer.Dispose();
            }
            if (host != null)
            {
                // host is released here but no shown code assigns it, so this runs only if it was
                // set elsewhere.
                host.ContentControl = null;
                host.Dispose();
            }

            if (host1 != null)
            {
                host1.Child = null;
                host1.Dispose();
            }
            // The grid is cleared last, after every viewer it may hold has been released.
            webGrid.Content = null;
        }

        /// <summary>
        /// 视频/音频 pagevalue为False时点资源发送待办
        /// </summary>
        private void PreviewLoadComplete()
        {
            // Common end of each successful load. A media preview with pageValue false gets a
            // compact 45x32 full-screen button; any other preview gets the FullScreenStyle_1
            // style, and FindResource throws if that key is missing.
            if (player != null)
            {
                if (!pageValue)
                {
                    btnFullScreen.Width = 45;
                    btnFullScreen.Height = 32;
                    btnFullScreen.Padding = new Thickness(0, 3, 0, 3);
                }
            }
            else
            {
                btnFullScreen.Style = this.FindResource("FullScreenStyle_1") as Style;
            }
            // Setting this also enables the full-screen button.
            IsPreviewContentLoaded = true;
            //加载成功正常操作
            if (DoCompleteAction != null)
            {
                // Runs before the busy indicator is cleared and the grid is shown.
                DoCompleteAction();
            }
            tbusy.IsBusy = false;
            this.resourceCannotPreview.Visibility = System.Windows.Visibility.Collapsed;
            this.resourceCannotPreviewAndDown.Visibility = System.Windows.Visibility.Collapsed;
            webGrid.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 电子教材隐藏全屏按钮
        /// </summary>
        public void CloseFullBtn()
        {
            // Only hides the button panel. A load that finishes later can make it visible again,
            // because several viewer paths set it to Visible on completion.
            this.stkPanelFullScreen.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
