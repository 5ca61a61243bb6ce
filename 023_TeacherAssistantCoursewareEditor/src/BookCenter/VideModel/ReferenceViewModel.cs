/*
 * Drives a window that shows one book's page images, page by page, and lets the user zoom, take
 * screenshots and copy page ranges. ShowBookCatalogFromNetwork loads a flat chapter list from a
 * query service, or from a cached JSON file when offline, and builds a Section tree with
 * GetSection. InitCombox flattens that tree into two index-aligned page lists, ComboxItems and
 * GoComboxItems. PageNo is an index into GoComboxItems, so those lists must be filled before
 * PageNo is set or read. ShowBookPageFromNetwork shows a page from the disk cache or downloads it
 * on a background thread tracked in downloadThreadDic, which is locked on itself. While offline, a
 * one-second DispatcherTimer polls connectivity and retries the catalog or the current page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.View;
using TeacherAssistant.CoursewareEditor.BookReader.ImgReader;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model;
using TeacherAssistant.CoursewareEditor.BookReader.ScreenShot;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.ManageMyResource;
using System.Threading;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;
using System.Windows;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Drawing;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Quanevel.Common.NetTask.WinForm.DownloadPluginStart;
using Quanevel.Common.NetTask.WinForm;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.ViewModel;
using System.Windows.Threading;
using Newtonsoft.Json;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using System.Xml.Linq;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.VideModel
{
    public class ReferenceViewModel : ObservableObject, IDisposable
    {
        private Dispatcher _currentDispatcher;

        public Dispatcher CurrentDispatcher
        {
            // All marshaling in this class goes through this dispatcher, and
            // ShowBookPageFromNetwork passes it to the JSON call for its callback. When nothing
            // has been assigned, the application's main dispatcher is used.
            get { return _currentDispatcher == null ? Application.Current.Dispatcher : _currentDispatcher; }
            set { _currentDispatcher = value; }
        }

        private int _pageNo;
        private int _pagesize;
        private double _scalnXY = 1;
        private Visibility _isbusy;
        private BitmapSource _imageSource;
        private BitmapSource _imageSourceForAnimation;
        private Visibility _imageForAnimationVis=Visibility.Collapsed;
        private BitmapSource _leftBitmapSource;
        private BitmapSource _rightBitmapSource;
        private BitmapReader _reader;
        private bool _isPopupShow;
        private string _title;
        private bool _isPPTCourseCall;

        private Visibility isNext = Visibility.Collapsed;
        private Visibility isPref = Visibility.Collapsed;
        private Visibility _loadTipVis = Visibility.Collapsed;
        private Visibility _mainBodyVis = Visibility.Collapsed;
        private Visibility _pageImageLoadTipVis = Visibility.Collapsed;

        private PageComboxItem _selectPage;
        private GoPageComboxItem _selectGoPageNo;

        private bool _isWidthHeightAuto = true;
        private string _sizeAutoTip = "宽高自适应";
        private Visibility _noBookVis = Visibility.Collapsed;
        private Visibility _networkErrorVis = Visibility.Collapsed;
        private Visibility _serverErrorVis = Visibility.Collapsed;
        private Visibility _errorInfoVis = Visibility.Collapsed;

        public Dictionary<string, Thread> DownloadPageImageThreadsDic = new Dictionary<string, Thread>();

        /// <summary>
        /// Cancellation flags keyed by gid for DownloadAndCopyPageImage. The copy loop stops as
        /// soon as the gid is present with the value false. A missing key means the loop keeps
        /// going.
        /// </summary>
        public Dictionary<string, bool> DownloadPageImageThreadsFlagDic = new Dictionary<string, bool>();

        /// <summary>
        /// Maps each in-flight page download's parameters to the thread running it.
        /// ShowBookPageFromNetwork's callback, ClearAllDownloadThread and DownloadPageImage all
        /// lock on this dictionary, because it is touched from both the UI thread and download
        /// threads.
        /// </summary>
        private Dictionary<DownloadPageImageParm, Thread> downloadThreadDic = new Dictionary<DownloadPageImageParm, Thread>();

        /// <summary>
        /// 教材缓存目录控制器
        /// </summary>
        private TeacherAssitantCatalog _tac = null;

        /// <summary>
        /// Root folder for the page cache. Pages live under
        /// Users\PreBook\books\{bookid}\{page}\{page}.jpg, and the older layout adds Users\{userid}
        /// before books.
        /// </summary>
        public string BookBasePath { get; set; }
        /// <summary>
        /// 当前截图对象
        /// </summary>
        public ViewScreenShot _currentScreenShot;
        public double X, Y;

        public string bookid;
        public string userid;
        private string chapterid;

        /// <summary>
        /// Nominal page size in pixels. CreateBitmapImageFromFile decodes images at this size, and
        /// GetBaseScaln divides by it to fit a page into a window.
        /// </summary>
        private double baseWidth = 1050;
        private double baseHeight = 1485;

        /// <summary>
        /// ConfigurationManager.AppSettings returns null for a missing key, and concatenating two
        /// nulls yields an empty string. That empty result is what the static constructor tests
        /// before it falls back to the other config file.
        /// </summary>
        private static readonly string QueryCatalog=ConfigurationManager.AppSettings["BZHTDomain"] + ConfigurationManager.AppSettings["QueryCatalog"];
        private static readonly string QueryPageInfo = ConfigurationManager.AppSettings["BZHTDomain"] + ConfigurationManager.AppSettings["QueryPageInfo"];

        /// <summary>
        /// 平台配置文件
        /// </summary>
        class AppSettings
        {
            Configuration configuration;
            /// <summary>
            /// Opens the configuration of the assembly at the given path; OpenExeConfiguration
            /// looks for that path with ".config" appended. The indexer returns null for a missing
            /// key instead of throwing.
            /// </summary>
            public AppSettings(string assemblyPath)
            {
                this.configuration = ConfigurationManager.OpenExeConfiguration(assemblyPath);
            }
            public string this[string key]
            {
                get
                {
                    var keyValueConfigurationElement = this.configuration.AppSettings.Settings[key];
                    if (keyValueConfigurationElement != null)
                        return keyValueConfigurationElement.Value;
                    return null;
                }
            }

            /// <summary>
            /// Points at a TeacherAssistant.dll beside the executing assembly, so its config file
            /// acts as a secondary settings source.
            /// </summary>
            public static readonly AppSettings Current =
                new AppSettings(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "TeacherAssistant.dll"));
        }

        /// <summary>
        /// The fallback fires only when the concatenation is empty, that is, when both keys are
        /// missing from the application's own config. If just one key is present, the half-built
        /// URL is kept and the fallback is skipped.
        /// </summary>
        static ReferenceViewModel()
        {         
            if (string.IsNullOrEmpty(QueryCatalog))
            {
                QueryCatalog =AppSettings.Current["BZHTDomain"] + AppSettings.Current["QueryCatalog"];
            }
            if (string.IsNullOrEmpty(QueryPageInfo))
            {
                QueryPageInfo = AppSettings.Current["BZHTDomain"] + AppSettings.Current["QueryPageInfo"];
            }
        }

        /// <summary>
        /// The polling timer is created here but not started; only StartCheckNetwork starts it.
        /// Commands are bound before any view binds to them.
        /// </summary>
        public ReferenceViewModel()
        {
            _isBeginNextAnimation = false;
            BindCommand();
            if (CheckNetworkTimer == null)
            {
                CheckNetworkTimer = new DispatcherTimer();
                CheckNetworkTimer.Interval = TimeSpan.FromMilliseconds(1000);
                CheckNetworkTimer.Tick += CheckNetworkTimer_Tick;
            }
        }

        DispatcherTimer CheckNetworkTimer;

        /// <summary>
        /// While still offline each tick does nothing. Once the connection is back, the timer is
        /// stopped and the error tips are cleared. If the catalog never loaded, the whole catalog
        /// is reloaded; otherwise only the current page is fetched again. ReTryCommand uses the
        /// same branching.
        /// </summary>
        void CheckNetworkTimer_Tick(object sender, EventArgs e)
        {
            if (!IsNetWorking.IsConectNet)  {
                return;
            }
            StopCheckNetwork();
            if (!IsCatalogLoaded)
            {
                ShowBookCatalogFromNetwork(bookid, chapterid, userid);
            }
            else
            {
                ShowBookPageFromNetwork(bookid, PageNo, null);
                GoPageChange();
            }
        }

        /// <summary>
        /// Showing the network error also collapses the other two error tips through the
        /// NetworkErrorVis setter. The timer is started only if it is not already running, so
        /// repeated calls do not restart its interval.
        /// </summary>
        public void StartCheckNetwork()
        {
            NetworkErrorVis = Visibility.Visible;
            if (CheckNetworkTimer != null && !CheckNetworkTimer.IsEnabled)
            {
                CheckNetworkTimer.Start();
            }
        }

        /// <summary>
        /// The error tips are cleared even when the timer was not running, which is why callers use
        /// this to reset the view.
        /// </summary>
        public void StopCheckNetwork()
        {
            CloseAllErrorTip();
            if (CheckNetworkTimer != null && CheckNetworkTimer.IsEnabled)
            {
                CheckNetworkTimer.Stop();
            }
        }

        private void CloseAllErrorTip()
        {
            NetworkErrorVis = Visibility.Collapsed;
            NoBookVis = Visibility.Collapsed;
            ServerErrorVis = Visibility.Collapsed;
        }

        public BookCenterWindow bookwin { get; set; }

        /// <summary>
        /// Current page image. Before it is replaced, the page loaders copy the old image into
        /// ImageSourceForAnimation so the view has both pictures for the page-turn animation.
        /// </summary>
        public BitmapSource ImageSource
        {
            get
            {
                return this._imageSource;
            }
            set
            {
                if (this._imageSource != value)
                {
                    this._imageSource = value;
                    base.Notify("ImageSource");
                }
            }
        }

        public bool IsPPTCourseCall
        {
            get
            {
                return this._isPPTCourseCall;
            }
            set
            {
                if (_isPPTCourseCall != value)
                {
                    _isPPTCourseCall = value;
                    base.Notify("IsPPTCourseCall");
                }
            }
        }

        public BitmapSource ImageSourceForAnimation
        {
            get
            {
                return this._imageSourceForAnimation;
            }
            set
            {
                if (this._imageSourceForAnimation != value)
                {
                    this._imageSourceForAnimation = value;
                    base.Notify("ImageSourceForAnimation");
                }
            }
        }

        public Visibility ImageForAnimationVis
        {
            get
            {
                return _imageForAnimationVis;
            }
            set
            {
                if (_imageForAnimationVis != value)
                {
                    _imageForAnimationVis = value;
                    base.Notify("ImageForAnimationVis");
                }
            }
        }	

        /// <summary>
        /// Unlike most properties here, this setter notifies on every assignment, even an unchanged
        /// one. GoPageChange sets it to the arrow image or to null.
        /// </summary>
        public BitmapSource LeftBitmapSource
        {
            get
            {
                return this._leftBitmapSource;
            }
            set
            {
                this._leftBitmapSource = value;
                base.Notify("LeftBitmapSource");
            }
        }

        public BitmapSource RightBitmapSource
        {
            get
            {
                return this._rightBitmapSource;
            }
            set
            {
                this._rightBitmapSource = value;
                base.Notify("RightBitmapSource");
            }
        }

        public Visibility IsNext
        {
            get
            {
                return isNext;
            }
            set
            {
                if (isNext != value)
                {
                    isNext = value;
                    base.Notify("IsNext");
                }
            }
        }

        public Visibility IsPref
        {
            get
            {
                return isPref;
            }
            set
            {
                if (isPref != value)
                {
                    isPref = value;
                    base.Notify("IsPref");
                }
            }
        }

        public Visibility LoadTipVis
        {
            get
            {
                return _loadTipVis;
            }
            set
            {
                _loadTipVis = value;
                base.Notify("LoadTipVis");
            }
        }

        public Visibility MainBodyVis
        {
            get
            {
                return _mainBodyVis;
            }
            set
            {
                _mainBodyVis = value;
                base.Notify("MainBodyVis");
            }
        }

        public Visibility PageImageLoadTipVis
        {
            get
            {
                return _pageImageLoadTipVis;
            }
            set
            {
                _pageImageLoadTipVis = value;
                base.Notify("PageImageLoadTipVis");
            }
        }

        private bool _isWidthAuto;
        public bool IsWidthAuto
        {
            get
            {
                return this._isWidthAuto;
            }
            set
            {
                this._isWidthAuto = value;
                base.Notify("IsWidthAuto");
            }
        }

        private bool _isHeightAuto;
        public bool IsHeightAuto
        {
            get
            {
                return this._isHeightAuto;
            }
            set
            {
                this._isHeightAuto = value;
                base.Notify("IsHeightAuto");
            }
        }

        public bool IsWidthHeightAuto
        {
            get
            {
                return _isWidthHeightAuto;
            }
            set
            {
                _isWidthHeightAuto = value;
                base.Notify("IsWidthHeightAuto");
            }
        }

        public string SizeAutoTip
        {
            get
            {
                return _sizeAutoTip;
            }
            set
            {
                _sizeAutoTip = value;
                base.Notify("SizeAutoTip");
            }
        }

       

        /// <summary>
        /// 缩放长宽
        /// </summary>
        public double ScalnXY
        {
            // Zoom factor. The zoom commands keep it between 0.1 and 3 on a 0.1 grid, while
            // AutoToWindow can set any fitted ratio. The setter notifies only when the value
            // changes.
            get { return _scalnXY; }
            set
            {
                if (_scalnXY != value)
                {
                    _scalnXY = value;
                    base.Notify("ScalnXY");
                }
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                this._title = value;
                base.Notify("Title");
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageNo
        {
            get
            {
                return _pageNo;
            }
            // The value is an index into GoComboxItems, not a printed page number. For example, if
            // page "5" sits at index 4, PageNo is 4. ShowSelectGoPageNo reads
            // GoComboxItems[PageNo], so the list must be filled and the value within 0..Count-1
            // before this is set.
            set
            {
                _pageNo = value;
                base.Notify("PageNo");
                ShowSelectGoPageNo();
            }
        }

        public Visibility IsBusy
        {
            get { return this._isbusy; }
            set
            {
                if (this._isbusy != value)
                {
                    this._isbusy = value;
                    base.Notify("IsBusy");
                }
            }
        }

        public Visibility NoBookVis
        {
            get
            {
                return _noBookVis;
            }
            set
            {
                // The three error flags are mutually exclusive: making one Visible collapses the
                // other two. Collapsing does not recurse further. Each setter also raises
                // ErrorInfoVis, so the combined overlay follows any change.
                _noBookVis = value;
                base.Notify("NoBookVis");
                base.Notify("ErrorInfoVis");
                if (_noBookVis == Visibility.Visible)
                {
                    NetworkErrorVis = Visibility.Collapsed;
                    ServerErrorVis = Visibility.Collapsed;
                }
            }
        }

        public Visibility NetworkErrorVis
        {
            get
            {
                return _networkErrorVis;
            }
            set
            {
                _networkErrorVis = value;
                base.Notify("NetworkErrorVis");
                base.Notify("ErrorInfoVis");
                if (_networkErrorVis == Visibility.Visible)
                {
                    NoBookVis = Visibility.Collapsed;
                    ServerErrorVis = Visibility.Collapsed;
                }
            }
        }

        public Visibility ServerErrorVis
        {
            get
            {
                return _serverErrorVis;
            }
            set
            {
                _serverErrorVis = value;
                base.Notify("ServerErrorVis");
                base.Notify("ErrorInfoVis");
                if (_serverErrorVis == Visibility.Visible)
                {
                    NoBookVis = Visibility.Collapsed;
                    NetworkErrorVis = Visibility.Collapsed;
                }
            }
        }

        public Visibility ErrorInfoVis
        {
            get
            {
                // Derived value with no backing field. It is Visible when any of the three error
                // flags is Visible. It is refreshed only through the Notify calls in those flags'
                // setters.
                return (ServerErrorVis == Visibility.Visible
                    || NetworkErrorVis == Visibility.Visible
                    || NoBookVis == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsPopupShow
        {
            get { return _isPopupShow; }
            set
            {
                if (_isPopupShow != value)
                {
                    _isPopupShow = value;
                    base.Notify("IsPopupShow");
                }
            }
        }

        public PageComboxItem SelectPage
        {
            get { return _selectPage; }
            set
            {
                if (_selectPage != value)
                {
                    _selectPage = value;
                    base.Notify("SelectPage");
                }
            }
        }

        public GoPageComboxItem SelectGoPageNo
        {
            get
            {
                return _selectGoPageNo;
            }
            set
            {
                // flag records whether a real change to a non-null item was handled. It appears
                // only in the warning log below.
                var flag = false;
                if (_selectGoPageNo != value)
                {
                    _selectGoPageNo = value;
                    base.Notify("SelectGoPageNo");
                    if (_selectGoPageNo != null)
                    {
                        flag = true;
                        // Keeps the plain page list in step by selecting the ComboxItems entry
                        // with the same No. The two lists are filled together, so matching numbers
                        // exist.
                        SelectPage = ComboxItems.FirstOrDefault(x => x.No == _selectGoPageNo.No);
                        // Navigation happens only when the chosen page differs from the current
                        // one, has a positive No, and the command is bound. For example, with
                        // PageNo 2 and the user picking the item at index 6, isLeft is true (2 <
                        // 6). PageNo becomes 6 and GoPageCmd receives true, which plays the
                        // next-page animation.
                        if(_selectGoPageNo.No!=GoComboxItems[PageNo].No&& _selectGoPageNo.No > 0 &&GoPageCommand!=null)
                        {
                            var isLeft = PageNo < GoComboxItems.IndexOf(_selectGoPageNo);

                            // Setting PageNo calls back into this setter through
                            // ShowSelectGoPageNo with the same item. Because _selectGoPageNo
                            // already equals it, that nested call skips navigation and only runs
                            // the consistency checks below.
                            PageNo = GoComboxItems.IndexOf(_selectGoPageNo);
                            GoPageCommand.Execute(isLeft);
                        }
                        
                    }
                    
                }
                // These checks run even when the value did not change. A null selection falls back
                // to the first plain item. Any mismatch between SelectPage and the current page is
                // logged, then corrected.
                if (value == null && ComboxItems.Count>0)
                {
                    SelectPage = ComboxItems[0];
                }
                if ((SelectPage == null || SelectPage.No != GoComboxItems[PageNo].No))
                {
                    Log.Warning("教材引用页异常,PageNo={0},SelectPage是否为空：{1},flag={2}", GoComboxItems[PageNo].No,SelectPage == null,flag);
                    SelectPage = ComboxItems.FirstOrDefault(x => x.No == GoComboxItems[PageNo].No);
                }
            }
        }

        private bool _isBeginNextAnimation;
        public bool IsBeginNextAnimation
        {
            get { return _isBeginNextAnimation; }
            set
            {
                _isBeginNextAnimation = value;
                base.Notify("IsBeginNextAnimation");
            }
        }

        private bool _isBeginPreAnimation;
        public bool IsBeginPreAnimation
        {
            get { return _isBeginPreAnimation; }
            set
            {
                _isBeginPreAnimation = value;
                base.Notify("IsBeginPreAnimation");
            }
        }

        private Section _section;
        private PdfCalalogViewModel _calalogView;
        private ObservableCollection<PageComboxItem> _comboxItems;
        private ObservableCollection<GoPageComboxItem> _goComboxItems;

        public PdfCalalogViewModel CalalogView
        {
            get
            {
                return this._calalogView;
            }
            set
            {
                if (this._calalogView != value)
                {
                    this._calalogView = value;
                    base.Notify("CalalogView");
                }
            }
        }

        public ObservableCollection<PageComboxItem> ComboxItems
        {
            get
            {
                return this._comboxItems;
            }
            set
            {
                if (this._comboxItems != value)
                {
                    this._comboxItems = value;
                    base.Notify("ComboxItems");
                }
            }
        }

        public ObservableCollection<GoPageComboxItem> GoComboxItems
        {
            get
            {
                return this._goComboxItems;
            }
            set
            {
                if (this._goComboxItems != value)
                {
                    this._goComboxItems = value;
                    base.Notify("GoComboxItems");
                }
            }
        }

        /// <summary>
        /// Runs on a background thread started by CalalogViewCommand. If the catalog view already
        /// holds entries, it only hides the loading tip. ShowBook clears those entries, which
        /// forces a rebuild on the next call.
        /// </summary>
        private void LoadListCatalog()
        {
            if (CalalogView != null && CalalogView.CatalogViews != null && CalalogView.Catalogs != null && CalalogView.CatalogViews.Count != 0 && CalalogView.Catalogs.Count != 0)
            {
                CalalogView.LoadTipVis = Visibility.Collapsed;
                return;
            }
            if (_section != null)
            {
                List<CatalogView> list = new List<CatalogView>();
                List<Catalog> catalogs = new List<Catalog>();
                // When the tree is at most two levels deep, the grouped view lists the top-level
                // chapters under the book title. Otherwise it lists each chapter's sub-sections
                // grouped under that chapter. The flat catalog always covers the whole tree.
                if (ShowSecendChaper())
                {
                    list = GetCatalogView(_section);
                }
                else
                {
                    for (int i = 0, j = _section.Sections.Count; i < j; i++)
                    {
                        list.AddRange(GetCatalogView(_section.Sections[i]));
                    }
                }
                catalogs.AddRange(GetCatalogs(_section, ""));

                List<Catalog> cls = null;
                List<CatalogView> cvs = null;
                // cls and cvs are created inside a queued dispatcher action. The later BeginInvoke
                // calls at the same priority run after it in queue order, so the Adds and the
                // final constructor see both lists already created.
                CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    cls = new List<Catalog>();
                    foreach (Catalog c in catalogs)
                    {
                        cls.Add(new Catalog()
                        {
                            Image = c.Image,
                            No = c.No,
                            ShowNo = c.ShowNo,
                            Title = c.Title
                        });
                    }
                    cvs = new List<CatalogView>();
                }), new object[0]);
                foreach (CatalogView item in list)
                {
                    // Entries are copied to the dispatcher only when they carry an image. The
                    // image is encoded to JPEG bytes on this thread and rebuilt as a new
                    // BitmapImage inside the dispatcher action.
                    if (item.Image != null)
                    {
                        var jpegBitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(item.Image));
                        jpegBitmapEncoder.QualityLevel = 100;
                        byte[] bit = new byte[0];
                        using (MemoryStream ms = new MemoryStream())
                        {
                            jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(item.Image));
                            jpegBitmapEncoder.Save(ms);
                            bit = ms.ToArray();
                            ms.Close();
                        }
                        
                        CurrentDispatcher.BeginInvoke(new Action(() =>{
                            CatalogView catalog = new CatalogView()
                            {
                                GoPage = item.GoPage,
                                GroupTitle = item.GroupTitle,
                                No = item.No,
                                ShowNo = item.ShowNo,
                                Title = item.Title
                            };
                            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
                            image.BeginInit();
                            image.StreamSource = new MemoryStream(bit);
                            image.EndInit();
                            catalog.Image = image;
                            cvs.Add(catalog);
                        }), new object[0]);
                    }
                }
                CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    CalalogView = new PdfCalalogViewModel(cls, cvs);
                }), new object[0]);
            }
            else
            {
                CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    CalalogView = new PdfCalalogViewModel();
                }), new object[0]);
            }
            // Queued last, so it runs after CalalogView has been replaced by either branch above.
            // It wires catalog clicks to GoPage and hides the loading tip.
            CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                CalalogView.GoPage = new DelegateCommand<ListBox>(GoPage);
                CalalogView.LoadTipVis = Visibility.Collapsed;
            }), new object[0]);
        }

        /// <summary>
        /// Returns true when no top-level section has children, or when no tree is loaded.
        /// LoadListCatalog uses this to choose between the one-level and the two-level grouping.
        /// </summary>
        private bool ShowSecendChaper()
        {
            if (_section != null)
            {
                for (int i = 0, j = _section.Sections.Count; i < j; i++)
                {
                    if (_section.Sections[i].Sections.Count > 0)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pre-order, depth-first flattening. spit grows by one space per level and indents titles.
        /// For example, a top-level chapter "A" with a sub-section "B" yields " A" then "  B". A
        /// section whose start is not positive is left out, but its children are still visited.
        /// </summary>
        private List<Catalog> GetCatalogs(Section section, string spit)
        {
            List<Catalog> list = new List<Catalog>();
            if (section.start > 0)
            {
                list.Add(new Catalog()
                {
                    Title = string.Format("{0}{1}", spit,section.title),
                    No = (section.start),
                    ShowNo = string.Format("{0}{1}", section.numberType, section.startNo)
                });
            }
            for (int i = 0, j = section.Sections.Count; i < j; i++)
            {
                list.AddRange(GetCatalogs(section.Sections[i],spit + " "));
            }
            return list;
        }

        /// <summary>
        /// Makes one entry per direct child, each grouped under the parent's title. Only the first
        /// level below the given section is used.
        /// </summary>
        private List<CatalogView> GetCatalogView(Section section)
        {
            return (section.Sections.Select(x => new CatalogView()
            {
                GroupTitle = section.title,
                Title = x.title,
                No = (x.start),
                ShowNo = string.Format("{0}{1}", x.numberType, x.startNo)
            })).ToList();
        }

        /// <summary>
        /// index is 1-based: page index-1 is rendered at one tenth of its size. The result is null
        /// when no pages are loaded or when index exceeds the page count.
        /// </summary>
        private BitmapSource GetCataLogBitmapSource(int index)
        {
            if (_pagesize > 0 && index <= _pagesize)
            {
                
                return BitmapReader.GetImageSource(_reader.GetPage(index - 1, 0.1f));
            }
            return null;
        }

        /// <summary>
        /// The existing collections are reused and cleared rather than replaced, so bound views
        /// keep the same instances. Every item gets the same Total, the end number of the last
        /// top-level section.
        /// </summary>
        private void InitCombox()
        {
            if (_section != null)
            {
                var total = GetTotal();

                if (ComboxItems == null) ComboxItems = new ObservableCollection<PageComboxItem>();
                if (GoComboxItems == null) GoComboxItems = new ObservableCollection<GoPageComboxItem>();
                ComboxItems.Clear();
                GoComboxItems.Clear();
                InitCombox(_section, total);
            }
        }

        /// <summary>
        /// For each child section, adds one item for every page from start to end inclusive, then
        /// recurses into its children. A page number already present is skipped, so a sub-section
        /// covered by its parent's range adds nothing. Both lists get their items in the same step,
        /// which keeps them index-aligned.
        /// </summary>
        private void InitCombox(Section section, string total)
        {
            if (section == null || section.Sections == null)
                return;

            for (int i = 0; i < section.Sections.Count; i++)
            {
                var item = section.Sections[i];
                for (int k = item.start; k <= item.end; k++)
                {
                    if (ComboxItems.FirstOrDefault(x => x.No == k) == null)
                    {
                        // The label counts from startNo. For example, start 3, startNo 3 and k 5
                        // give numberType followed by "5". GetSection sets start and startNo to
                        // the same value, so the label carries the page number itself.
                        ComboxItems.Add(new PageComboxItem() { No = k, ShowNo = string.Format("{0}{1}", item.numberType, item.startNo + k - item.start) });
                        GoComboxItems.Add(new GoPageComboxItem() { No = k, ShowNo = string.Format("{0}{1}", item.numberType, item.startNo + k - item.start), Total = total });
                    }
                }
                InitCombox(item, total);
            }
        }

        /// <summary>
        /// Returns the last top-level section's endNo as text, or an empty string when there is no
        /// tree or it has no sections.
        /// </summary>
        private string GetTotal()
        {
            if (_section != null)
            {
                var list = _section.Sections;
                if(list!=null&&list.Count>0)
                    return list[list.Count - 1].endNo.ToString();
            }
            return string.Empty;
        }
        

        public DelegateCommand<Popup> CalalogViewCommand { get; set; }

        public DelegateCommand<Window> ShowBooksCommand { get; set; }

        public DelegateCommand<object> PrePageCommand { get; set; }

        public DelegateCommand<object> GoPageCommand { get; set; }

        public DelegateCommand<object> NextPageCommand { get; set; }

        public DelegateCommand<object> ZoonInCommand { get; set; }

        public DelegateCommand<object> ZoonOutCommand { get; set; }

        public DelegateCommand<ViewScreenShot> ScreenshotCommand { get; set; }

        public DelegateCommand<object> ReTryCommand { get; set; }

        public string UrlHead = "";


        private DelegateCommand<string> _addSomePageCommand;
        public DelegateCommand<string> AddSomePageCommand
        {
            get { return _addSomePageCommand; }
            set { _addSomePageCommand = value;
                base.Notify("AddSomePageCommand");
            }
        }
        private void BindCommand()
        {
            // Shows the catalog loading tip, builds the catalog off the UI thread, toggles the
            // popup and posts a usage event code.
            CalalogViewCommand = new DelegateCommand<Popup>(new Action<Popup>((p) =>
            {
                if (CalalogView != null)
                {
                    CalalogView.LoadTipVis = Visibility.Visible;
                }
                new Thread(LoadListCatalog) { IsBackground = true }.Start();
                IsPopupShow = !IsPopupShow;
                MessageQueueManage.MessageQueue("YYJC-PC003");     
            }));

            this.ShowBooksCommand = new DelegateCommand<Window>((o) =>
            {
                InitBooks(o);
                ShowBookPup = !ShowBookPup;
                MessageQueueManage.MessageQueue("YYJC-PC002");
            });

            // Retries whichever load failed. Without a loaded catalog it reloads the catalog using
            // the ids saved by the last ShowBookCatalogFromNetwork call; otherwise it refetches
            // the current page and refreshes the arrows.
            this.ReTryCommand = new DelegateCommand<object>((o) =>
            {
                if (!IsCatalogLoaded)
                {
                    ShowBookCatalogFromNetwork(bookid, chapterid, userid);
                }
                else
                {
                    ShowBookPageFromNetwork(bookid, PageNo, null);
                    GoPageChange();
                }
            });

            this.PrePageCommand = new DelegateCommand<object>(PrePageCmd);

            this.GoPageCommand = new DelegateCommand<object>(GoPageCmd);

            this.NextPageCommand = new DelegateCommand<object>(NextPageCmd);

            this.ZoonInCommand = new DelegateCommand<object>(ZoonInCmd);

            this.ZoonOutCommand = new DelegateCommand<object>(ZoonOutCd);

            this.ScreenshotCommand = new DelegateCommand<ViewScreenShot>(ScreenshotCmd);
        }

        /// <summary>
        /// Runs synchronously on the dispatcher at Background priority and keeps the previous image
        /// for animation before swapping. Any exception during the swap is swallowed.
        /// </summary>
        private void SetViewBitmap(System.Drawing.Bitmap bitmap, bool size = false)
        {
            try
            {
                Invoke(() =>
                {
                    ImageSourceForAnimation = ImageSource;
                    ImageSource = BitmapReader.GetImageSource(bitmap);                   
                    GoPageChange();
                   
                }, DispatcherPriority.Background);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The page is requested with the target index before PageNo is decremented. By the time a
        /// download finishes, PageNo already matches, so the callback's current-page check passes.
        /// false selects the previous-page animation. The event is posted even on the first page.
        /// </summary>
        private void PrePageCmd(object obj)
        {
            if (PageNo > 0)
            {
                ShowBookPageFromNetwork(bookid, PageNo - 1, false);
                PageNo--;
                GoPageChange();

            }
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC006");
        }

        private void GoPageCmd(object obj)
        {
            // A boxed bool gives its value. null or any other object gives null, and
            // ShowBookPageFromNetwork then shows the page without animation.
            var IsNextPage = obj as bool?;//代表跳转的时候是否是在下一页
            // The bound is checked against _pagesize. After a catalog load that equals
            // GoComboxItems.Count; after ShowBook it is the reader's page count.
            if (PageNo >= 0 && PageNo <= _pagesize)
            {
                ShowBookPageFromNetwork(bookid, PageNo,IsNextPage);
                GoPageChange();
            }
        }

        private void NextPageCmd(object obj)
        {
            // Forward moves are bounded by the list length, so the last item never advances. true
            // selects the next-page animation.
            if (GoComboxItems != null && PageNo + 1 < GoComboxItems.Count)
            {
                ShowBookPageFromNetwork(bookid, PageNo + 1, true);
                PageNo++;
                GoPageChange();
            }
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC007");
        }

        /// <summary>
        /// Snaps the scale to a 0.1 grid and steps it. For 1.25, 1250 becomes 125 after integer
        /// division and mod is 5: zooming in gives (125-5+10)/100 = 1.3, zooming out gives 1.2. For
        /// an on-grid 1.2, mod is 0, so zooming in gives 1.3 and zooming out gives 1.1.
        /// Convert.ToInt16 throws OverflowException when value*1000 exceeds 32767.
        /// </summary>
        private double GetVisValue(double value, bool isAdd)
        {
            var val = Convert.ToInt16(value * 1000) / 10;
            var mod = val % 10;
            return (val - mod + (isAdd ? 10 : (mod == 0 ? -10 : 0))) / 100d;
        }

        /// <summary>
        /// Any manual zoom clears the three auto-fit flags and switches the tip to its custom text.
        /// Above 2.9 the scale clamps to 3; otherwise it steps up. For example, 2.85 becomes 2.9
        /// and 2.95 becomes 3.
        /// </summary>
        private void ZoonInCmd(object obj)
        {
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC011");
            IsHeightAuto = false;
            IsWidthAuto = false;
            IsWidthHeightAuto = false;
            SizeAutoTip = "自定义比例";
            if (ScalnXY > 2.9)
            {
                if (ScalnXY != 3)
                    ScalnXY = 3;
            }
            else
            {
                ScalnXY = GetVisValue(ScalnXY, true);
            }
        }

        /// <summary>
        /// Below 0.2 the scale clamps to 0.1; otherwise it steps down. For example, 0.2 becomes 0.1
        /// and 0.15 clamps to 0.1, so 0.1 is the floor.
        /// </summary>
        private void ZoonOutCd(object obj)
        {
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC010");
            IsHeightAuto = false;
            IsWidthAuto = false;
            IsWidthHeightAuto = false;
            SizeAutoTip = "自定义比例";
            if (ScalnXY < 0.2)
            {
                if (ScalnXY != 0.1)
                    ScalnXY = 0.1;
            }
            else
            {
                ScalnXY = GetVisValue(ScalnXY, false);
            }
        }

        public event Action<string> OnSreenCaputre;

        /// <summary>
        /// Saves the captured bitmap under the temp folder with a fresh GUID name and passes that
        /// path to OnSreenCaputre subscribers. Copying the event to a local before the null check
        /// avoids a race with unsubscribing.
        /// </summary>
        private void GetSreenCaputre(object sender, EventArgs e)
        {
            Bitmap bitmap = sender as Bitmap;
            if (bitmap != null)
            {
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
                bitmap.Save(file);
                Action<string> cap = OnSreenCaputre;
                if (cap != null)
                    cap(file);
            }
        }

        /// <summary>
        /// Cancelling a capture restores the arrow images that ScreenshotCmd blanked.
        /// </summary>
        private void CancleCaputre(object sender, EventArgs e)
        {
            GoPageChange();
        }

        public Visibility ShowBackImage
        {
            get { return _showBackImage; }
            set { _showBackImage = value;
                base.Notify("ShowBackImage");
            }
        }

        private Visibility _showBackImage;
        private void ShowHiddenBackImage(bool flag)
        {
            // Hidden, not Collapsed, so the background image keeps its layout space while
            // invisible.
            if (flag)
                ShowBackImage = Visibility.Visible;
            else
                ShowBackImage = Visibility.Hidden;
        }

        public System.Windows.Controls.ContentControl imageContent;

        private void ScreenshotCmd(ViewScreenShot vss)
        {
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC012");

            // Replaces both arrow images with the same empty BitmapImage before capture starts.
            // GoPageChange restores them, for example through CancleCaputre.
            LeftBitmapSource = RightBitmapSource = new BitmapImage();

            // Each handler is removed before it is added, so calling this command repeatedly on
            // the same ViewScreenShot never subscribes a handler twice.
            vss.GetSreenCaputre -= this.GetSreenCaputre;
            vss.GetSreenCaputre += this.GetSreenCaputre;
            vss.CancleCaputre -= this.CancleCaputre;
            vss.CancleCaputre += this.CancleCaputre;
            vss.ShowHiddenBackImage -= this.ShowHiddenBackImage;
            vss.ShowHiddenBackImage += this.ShowHiddenBackImage;
            // A helper thread waits 100 ms before each synchronous dispatcher call. This lets the
            // dispatcher process pending work before the capture starts and again before the
            // region is auto-selected using the current zoom and imageContent.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                System.Threading.Thread.Sleep(100);
                this.Invoke(new Action(() =>
                {
                    vss.BeginCaputre(new Thickness(45, 109, 45, 70));
                }), System.Windows.Threading.DispatcherPriority.Background);
                System.Threading.Thread.Sleep(100);
                this.Invoke(new Action(() =>
                {                   
                    vss.AutoSelect(ScalnXY, imageContent);
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }));
            thread.Start();
        }

        private void Invoke(Action act, DispatcherPriority dis = DispatcherPriority.Normal)
        {
            // Synchronous: the caller blocks until the dispatcher has run the action.
            CurrentDispatcher.Invoke(dis, act);
        }

        private void BeginInvoke(Action act, DispatcherPriority dis = DispatcherPriority.Normal)
        {
            CurrentDispatcher.BeginInvoke(dis, act);
        }

        ObservableCollection<BookShelf> _books;
        public ObservableCollection<BookShelf> Books
        {
            get { return this._books; }
            set
            {
                if (_books != value)
                {
                    _books = value;
                    base.Notify("Books");
                }
            }
        }

        bool _showBookPup;
        public bool ShowBookPup
        {
            get { return this._showBookPup; }
            set
            {
                if (_showBookPup != value)
                {
                    _showBookPup = value;
                    base.Notify("ShowBookPup");
                }
            }
        }

        private void InitBooks(Window win)
        {
            // Does nothing unless the window's DataContext is a BookCenterViewModel. Books for
            // that user and platform are read from the local SQLite table, newest view date first.
            var dataCotext = win.DataContext as BookCenterViewModel;
            if (dataCotext != null)
            {
                var data = OrmSys.Serialize<BookShelf>(SqlLiteHelper.ExecuteDataTable(
                       string.Format("SELECT * FROM BOOKINFO WHERE CREATORUSERID='{0}' AND LOGINPLATFORMCODE = '{1}' ORDER BY VIEWDATE DESC", EscapeSqlValue(dataCotext.User.UserId), EscapeSqlValue(dataCotext.User.PlatformCode))));
                Books = new ObservableCollection<BookShelf>(data);
            }
        }

        private static string EscapeSqlValue(object value)
        {
            // Doubles single quotes so the value stays inside its quoted SQL literal. For example,
            // a'b becomes a''b, and null becomes an empty string.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        private void AsyLoading(Action func)
        {
            func();
        }

        /// <summary>
        /// Compares the current page's No with the first and last No in the list. On the first page
        /// the previous arrow is hidden. On the last page the next arrow is hidden, but only when
        /// there is more than one page, so a single-page book keeps its next arrow. GoComboxItems
        /// must be non-empty whenever _pagesize is positive.
        /// </summary>
        private void GoPageChange()
        {
            if (_pagesize > 0)
            {
                var i = GoComboxItems[0].No;
                var curPageNo = GoComboxItems[PageNo].No;
                var j =GoComboxItems[GoComboxItems.Count-1].No;
                if (curPageNo <= i)
                {

                    LeftBitmapSource = null;
                    IsPref = Visibility.Collapsed;
                }
                else
                {
                    LeftBitmapSource = new BitmapImage(new Uri(@"/TeacherAssistant.CoursewareEditor.BookReader;component/Images/left.png", UriKind.RelativeOrAbsolute));
                    IsPref = Visibility.Visible;
                }
                if (curPageNo == j && _pagesize > 1)
                {
                    RightBitmapSource = null;
                    IsNext = Visibility.Collapsed;
                }
                else
                {
                    RightBitmapSource = new BitmapImage(new Uri(@"/TeacherAssistant.CoursewareEditor.BookReader;component/Images/right.png", UriKind.RelativeOrAbsolute));
                    IsNext = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Does nothing for an empty reader. GoPageCmd(null) shows the page without any page-turn
        /// animation.
        /// </summary>
        private void ShowFirstPage(int pageno)
        {
            if (_reader.Count > 0)
            {
                PageNo = pageno;
                base.Notify("PageNo");
                ShowSelectGoPageNo();
                GoPageCmd(null);
            }
        }

        /// <summary>
        /// Maps the clicked catalog entry to an index in GoComboxItems by its No. An entry with no
        /// match makes IndexOf(null) return -1, which the range check rejects. The animation
        /// direction comes from comparing the target index with the current one. The popup closes
        /// in every case.
        /// </summary>
        private void GoPage(ListBox lb)
        {
            var selected = lb.SelectedItem;
            if (selected != null)
            {
                var index = GoComboxItems.IndexOf(GoComboxItems.FirstOrDefault(x => x.No == ((Catalog)selected).No));
                if (index <= _pagesize && index >= 0)
                {
                    ShowBookPageFromNetwork(bookid, index, index > PageNo);
                    PageNo = index;
                    GoPageChange();
                }
            }
            IsPopupShow = false;
        }

        /// <summary>
        /// InitCombox keeps page numbers unique, so this finds the item at PageNo itself. Setting
        /// SelectGoPageNo then only re-syncs the selection and does not navigate, because the
        /// numbers match.
        /// </summary>
        private void ShowSelectGoPageNo()
        {
            var iPageNo = GoComboxItems[PageNo].No;
            SelectGoPageNo = GoComboxItems.FirstOrDefault(x => x.No == iPageNo);
        }

        public string SentBitMap(int fpg, int tpg, string path)
        {
            // Every page-export helper that depends on _tac returns an empty result until ShowBook
            // has opened a local book.
            if (_tac != null)
            {
                return _tac.Fetch(path, fpg, tpg);
            }
            return string.Empty;
        }

        /// <summary>
        /// When no book is opened, gid is "0" and the directory is empty.
        /// </summary>
        public string SentBitMapFirst(int fpg, int tpg, string path, out string gid)
        {
            if (_tac != null)
            {
                var bitmapFetch = _tac.GetBitmapFetch(fpg, tpg);
                gid = _tac.FetchGid(bitmapFetch, path);
                return _tac.FetchDir(bitmapFetch, path, gid);
            }
            gid = "0";
            return string.Empty;
        }

        public string GetReferenceMaterialPath(string basePath, out string gid)
        {
            gid = GetGid(basePath);
            return Path.Combine(basePath, gid);
        }

        /// <summary>
        /// Returns the first numeric subfolder name from 1 to 999 that does not exist yet. For
        /// example, with 1 and 2 present it returns "3". When all are taken it returns "", and
        /// Path.Combine then gives basePath itself.
        /// </summary>
        private string GetGid(string basePath)
        {
            for (int i = 1; i < 1000; i++)
            {
                if (!Directory.Exists(Path.Combine(basePath, i.ToString())))
                    return i.ToString();
            }
            return "";
        }

        public void SentBitMapSecond(int fpg, int tpg, string dir, string gid)
        {
            if (_tac != null)
            {
                var bitmapFetch = _tac.GetBitmapFetch(fpg, tpg);
                _tac.Fetch(bitmapFetch, gid, dir);
            }
        }

        /// <summary>
        /// 将指定范围的教材页面图片复制到目标目录，本地没有的页面先下载
        /// </summary>
        public bool DownloadAndCopyPageImage(int startPageNo, int endPageNo, string dstPath, string gid)
        {
            // Destination files are numbered from 0 relative to startPageNo. Pages 5 to 7 become
            // 0.jpg, 1.jpg and 2.jpg. When endPageNo is below startPageNo the loop never runs and
            // the result is true.
            for (int i = 0; i <= endPageNo - startPageNo; i++)
            {
                if (DownloadPageImageThreadsFlagDic.ContainsKey(gid) && !DownloadPageImageThreadsFlagDic[gid])
                    break;

                var pageNo = i + startPageNo;
                // Existing destination files are skipped. After a failure, a later call resumes
                // from the first missing page, and File.Copy without overwrite never meets an
                // existing target.
                var dstFile = Path.Combine(dstPath, i + ".jpg");
                if (File.Exists(dstFile))
                    continue;

                var filePath = Path.Combine(BookBasePath, @"Users\PreBook\books", bookid, pageNo.ToString(), pageNo + ".jpg");
                var oldFilePath = Path.Combine(BookBasePath, @"Users\PreBook\Users", userid, "books", bookid, pageNo.ToString(), pageNo + ".jpg");
                bool isExistsNew = File.Exists(filePath);
                bool isExistsOld = File.Exists(oldFilePath);
                if (isExistsNew || isExistsOld)
                {
                    var isTransformFlag = false;
                    // A page found only in the old layout is converted into the new cache path
                    // first and copied only if that conversion succeeds. If it fails, the page is
                    // downloaded instead.
                    if (!isExistsNew && isExistsOld)
                    {
                        isTransformFlag = TransformOldBookPage(oldFilePath, filePath);
                    }
                    if ((!isExistsNew && isExistsOld && isTransformFlag) || isExistsNew)
                    {
                        var dstDir = Path.GetDirectoryName(dstFile);
                        if (!Directory.Exists(dstDir))
                            Directory.CreateDirectory(dstDir);
                        File.Copy(filePath, dstFile);
                        continue;
                    }
                }

                // The resulting base is always the BookPagesDomain value. The URL is
                // base/UrlHead/page/page.jpg, where UrlHead is the suffixUrl from the last catalog
                // load.
                var domain = ConfigurationManager.AppSettings["BZHTDomain"];
                var pagesDomain = ConfigurationManager.AppSettings["BookPagesDomain"];
                if (domain != pagesDomain)
                {
                    domain = pagesDomain;
                }
                var url = domain + "/" + UrlHead + "/" + pageNo + "/" + pageNo + ".jpg";
                using (var client = new WebClient())
                {
                    try
                    {
                        var fileDir = Path.GetDirectoryName(filePath);
                        if (!Directory.Exists(fileDir))
                            Directory.CreateDirectory(fileDir);
                        // Downloads synchronously into the cache and then copies to the
                        // destination. Any failure logs the URL and returns false, leaving the
                        // pages already copied in place.
                        var data = client.DownloadData(url);
                        File.WriteAllBytes(filePath, data);
                        var dstDir = Path.GetDirectoryName(dstFile);
                        if (!Directory.Exists(dstDir))
                            Directory.CreateDirectory(dstDir);
                        File.Copy(filePath, dstFile);
                    }
                    catch (Exception e)
                    {
                        Log.Error("下载教材页图片失败：" + url + "  " + e.Message);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Opens a book from a local folder; a missing folder is ignored. Any construction failure
        /// is replaced by a generic exception with a fixed message, and the inner exception is
        /// dropped.
        /// </summary>
        public void ShowBook(string path, string chapterid = null)
        {
            if (Directory.Exists(path))
            {
                try
                {
                    ImageSource = null;
                    _tac = new TeacherAssitantCatalog(path, chapterid);
                    _reader = new TeacherAssistantReader(_tac);
                    _section = _tac.Section;
                }
                catch
                {
                    throw new Exception("文件已经损坏，请重新下载");
                }
                if (_reader != null)
                {
                    _reader.Scale = 1f;
                    _pagesize = _reader.Count;
                    ComboxItems = new ObservableCollection<PageComboxItem>();
                    GoComboxItems = new ObservableCollection<GoPageComboxItem>();
                    InitCombox();
                    // A reader position of 1 is shown as index 0; any other position is used
                    // directly as the list index.
                    if (_reader.CurPageNo == 1)
                    {
                        ShowFirstPage(0);
                    }
                    else
                    {
                        ShowFirstPage(_reader.CurPageNo);
                    }
                    Title = _section == null ? "" : _section.title;
                    LoadTipVis = Visibility.Collapsed;
                    if (CalalogView != null)
                    {
                        // Emptying the catalog view makes LoadListCatalog rebuild it for this book
                        // the next time the popup opens.
                        CalalogView.Catalogs.Clear();
                        CalalogView.CatalogViews.Clear();
                    }
                }
                else
                {
                    _pagesize = 0;
                }
            }
        }

        /// <summary>
        /// 从链接的地址加载教材
        /// </summary>
        /// <param name="bookid"></param>
        /// <param name="PageNum"></param>
        /// <param name="IsNextPage">是否是进入下一页，为空时不播放翻页动画</param>
        public void ShowBookPageFromNetwork(string bookid, int PageNum, bool? IsNextPage)
        {
            CloseAllErrorTip();

            // The page's label, not its index, names both the cache folder and the file. Page 12
            // is stored as books\{bookid}\12\12.jpg.
            var sPageNum = GoComboxItems[PageNum].ShowNo;

            var filePath = Path.Combine(BookBasePath, @"Users\PreBook\books", bookid, sPageNum,( sPageNum+ ".jpg"));
            var oldFilePath = Path.Combine(BookBasePath, @"Users\PreBook\Users", userid, "books", bookid, sPageNum, (sPageNum + ".jpg"));

            bool isExistsNew = File.Exists(filePath);
            bool isExistsOld = File.Exists(oldFilePath);
            // Cache hit: prefer the new layout and convert an old-layout file when needed. If
            // conversion fails or the image cannot be created, the method falls through to the
            // network path.
            if (isExistsNew || isExistsOld)
            {
                var isTransformFlag = false;
                if (!isExistsNew)
                {
                    if (isExistsOld)
                    {
                        isTransformFlag = TransformOldBookPage(oldFilePath, filePath);
                    }
                }
                if ((!isExistsNew && isExistsOld && isTransformFlag) || isExistsNew)
                {
                    if (ImageSource != null)
                    {
                        ImageSourceForAnimation = ImageSource.Clone();
                    }
                    BitmapSource imageSource = CreateBitmapImageFromFile(filePath);
                    if (imageSource != null)
                    {
                        ImageSource = imageSource;
                        if (IsNextPage == true && IsNextPage != null)//下一页动画，图片在上一张位置，然后在转换到下一张
                        {
                            // Setting the flag true and then immediately false raises two
                            // notifications. The view sees a rising edge and can start its
                            // animation each time, even when the page before was also animated.
                            IsBeginNextAnimation = true;
                            IsBeginNextAnimation = false;
                        }
                        else if (IsNextPage == false && IsNextPage != null)
                        {
                            IsBeginPreAnimation = true;
                            IsBeginPreAnimation = false;
                        }
                        PageImageLoadTipVis = Visibility.Collapsed;
                        return;
                    }
                }
            }

            // Offline: in-flight downloads are cancelled and connectivity polling starts. The
            // timer's tick later retries the current page.
            if (!IsNetWorking.IsConectNet)
            {
                ClearAllDownloadThread();
                StartCheckNetwork();
                return;                
            }
            // Only one page should be downloading at a time, so every in-flight download is
            // cancelled before the new page's info is requested.
            ClearAllDownloadThread();
            PageImageLoadTipVis = Visibility.Visible;
            // The third argument is the shape the response is deserialized into. The callback
            // receives the error and that model, with a 10-second timeout, and runs on
            // CurrentDispatcher.
            JsonPsotSerialize.BeginInvoke(
                  QueryPageInfo,
                  new { BookId = bookid, PageNo = sPageNum },
                  new { result = "", resultDesc = "", data = new PageInfoJson() },
                  (ee, mm) =>
              {
                  if (mm != null && mm.result == "000000" && mm.data != null)
                  {
                      // Ignores the answer if the user has moved to another page in the meantime.
                      // That page has made its own request.
                      if (sPageNum == GoComboxItems[PageNo].ShowNo)
                      {
                          lock (downloadThreadDic)
                          {
                              // The condition amounts to "no entry for this page label yet", so
                              // two quick requests for the same page start only one download.
                              if (downloadThreadDic.Keys.Count == 0 || !(downloadThreadDic.Keys.Count > 0 && downloadThreadDic.Keys.FirstOrDefault(x => x.pageno == sPageNum) != null))
                              {
                                  // The expected byte count comes from ImageSize.
                                  // DownloadPageImage promotes the temp file only when exactly
                                  // this many bytes arrive.
                                  var dpip = new DownloadPageImageParm() { url = mm.data.PageImageUrl, bookid = bookid, pageno = sPageNum, filesize = long.Parse(mm.data.ImageSize), isbreak = false, IsNextPage = IsNextPage };
                                  var parmThread = new Thread(DownloadPageImage) { IsBackground = true };
                                  downloadThreadDic[dpip] = parmThread;
                                  parmThread.Start(dpip);
                              } 
                          }
                      }
                  }
                  else
                  {
                      if (ee != null)
                      {
                          Log.Error("获取教材页面图片信息时失败：" + ee.Message + "   接口为:\r" + QueryPageInfo + (new { BookId = bookid, PageNo = sPageNum }).ToString());
                      }
                      else if (mm.result != "000000")
                      {
                          Log.Error("获取教材页面图片信息时失败：" + mm.resultDesc);
                      }
                      // Both an exception and a non-success result code show the server error tip.
                      // The cause is logged first.
                      ServerErrorVis = Visibility.Visible;
                  }
              }, 10000, CurrentDispatcher);
        }

        /// <summary>
        /// 将旧版本的sec类型的教材页面图片转换为新的图片类型
        /// </summary>
        /// <param name="oldPageImagePath"></param>
        /// <param name="newPageImagePath"></param>
        /// <returns></returns>
        private bool TransformOldBookPage(string oldPageImagePath, string newPageImagePath)
        {
            // Decrypts an old-layout page file with DES. The key and IV are the first and second 8
            // bytes of the 20-byte SHA-1 hash of this fixed string, encoded with Encoding.Default
            // (the system ANSI code page). The decrypted bytes are decoded as an image and saved
            // to the new path. A missing file or any failure returns false after closing the
            // opened streams.
            var key = "OLD_PAGE_KEY_PLACEHOLDER";
            if (!File.Exists(oldPageImagePath))
            {
                return false;
            }
            FileStream fileStream = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            try
            {
                fileStream = File.OpenRead(oldPageImagePath);
                byte[] buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, (int)fileStream.Length);
                fileStream.Close();

                SHA1Managed sha1 = new SHA1Managed();
                byte[] sha1bytes = sha1.ComputeHash(Encoding.Default.GetBytes(key));
                DESCryptoServiceProvider desc = new DESCryptoServiceProvider
                {
                    Key = sha1bytes.Take(8).ToArray(),
                    IV = sha1bytes.Skip(8).Take(8).ToArray()
                };

                memoryStream = new MemoryStream();
                cryptoStream = new CryptoStream(memoryStream, desc.CreateDecryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(buffer, 0, buffer.Length);
                // FlushFinalBlock processes the last block and removes the padding; without it the
                // decrypted image would be cut short.
                cryptoStream.FlushFinalBlock();
                memoryStream.Position = 0;

                Bitmap Image = new Bitmap(memoryStream);

                string newPageImagePathDir = Path.GetDirectoryName(newPageImagePath);
                if (!Directory.Exists(newPageImagePathDir))
                {
                    Directory.CreateDirectory(newPageImagePathDir);
                }

                Image.Save(newPageImagePath);

                memoryStream.Close();
                cryptoStream.Close();
            }
            catch (Exception)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                }
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
                return false;
            }
            return true;

        }

        public void ClearAllDownloadThread()
        {
            // Entries are collected first and removed after the loop, because removing keys from a
            // Dictionary while enumerating it throws. Threads are not stopped here: isbreak makes
            // each download loop exit at its next chunk, and that thread then deletes its temp
            // file.
            var toRemeve = new List<DownloadPageImageParm>();
            lock (downloadThreadDic)
            {
                foreach (var td in downloadThreadDic)
                {
                    if (td.Key != null)
                    {
                        td.Key.isbreak = true;
                        if (td.Key.filestream != null)
                        {
                            td.Key.filestream.Close();
                            td.Key.filestream = null;
                        }
                        toRemeve.Add(td.Key);
                    }
                }
                foreach (var td in toRemeve)
                {
                    downloadThreadDic.Remove(td);
                }
            }   
        }

        /// <summary>
        /// 多线程下载教材页面图片
        /// </summary>
        /// <param name="parm"></param>
        private void DownloadPageImage(object parm)
        {
            // Runs on its own background thread with a DownloadPageImageParm. The body is streamed
            // in 10240-byte chunks into {page}_temp.jpg until Read returns 0 or isbreak is set.
            HttpWebRequest request = null;
            WebResponse response = null;
            Stream stream = null;
            Stream localstream = null;
            Stream loadfilestream = null;
            try
            {
                DownloadPageImageParm dpip = (parm as DownloadPageImageParm);
                string filedir = Path.Combine(BookBasePath, @"Users\PreBook\books", dpip.bookid, dpip.pageno);
                if (!Directory.Exists(filedir))
                    Directory.CreateDirectory(filedir);
                string filePath = Path.Combine(filedir, (dpip.pageno + ".jpg"));
                string filePathTemp = Path.Combine(filedir, (dpip.pageno + "_temp.jpg"));
                localstream = new FileStream(filePathTemp, FileMode.OpenOrCreate, FileAccess.Write);
                // Start position 0 sends no Range header, so the full image body is requested.
                loadfilestream = this.CreateStream(dpip.url, 0, dpip.filesize, ref request, ref response);
                int pack = 10240;
                byte[] buff = null;
                long receiveLength = 0;
                long fileSize = dpip.filesize;
                if (pack > 0)
                {
                    int readLength = 0;
                    do
                    {
                        if (dpip.isbreak)
                        {
                            break;
                        }
                        readLength = 0;
                        buff = new byte[pack];
                        readLength = loadfilestream.Read(buff, 0, pack);
                        localstream.Write(buff, 0, readLength);
                        receiveLength += readLength;
                    } while (readLength > 0);

                }
                localstream.Close();
                loadfilestream.Close();

                // A cancelled download deletes its partial temp file, drops its dictionary entry
                // and skips the UI update.
                if (dpip.isbreak)
                {
                    System.IO.File.Delete(filePathTemp);
                    lock (downloadThreadDic)
                    {
                        if (downloadThreadDic.ContainsKey(parm as DownloadPageImageParm))
                        {
                            downloadThreadDic.Remove(parm as DownloadPageImageParm);
                        }
                    }
                    return;
                }
                // The temp file becomes the cached page only when the byte count matches the size
                // from the page-info query. The copy overwrites any existing file.
                if (System.IO.File.Exists(filePathTemp) && dpip.filesize == receiveLength)
                {
                    System.IO.File.Copy(filePathTemp, filePath, true);
                    System.IO.File.Delete(filePathTemp);
                    lock (downloadThreadDic)
                    {
                        if (downloadThreadDic.ContainsKey(parm as DownloadPageImageParm))
                        {
                            downloadThreadDic.Remove(parm as DownloadPageImageParm);
                        }
                    }

                }
                // The UI update is marshaled to the dispatcher and applied only if this page is
                // still the current one. Otherwise the cached file is used the next time that page
                // is opened.
                CurrentDispatcher.BeginInvoke(new Action(() =>
                  {
                      if (dpip.pageno == GoComboxItems[PageNo].ShowNo)
                      {
                          PageImageLoadTipVis = Visibility.Collapsed;
                          if (ImageSource != null)
                          {
                              ImageSourceForAnimation = ImageSource.Clone();
                          }
                          ImageSource = CreateBitmapImageFromFile(filePath);
                          if (dpip.IsNextPage == true && dpip.IsNextPage != null)//下一页动画，图片在上一张位置，然后在转换到下一张
                          {
                              IsBeginNextAnimation = true;
                              IsBeginNextAnimation = false;
                          }
                          else if (dpip.IsNextPage == false && dpip.IsNextPage != null)
                          {
                              IsBeginPreAnimation = true;
                              IsBeginPreAnimation = false;
                          }
                          dpip.filestream = stream;
                      }
                  }));
            }
            catch (Exception e)
            {
                if (localstream != null)
                {
                    localstream.Close();
                }
                if (loadfilestream != null)
                {
                    loadfilestream.Close();
                }
                lock (downloadThreadDic)
                {
                    if (downloadThreadDic.ContainsKey(parm as DownloadPageImageParm))
                    {
                        downloadThreadDic.Remove(parm as DownloadPageImageParm);
                    }
                } 
                Log.Error("翻页时下载教材页面图片失败：" + e);
                ServerErrorVis = Visibility.Visible;
            }
        }

        /// <summary>
        /// 创建图片
        /// </summary>
        /// <param name="filepath">图片文件路径</param>
        /// <returns></returns>
        private BitmapImage CreateBitmapImageFromFile(string filepath)
        {
            // Decodes the file at the nominal page size, so every page image has the same
            // dimensions whatever its source resolution.
            var size = new System.Windows.Size((int)baseWidth, (int)baseHeight);
            return Utils.PathToBitmapImage(filepath, size);
        }

        /// <summary>
        /// 创建Web请求
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="lg">认证名</param>
        /// <param name="pw">密码</param>
        /// <param name="domain">域名</param>
        /// <returns>WebRequest</returns>
        public WebRequest GetRequest(string url, string lg = null, string pw = null, string domain = null)
        {
            // Uses a 10-second timeout. Credentials are attached only when both the login and the
            // password are non-empty.
            WebRequest request = WebRequest.Create(url);
            request.Timeout = 10000;
            if (!String.IsNullOrEmpty(lg) && !String.IsNullOrEmpty(pw))
                request.Credentials = new NetworkCredential(lg, pw, domain);
            return request;
        }

        /// <summary>
        /// The request and response are handed back through ref, and the caller closes the returned
        /// stream. A non-zero initialPosition adds a Range header, open-ended when endPosition is
        /// 0. Both positions are cast to int.
        /// </summary>
        public Stream CreateStream(string url, long initialPosition, long endPosition, ref HttpWebRequest request, ref System.Net.WebResponse response)
        {
            request = (HttpWebRequest)GetRequest(url, null, null, null);
            request.Referer = url;
            request.Method = "GET";
            request.Timeout = 10000;
            request.ReadWriteTimeout = 10000;
            request.ContentType = "application/octet-stream";
            request.Accept =
               "image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/xaml+xml, application/vnd.ms-xpsdocument, application/x-ms-xbap, application/x-ms-application, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
            request.AllowAutoRedirect = true;
            if (initialPosition != 0)
            {
                if (endPosition == 0) request.AddRange((int)initialPosition);
                else request.AddRange((int)initialPosition, (int)endPosition);
            }
            response = (HttpWebResponse)request.GetResponse();
            return response.GetResponseStream();
        }

        private bool _isCatalogLoaded;
        public bool IsCatalogLoaded
        {
            get
            {
                return _isCatalogLoaded;
            }
            set
            {
                // No change check: every set notifies MainBodyVis. The flag also decides whether a
                // retry reloads the catalog or just the current page.
                _isCatalogLoaded = value;
                MainBodyVis = _isCatalogLoaded ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Saves the book, chapter and user ids for later retries, then hides the main body until
        /// the catalog is loaded.
        /// </summary>
        public void ShowBookCatalogFromNetwork(string bookid, string chapterid, string userid, System.Windows.Threading.Dispatcher dispatcher = null)
        {
            CloseAllErrorTip();
            this.bookid = bookid;
            this.userid = userid;
            this.chapterid = chapterid;
            IsCatalogLoaded = false;

            string filePath = Path.Combine(BookBasePath, @"Users\PreBook\books", bookid, (bookid + ".json"));
            string fileDir = System.IO.Path.GetDirectoryName(filePath);
            // Offline: use the cached catalog JSON when present, otherwise start polling. Any
            // parse or build failure also starts polling, so the next tick retries online.
            if (!IsNetWorking.IsConectNet)
            {
                if (File.Exists(filePath))
                {
                    StopCheckNetwork();
                    string json = "";
                    try
                    {
                        json = Encoding.Default.GetString(File.ReadAllBytes(filePath));
                        var model = JsonConvert.DeserializeAnonymousType(json, new { result = "", resultDesc = "", ebookName = "", suffixUrl = "", data = new List<CatalogJson>() });
                        _section = new Section();
                        GetSection(model.data, _section);

                        InitCombox();
                        bookwin.windowTitle.Text = "引用教材：" + model.ebookName;
                        UrlHead = model.suffixUrl;
                        _pagesize = GoComboxItems.Count;
                        // The start page defaults to "1". A catalog entry whose ChapterId matches
                        // supplies its StartExecuteCode instead, and PageNo becomes the index of
                        // the item with that label. For example, code "12" selects the item
                        // labeled "12".
                        var defaultCode = "1";
                        foreach (var item in model.data)
                        {
                            if (item.ChapterId == chapterid)
                            {
                                defaultCode = item.StartExecuteCode;
                                break;
                            }
                        }
                        PageNo = GoComboxItems.IndexOf(GoComboxItems.FirstOrDefault(x => x.ShowNo == defaultCode));
                        IsCatalogLoaded = true;
                        ShowBookPageFromNetwork(bookid, PageNo, null);
                        GoPageChange();
                    }
                    catch (Exception e)
                    {
                        StartCheckNetwork();
                        Log.Error("从文件加载教材目录失败" + e);
                    }
                }
                else
                {
                    ClearAllDownloadThread();
                    StartCheckNetwork();
                }
                return;
            }

            // Online path. The callback runs on the given dispatcher, hides the loading tip and
            // handles three outcomes. Success with data caches and builds the catalog. Success
            // with no data shows the no-book tip. Anything else shows the server error tip.
            LoadTipVis = Visibility.Visible;
            JsonPsotSerialize.BeginInvoke(
                   QueryCatalog,
                   new { BookId = bookid },
                   new { result = "", resultDesc = "", ebookName = "", suffixUrl = "", data = new List<CatalogJson>() },
                   (e, m) =>
                   {
                       LoadTipVis = Visibility.Collapsed;
                       if (m != null && m.result == "000000" && m.data != null && m.data.Count > 0)
                       {
                           // The response is cached with Encoding.Default, the same encoding the
                           // offline branch reads with. A failed write is only logged and does not
                           // stop the catalog from being shown.
                           FileStream fileStream = null;
                           try
                           {
                               if (!Directory.Exists(fileDir))
                               {
                                   Directory.CreateDirectory(fileDir);
                               }
                               fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                               string jsonStr = JsonConvert.SerializeObject(m);
                               byte[] data = Encoding.Default.GetBytes(jsonStr);
                               fileStream.Write(data, 0, data.Length);
                               fileStream.Close();
                           }
                           catch (Exception s)
                           {
                               if (fileStream != null)
                               {
                                   fileStream.Close();
                               }
                               Log.Error("保存教材目录失败" + s);
                           }

                           _section = new Section();
                           GetSection(m.data, _section);

                           InitCombox();
                           bookwin.windowTitle.Text = "引用教材：" + m.ebookName;
                           UrlHead = m.suffixUrl;
                           _pagesize = GoComboxItems.Count;
                           var defaultCode = "1";
                           foreach (var item in m.data)
                           {
                               if (item.ChapterId == chapterid)
                               {
                                   defaultCode = item.StartExecuteCode;
                                   break;
                               }
                           }
                           PageNo = GoComboxItems.IndexOf(GoComboxItems.FirstOrDefault(x => x.ShowNo == defaultCode));
                           IsCatalogLoaded = true;
                           ShowBookPageFromNetwork(bookid, PageNo, null);
                           GoPageChange();
                       }
                       else if (m != null && m.result == "000000")
                       {
                           NoBookVis = Visibility.Visible;
                       }
                       else
                       {
                           if (e != null)
                           {
                               Log.Error("获取教材目录信息时失败：" + e.Message + "   接口为：\r" + QueryCatalog + (new { BookId = bookid }).ToString());
                           }
                           else if (m.result != "000000")
                           {
                               Log.Error("获取教材页面图片信息时失败：" + m.resultDesc);
                           }
                           ServerErrorVis = Visibility.Visible;
                       }

                   }, 10000, dispatcher);
        }

        /// <summary>
        /// Rebuilds the tree from the flat list by matching ParentId; top-level items have ParentId
        /// "0". For example, items 1 (parent 0) and 2 (parent 1) give root, then 1, then 2.
        /// Children are attached before the node joins its parent. int.Parse throws FormatException
        /// on non-numeric page codes.
        /// </summary>
        private void GetSection(List<CatalogJson> data, Section section, string parentId = "0")
        {
            foreach (var item in data.FindAll(x => x.ParentId == parentId))
            {
                var s = new Section()
                {
                    title = item.Name,
                    end = int.Parse(item.EndExecuteCode),
                    endNo = int.Parse(item.EndExecuteCode),
                    start = int.Parse(item.StartExecuteCode),
                    startNo = int.Parse(item.StartExecuteCode)
                };
                GetSection(data, s, item.ChapterId);
                section.Sections.Add(s);
            }
        }

        public void AutoToWindow(double width, double height, bool widthAuto = true, bool heightAuto = true)
        {
            // Both flags false gives a scale of 1 and leaves the three auto flags unchanged. When
            // only one side fits, its flag alone is set; when both are true, the combined flag
            // alone is set.
            ScalnXY = GetBaseScaln(width, height, widthAuto, heightAuto);
            if (widthAuto && !heightAuto)
            {
                IsWidthAuto = true;
                IsHeightAuto = false;
                IsWidthHeightAuto = false;
            }
            else if (heightAuto && !widthAuto)
            {
                IsWidthAuto = false;
                IsHeightAuto = true;
                IsWidthHeightAuto = false;
            }
            else if (heightAuto)
            {
                if (widthAuto)
                {
                    IsWidthAuto = false;
                    IsHeightAuto = false;
                    IsWidthHeightAuto = true;
                }
            }
        }

        /// <summary>
        /// Fits the nominal page into the given area. Width-only gives width/1050, height-only
        /// gives height/1485, and both take the smaller ratio. For example, 525 x 1485 gives
        /// min(0.5, 1) = 0.5.
        /// </summary>
        public double GetBaseScaln(double width, double height, bool widthAuto = true, bool heightAuto = true)
        {
            if (baseWidth == 0 || baseHeight == 0)
            {
                return 1;
            }
            if (widthAuto && !heightAuto)
            {
                return width / baseWidth;
            }
            else if (!widthAuto && heightAuto)
            {
                return height / baseHeight;
            }
            else if (widthAuto && heightAuto)
            {
                return Math.Min(width / baseWidth, height / baseHeight);
            }
            return 1;
        }

        #region
        public void Dispose()
        {
            // Cancels any active screenshot and detaches this object's handlers from it, so the
            // screenshot object no longer calls back into this view model.
            if (_currentScreenShot != null)
            {
                _currentScreenShot.Cancle();
                _currentScreenShot.GetSreenCaputre -= this.GetSreenCaputre;
                _currentScreenShot.CancleCaputre -= this.CancleCaputre;
                _currentScreenShot.ShowHiddenBackImage -= this.ShowHiddenBackImage;
                _currentScreenShot = null;
            }
        }
        #endregion
    }
}
