/*
 * Shows a placeholder on a designer canvas while a network resource downloads into the local
 * resource folder, then swaps in the real file control. FileExt must be set before uri, and
 * NetworkFileName and FileSize before the setter's queued work runs. That work derives a unique
 * local file name, queues the download in the shared DownloadManager and starts a one-second
 * timer. Each tick shows progress or an error on the dispatcher; at 100% it builds the final
 * control through FileControlFactory, places it in the parent DesignerItem and sizes the item by
 * type. A static list per Courseware lets ClearResourceDownload stop unfinished downloads, while
 * connectivity changes, ReleaseObject and LoadResource pause or resume them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl;
using TeacherAssistant.CoursewareEditor.PageManager;
using Quanevel.Common.NetTaskCore;
using System.IO;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Drawing;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using System.Configuration;
using Quanevel.Common.Network;
using System.Threading;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// Interaction logic for NetworkTempCtrl.xaml
    /// </summary>
    ///还原页面保存下载资源
    public partial class NetworkTempCtrl : UserControl, IElementControl, IDeleteRelease, ILoadControl, IParentControl
    {
        /// <summary>
        /// Backs FileName; the NetworkFileName setter writes into it, so the shown name follows the
        /// network file name.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", typeof(string), typeof(NetworkTempCtrl), new PropertyMetadata(""));

        /// <summary>
        /// Registered under the name FileIcon; GetFileIcon sets it to an icon pack path each time
        /// ext is read.
        /// </summary>
        public static readonly DependencyProperty FileIocnProperty =
            DependencyProperty.Register("FileIcon", typeof(string), typeof(NetworkTempCtrl), new PropertyMetadata(""));

        /// <summary>
        /// Controls grouped by the Courseware they were created for, so ClearResourceDownload can
        /// stop every unfinished download of one courseware. The constructor adds instances and
        /// only ClearResourceDownload removes them; access locks the dictionary itself, except the
        /// key check in ClearResourceDownload.
        /// </summary>
        private static Dictionary<Courseware, List<NetworkTempCtrl>> ResourceDownloadList = new Dictionary<Courseware, List<NetworkTempCtrl>>();

        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public string FileIcon
        {
            get { return (string)GetValue(FileIocnProperty); }
            set { SetValue(FileIocnProperty, value); }
        }

        /// <summary>
        /// Created by the uri setter with a one-second period and TimerEventHander as callback;
        /// null until then, which the reconnect, release and load paths check.
        /// </summary>
        private MediaDownloadTimer _timer;

        private DownloadManager _downloadManager = DownloadManager.Instance;

        private Courseware Course;

        private object app = System.Windows.Application.Current;

        /// <summary>
        /// 用户登录信息
        /// </summary>
        private UserInfo user
        {
            get;
            set;
        }

        /// <summary>
        /// Null until the queued work in the uri setter has added the download.
        /// </summary>
        public Downloader DownLoader
        {
            get
            {
                return downloader;
            }
        }
        /// <summary>
        /// 是否下载完成
        /// </summary>
        public bool IsDownloadDone = false;

        /// <summary>
        /// 下载完成前发生
        /// </summary>
        public event EventHandler<EventArgs> DownLoadEnded;

        /// <summary>
        /// 下载失败发生
        /// </summary>
        public event EventHandler<EventArgs> DownloadingError;

        /// <summary>
        /// 下载中发生（单位为一秒执行一次）
        /// </summary>
        public event EventHandler<EventArgs> DownloadResume;
        /// <summary>
        /// 1、全部 2、资源 3、图片
        /// </summary>
        public int sourceType
        {
            set;
            get;
        }
        /// <summary>
        /// The courseware is both this control's dictionary key and the source of the current page
        /// canvas used to name the finished item. Registration takes the dictionary lock because
        /// ClearResourceDownload empties it from a worker thread.
        /// </summary>
        public NetworkTempCtrl(Courseware course,int sourceType = 0,UserInfo user=null)
        {
            this.user = user;
            this.sourceType = sourceType;
            
            this.Course = course;
            InitializeComponent();
            IsDownloadDone = false;
            lock (ResourceDownloadList)
            {
                if (!ResourceDownloadList.Keys.Contains(course))
                {
                    ResourceDownloadList.Add(course, new List<NetworkTempCtrl>());
                }
                ResourceDownloadList[course].Add(this);
            }
            // Subscribes to a static event, so the publisher keeps a reference to this control.
            IsNetWorking.NetConectChanged += new Action<bool, string>(IsNetWorking_NetConectChanged);
        }
        #region 检测网络
        /// <summary>
        /// Only a reconnect is handled; a disconnect does nothing here. On reconnect, the download
        /// resumes only if the parent item is still a child of the canvas, and is paused otherwise.
        /// Nothing is done before the download is set up by the uri setter or after it has
        /// finished.
        /// </summary>
        private void IsNetWorking_NetConectChanged(bool connet, string msg)
        {
            if (connet && !IsDownloadDone && _timer != null && downloader != null)
            {
                if (ParentDesignerItem != null && ParentDesignerItem is DesignerItem
                    && ParentDesignerCanvas != null && ParentDesignerCanvas is DesignerCanvas)
                {
                    // Compares by Equals against the canvas's direct DesignerItem children; an
                    // empty result means the item is no longer on the canvas.
                    var canvasItems = (ParentDesignerCanvas as DesignerCanvas).Children.OfType<DesignerItem>().Where(it => it.Equals(ParentDesignerItem as DesignerItem));
                    if (canvasItems.Count() != 0)
                    {
                        _timer.Start();
                        downloader.Start();
                    }
                    else
                    {
                        _timer.Stop();
                        downloader.Pause();
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Passed unchanged to DownloadManager.Add in the uri setter.
        /// </summary>
        private string usercount = "";
        /// <summary>
        /// 下载计时器事件
        /// </summary>
        private void TimerEventHander(object sender, EventArgs e)
        {
            // Runs the tick body through BeginInvoke on this control's dispatcher, so progress,
            // text and the parent item can be changed whatever thread the timer fires on.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                // Checked before the downloader state, so while offline every tick shows the
                // network-down text and raises DownloadingError again; the timer keeps running, so
                // the display recovers on the first tick after reconnecting.
                if (!IsNetWorking.IsConectNet)
                {

                    progress.Visibility = Visibility.Collapsed;
                    tbkDownloadState.Visibility = Visibility.Visible;
                    tbkDownloadState.Text = "网络中断";
                    if (DownloadingError != null)
                    {
                        DownloadingError(this, e);
                    }
                    return;
                }

                if (downloader == null) { return; }
                // A downloader in Error state is reported the same way with server-error text;
                // both paths return before progress is touched.
                if (downloader.State == DownloaderState.Error)
                {
                    progress.Visibility = Visibility.Collapsed;
                    tbkDownloadState.Visibility = Visibility.Visible;
                    tbkDownloadState.Text = "服务器异常";
                    if (DownloadingError != null)
                    {
                        DownloadingError(this, e);
                    }
                    return;
                }

                tbkDownloadState.Visibility = Visibility.Collapsed;
                progress.Visibility = Visibility.Visible;

                if (DownloadResume != null)
                {
                    DownloadResume(this, e);
                }
                // Progress is read as a percentage and scaled to 0..1 for the bar, so 37.5 becomes
                // 0.375.
                progress.Value = downloader.Progress / 100.0;

                #region 下载进度到100%
                // Completion means Progress of 100 or more. IsDownloadDone is set, the download
                // leaves the manager and the timer stops before the replacement is built, so
                // reconnects and ClearResourceDownload skip this control afterwards.
                if (downloader.Progress / 100.0 >= 1)
                {
                    // Any nonzero sourceType reports the download to the platform reference count
                    // using Fid; the call runs synchronously on the dispatcher thread and its
                    // result is ignored.
                    if (sourceType != 0)
                    {
                        AddResourceReferenceCount(this.Fid);
                    }

                    IsDownloadDone = true;
                    _downloadManager.RemoveDownload(downloader);
                    DesignerItemType type = DesignerItemType.File;
                    _timer.Stop();
                    var item = ParentDesignerItem as DesignerItem;
                    if (item != null)
                    {
                        var model = this.DataContext;
                        // Reading ext also refreshes FileIcon. A .ppt or .pptx file is requested
                        // as PPTPicture, and sourceType 3 overrides that with Picture.
                        bool isPPT = ext.Equals("ppt", StringComparison.OrdinalIgnoreCase) || ext.Equals("pptx", StringComparison.OrdinalIgnoreCase);
                        if (isPPT)
                        {
                            type = DesignerItemType.PPTPicture;
                        }
                        if (this.sourceType == 3)
                        {
                            type = DesignerItemType.Picture;
                        }
                        string filename = this.downloader.LocalFile;
                        // type is passed by ref, so the factory may return a different type, and
                        // all naming and sizing below use the returned one.
                        UIElement control = FileControlFactory.GetNetworkFileControl(this.Course, filename, filename, ref type, NetworkFileName);
                        item.Content = control;

                        // Controls that need their host receive the same item and the canvas the
                        // item sits in, read from the visual tree.
                        if (control is TeacherAssistant.CoursewareEditor.Interface.IParentControl)
                        {
                            (control as TeacherAssistant.CoursewareEditor.Interface.IParentControl).ParentDesignerItem = item;
                            (control as TeacherAssistant.CoursewareEditor.Interface.IParentControl).ParentDesignerCanvas = System.Windows.Media.VisualTreeHelper.GetParent(item) as DesignerCanvas;
                        }
                      
                        // The name comes from the canvas of the courseware's current page, not
                        // from ParentDesignerCanvas.
                        item.ItemName = Course.CurrentPage.DesingerCanvas.GetAnimationName(type);
                        item.ChildTypeExtend = type;
                        (model as FileModel).SourcePath = filename;
                        (model as FileModel).SourceName = this.realname;
                        // Requires the DataContext to be a FileModel, which receives the local
                        // path and de-duplicated name. A FlashDisplayer gets the model through its
                        // view model, a PPTPicture control keeps its own DataContext, and any
                        // other control must be a UserControl to receive it.
                        if (control is FlashDisplayer)
                        {
                            (control as FlashDisplayer).VM.FileModel = model as FileModel;
                        }
                        else if (type != DesignerItemType.PPTPicture)
                        {
                            (control as System.Windows.Controls.UserControl).DataContext = model;
                        }
                        item.CanResizeHeight = true;
                        item.CanResizeWidth = true;
                        item.AllowedRotate = true;
                        item.CanCopy = true;
                        System.Drawing.Size size;
                        // Types other than MediaPlayer, PPT, Image and EduAppControl start as a
                        // 125 by 115 icon box; Picture and PPTPicture are resized again below.
                        if (type != DesignerItemType.MediaPlayer && type != DesignerItemType.PPT && type != DesignerItemType.Image && type != DesignerItemType.EduAppControl)
                        {
                            item.Height = 115;
                            item.Width = 125;
                        }
                        else if (type == DesignerItemType.Image)
                        {
                            // Images within 720 by 540 keep their pixel size; larger ones are
                            // fitted into that box keeping their aspect ratio. For 1440 by 720 the
                            // ratio 2 exceeds 4/3, giving 720 by 360; for 600 by 1080 the ratio is
                            // about 0.556, giving 300 by 540.
                            size = FileControlFactory.GetImageSize(downloader.LocalFile);
                            if (size.Width <= 720 && size.Height <= 540)
                            {
                                item.Height = size.Height;
                                item.Width = size.Width;
                            }
                            else
                            {
                                // Dividing by 1.0 makes the division floating-point, since Size
                                // holds integers.
                                var ratio = (size.Width / 1.0) / size.Height;
                                if (ratio > (720 / 540.0))
                                {
                                    item.Height = 720 / ratio;
                                    item.Width = 720;
                                }
                                else
                                {
                                    item.Height = 540;
                                    item.Width = Width = 540 * ratio;
                                }
                            }
                        }
                        else
                        {
                            // MediaPlayer, PPT and EduAppControl start at 720 by 540; MediaPlayer
                            // is shrunk below.
                            item.Height = 540;
                            item.Width = 720;
                        }
                        // MediaPlayer items become a fixed 228 by 120 strip that cannot be resized
                        // or rotated, and a VideoDisplayer shows its tool grid.
                        if (type == DesignerItemType.MediaPlayer)
                        {
                            item.CanResizeHeight = false;
                            item.CanResizeWidth = false;
                            item.AllowedRotate = false;
                            item.Height = 120;
                            item.Width = 228;
                            var sou = control as VideoDisplayer;
                            if (sou != null)
                            {
                                sou.ToolGrid.Visibility = Visibility.Visible;
                            }
                        }
                        else if (type == DesignerItemType.EduAppControl)
                        {
                            item.CanCopy = true;
                            item.AllowedRotate = false;
                        }
                        else if (type == DesignerItemType.PPT)
                        {
                            item.AllowedRotate = false;
                        }
                        else if (type == DesignerItemType.PPTPicture)
                        {
                            // A PPTPicture covers the canvas from the origin at width 1024 and the
                            // configured canvas height.
                            item.ItemArrangementModel.LocationX = 0;
                            item.ItemArrangementModel.LocationY = 0;
                            item.Width = 1024;
                            item.Height = GlobalConfig.DESIGNERCANVASHEIGHT;
                            item.AllowedRotate = false;
                        }
                        else if (type == DesignerItemType.Picture)
                        {
                            item.AllowedRotate = false;
                            item.CanCopy = true;
                            // Picture items are fixed at 100 by 100 and cannot be resized.
                            item.Height = 100;
                            item.Width = 100;
                            item.CanResizeHeight = false;
                            item.CanResizeWidth = false;
                        }
                    }
                    // Raised after the item content has been replaced and sized.
                    if (DownLoadEnded != null)
                    {
                        DownLoadEnded(this, e);
                    }
                    // Only when the canvas has more than one item selected is the parent item
                    // removed from the selection and added back.
                    if (ParentDesignerCanvas != null
                      && ParentDesignerCanvas is DesignerCanvas
                      && ParentDesignerItem != null
                      && ParentDesignerItem is DesignerItem
                      && (ParentDesignerCanvas as DesignerCanvas).SelectionService.CurrentSelection != null &&
                      (ParentDesignerCanvas as DesignerCanvas).SelectionService.CurrentSelection.Count > 1
                      && (ParentDesignerCanvas as DesignerCanvas).SelectionService != null)
                    {
                        (ParentDesignerCanvas as DesignerCanvas).SelectionService.RemoveFromSelection(ParentDesignerItem as DesignerItem);
                        (ParentDesignerCanvas as DesignerCanvas).SelectionService.AddToSelection(ParentDesignerItem as DesignerItem, true);
                    }

                }
                #endregion

            }));
        }
        /// <summary>
        /// 统计学科云平台资源下载
        /// </summary>
        /// <param name="fId"></param>
        /// <returns></returns>
        public bool AddResourceReferenceCount(string fId)
        {
            // Without a logged-in user nothing is sent and false is returned.
            if (user == null) { return false; }

            // Request body carries the session id, both platform codes and the file id.
            JObject jo = new JObject
            {
                new JProperty("userSessionId", user.UserSessionId),
                new JProperty("loginPlatformCode", user.Platform.LoginPlatformID),
                new JProperty("platformCode", user.Platform.PlatformID),
                new JProperty("fid",fId)
            };

            // The endpoint is the WebAPIDomain app setting followed by
            // AddResourceReferenceCountUrl; 10000 is the timeout handed to HttpHelperEx.
            var json = HttpHelperEx.HttpPost(ConfigurationManager.AppSettings["WebAPIDomain"] + ConfigurationManager.AppSettings["AddResourceReferenceCountUrl"], jo.ToString(), 10000, "application/json;charset=utf-8");
            return json.CheckIsSucceed;
        }

        /// <summary>
        /// Rounds to two decimals and appends a percent sign, so 33.3333 gives 33.33%; the decimal
        /// separator follows the current culture.
        /// </summary>
        private string MathPercent(double percent)
        {
            return Math.Round(percent, 2).ToString() + "%";
        }

        /// <summary>
        ///1 fileType:视频
        ///2 fileType:音乐
        ///3 fileType:图片
        ///4 fileType:flash
        ///5 fileType:动画
        ///6 fileType:ppt
        ///7 fileType:unknow
        ///8 fileType:文档
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private int GetSourceType(string url)
        {
            // Returns the url's last character as a digit when the text after the last dot is at
            // most 10 characters long, else 0. For item.res3 the tail res3 has four characters and
            // 3 is returned; for photo.jpg the last character g is no digit, so 0. With no dot,
            // loc is -1 and the whole url length is compared.
            int type = 0;
            int typeLength = 10;
            if (url != null && url.Length > 0)
            {
                int loc = url.LastIndexOf('.');
                int rLength = url.Length - loc - 1;
                if (rLength <= typeLength)
                {
                    string rString = url.Substring(url.Length - 1, 1);

                    if (int.TryParse(rString, out type))
                    {
                        return type;
                    }
                }
            }
            return type;
        }

        private string _FileExt = "";
        /// <summary>
        /// Must be set before uri, because the uri setter reads it at once to choose the progress
        /// display.
        /// </summary>
        public string FileExt { get { return _FileExt; } set { _FileExt = value; } }

        private Int64 _FileSize = 0;
        /// <summary>
        /// Handed to DownloadManager.Add when the download is created.
        /// </summary>
        public Int64 FileSize { get { return _FileSize; } set { _FileSize = value; } }
        private Uri _uri;
        public Uri uri
        {
            get
            {
                return _uri;
            }
            set
            {
                // The incoming Uri is rebuilt from its string form before being stored.
                string old = value.ToString();
                int type = GetSourceType(old);
                value = new Uri(old);
                _uri = value;
                // No file name, download or timer is created unless the uri's text contains a dot.
                if (value.ToString().IndexOf('.') > -1)
                {
                    // Listed media types show the ratio control; any other type shows the busy
                    // indicator instead.
                    var fileType = FileControlFactory.FileHelper(_FileExt);
                    if (fileType == DesignerItemType.Swf
                        || fileType == DesignerItemType.PPT
                        || fileType == DesignerItemType.Image
                        || fileType == DesignerItemType.EduAppControl
                        || fileType == DesignerItemType.MediaPlayer
                        || fileType == DesignerItemType.Gif
                        || fileType == DesignerItemType.Video)
                    {
                        DownloadRatioCtrl.Visibility = Visibility.Visible;
                        this.BusyCtrl.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        DownloadRatioCtrl.Visibility = Visibility.Collapsed;
                        this.BusyCtrl.Visibility = Visibility.Visible;
                    }
                    // Naming and download start are queued on the dispatcher, so the setter
                    // returns before the download exists and values set just after uri are still
                    // seen.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            #region 下载文件
                            //添加到本地
                            if (NetworkFileName != null && NetworkFileName != string.Empty)
                            {
                                // For a name whose last dot follows its first character, the text
                                // up to and including the last dot is joined to the last
                                // dot-separated part, so lesson.v2.mp4 stays lesson.v2.mp4.
                                // Without a network name, the uri's last path segment is used.
                                int loc = NetworkFileName.LastIndexOf('.');
                                if (loc > 0)
                                {
                                    string name_start = NetworkFileName.Substring(0, loc + 1);
                                    string name_end = NetworkFileName.Split('.').Last();
                                    name = name_start + name_end;
                                }
                                else
                                {
                                    name = NetworkFileName;
                                }
                            }
                            else
                            {
                                name = uri.ToString().Split('/').Last();
                            }
                            // Invalid file-name characters become underscores; the base name is
                            // then cut to 30 characters.
                            name = ToLocalFileName(name);
                            var fileName = namewithoutext;
                            if (fileName.Length > 30)
                                fileName = fileName.Remove(30);
                            // Appends the first free counter from 1 when the name is taken: if
                            // notes.pdf and notes1.pdf exist, the file becomes notes2.pdf.
                            if (File.Exists(resourcelocation + fileName + "." + ext))
                            {
                                int c = 1;
                                while (File.Exists(resourcelocation + fileName + c + "." + ext))
                                {
                                    c++;
                                }
                                fileName += c;
                            }
                            realname = (fileName + "." + ext);
                            try
                            {
                                string url = value.ToString();
                                // Queues the download to resourcelocation plus realname with a new
                                // Guid string as id. An exception here is only logged; if it
                                // occurs before _timer.Start, no tick runs and the placeholder
                                // never completes.
                                downloader = _downloadManager.Add(Quanevel.Common.NetTaskCore.ResourceLocation.FromURL(url), null, resourcelocation + realname, 1, true, usercount, Guid.NewGuid().ToString(), this.FileSize);

                                _timer = new MediaDownloadTimer(TimeSpan.FromMilliseconds(1000), TimerEventHander);

                                progress.Value = downloader.Progress / 100.0;
                                _timer.Start();
                            }
                            catch (Exception ex)
                            {
                                Logger.Log.Error("Uri Error:" + ex);
                            }
                            #endregion
                        }));
                }
            }
        }
        /// <summary>
        /// File id sent with the reference count when sourceType is nonzero.
        /// </summary>
        public string Fid { get; set; }
        /// <summary>
        /// Set by the queued work in the uri setter; ext and namewithoutext derive from it.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Replaces each character in Path.GetInvalidFileNameChars with an underscore, so a:b?.mp4
        /// becomes a_b_.mp4 on Windows; null and empty pass through unchanged.
        /// </summary>
        private static string ToLocalFileName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string(value.Select(c => Array.IndexOf(invalid, c) >= 0 ? '_' : c).ToArray());
        }

        private string networkfilename = "";
        /// <summary>
        /// 网络资源的告警文件名
        /// </summary>
        public string NetworkFileName
        {
            get
            {
                return networkfilename;
            }
            set
            {
                networkfilename = value;
                FileName = value;
            }
        }

        public object ResourceInfoOBJ { get; set; }//资源信息OBJ

        /// <summary>
        /// Text after the last dot of name, or the whole name when it has no dot; reading it also
        /// updates FileIcon. If name is null the exception is caught and an empty string is
        /// returned.
        /// </summary>
        private string ext
        {
            get
            {
                try
                {
                    string back = name.Split('.').Last();
                    GetFileIcon(back);
                    return back;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 获取文件图标
        /// </summary>
        /// <param name="extname"></param>
        private void GetFileIcon(string extname)
        {
            try
            {
                // Maps the extension case-insensitively to an icon in this assembly's FileType
                // images, with file.png for anything unlisted; any exception leaves FileIcon
                // unchanged.
                string iconurl = "/TeacherAssistant.CoursewareEditor.BasicElements;component/Images/FileType/";
                switch (extname.ToLower())
                {
                    case "xls":
                    case "xlsx":
                        iconurl += "excel.png";
                        break;
                    case "doc":
                    case "docx":
                        iconurl += "word.png"; break;
                    case "ppt":
                    case "pptx":
                        iconurl += "ppt.png"; break;
                    case "flv":
                    case "wmv":
                    case "avi":
                    case "mp4":
                    case "rmvb":
                    case "3gp":
                    case "mov":
                    case "mpg":
                    case "asf":
                    case "mkv":
                        iconurl += "movie.png"; break;
                    case "mp3":
                    case "wma":
                    case "wav":
                    case "m4a":
                        iconurl += "music.png"; break;
                    case "jpg":
                    case "jpeg":
                    case "png":
                    case "bmp":
                    case "gif":
                        iconurl += "image.png"; break;
                    case "edu":
                        iconurl += "edu.png"; break;
                    case "swf":
                    case "flash":
                        iconurl += "flash.png"; break;
                    case "html":
                        iconurl += "html.png"; break;
                    case "txt":
                        iconurl += "txt.png"; break;
                    case "pdf":
                        iconurl += "pdf.png"; break;
                    default:
                        iconurl += "file.png"; break;
                }
                FileIcon = iconurl;
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// name without its last dot and extension, so lesson.v2.mp4 gives lesson.v2. With no dot,
        /// Remove(-1) throws and an empty string is returned, so realname becomes a dot followed by
        /// the whole name.
        /// </summary>
        private string namewithoutext
        {
            get
            {
                try
                {
                    return name.Remove(name.LastIndexOf('.'));
                }
                catch
                {
                    return string.Empty;
                }

            }
        }
        public string realname { get; set; }
        /// <summary>
        /// Resource folder from RootPathConfig with a trailing backslash, created on each read if
        /// missing; an IOException is rethrown to the caller.
        /// </summary>
        public string resourcelocation
        {
            get
            {
                try
                {
                    string path =TeacherAssistant.CoursewareEditor.CommonUtils.RootPathConfig.GetResourcePath()+"\\";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    return path;
                }
                catch (IOException ex)
                {
                    throw ex;
                }
            }
        }
        private Downloader downloader;
        /// <summary>
        /// 下载完成后,替换当前 控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void downloader_Ending(object sender, EventArgs e)
        {
            var item = ParentDesignerItem as DesignerItem;
            _downloadManager.RemoveDownload(downloader);
            DesignerItemType type = DesignerItemType.File;
            _timer.Stop();
            if (item != null)
            {
                item.Content = FileControlFactory.GetNetworkFileControl(Course, uri.ToString(), resourcelocation + realname, ref type, string.Empty);
            }
            _timer.Drop();
        }
        /// <summary>
        /// Forwards thumb drags to the parent item only while it shows its drag decorator.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var item = ParentDesignerItem as DesignerItem;
            if (item != null)
            {
                if (item.ShowDragDecorator)
                {
                    item.SetControlLocation(item, e);
                }
            }
        }
        ///还原页面时，中断资源线程
        public static void ClearResourceDownload(Courseware Course)
        {
            // Returns at once: a new thread takes the dictionary lock, removes each unfinished
            // download from the manager, stops and drops its timer, then clears and removes the
            // courseware's entry. Finished controls are only dropped from the list; a courseware
            // without an entry is ignored.
            if (ResourceDownloadList.Keys.Contains(Course))
            {
                ThreadStart ts = new ThreadStart(() =>
                    {
                        lock (ResourceDownloadList)
                        {
                            foreach (var control in ResourceDownloadList[Course])
                            {
                                if (!control.IsDownloadDone)
                                {
                                    DownloadManager.Instance
                                       .RemoveDownload(control.downloader);
                                    if (control._timer != null)
                                    {
                                        control._timer.Stop();
                                        control._timer.Drop();
                                    }
                                }
                            }
                            ResourceDownloadList[Course].Clear();
                            ResourceDownloadList.Remove(Course);
                        }
                    });
                Thread thread = new Thread(ts);
                thread.Start();
            }
        }

        #region Ielementcontrol 成员

        /// <summary>
        /// Builds a fresh control through the factory from the element's Uri attribute, which must
        /// be present.
        /// </summary>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            return FileControlFactory.GetNetworkIElementControl(Course, new Uri(item.Attribute("Uri").Value));
        }

        /// <summary>
        /// Only a finished download is saved, as a NetworkFile element holding the Uri; otherwise
        /// null is returned.
        /// </summary>
        public XElement Save(XElement rawitem)
        {
            if (IsDownloadDone)
            {
                XElement element = new XElement("NetworkFile");
                element.Add(new XAttribute("Uri", uri));
                return element;
            }
            return null;
        }
        #endregion
        #region IDisLoad 成员

        /// <summary>
        /// Pauses rather than removes, so LoadResource can resume the same download. Both skip
        /// whatever the uri setter has not set up.
        /// </summary>
        public void ReleaseObject()
        {
            if (this._timer != null)
            {
                this._timer.Stop();
            }
            if (this.downloader != null)
            {
                this.downloader.Pause();
            }
        }

        #endregion

        #region ILoadControl 成员

        /// <summary>
        /// Counterpart of ReleaseObject: restarts the tick and resumes the download, skipping
        /// either one the uri setter has not created.
        /// </summary>
        public void LoadResource()
        {

            if (this._timer != null)
            {
                this._timer.Start();
            }
            if (this.downloader != null)
            {
                this.downloader.Start();
            }
        }

        #endregion
        #region IParentControl 成员
        /// <summary>
        /// Set by the host; the completion tick replaces this item's content, and the reconnect
        /// handler looks for it among the canvas children.
        /// </summary>
        public FrameworkElement ParentDesignerItem { get; set; }
        public FrameworkElement ParentDesignerCanvas { get;set; }
        #endregion
    }
}
