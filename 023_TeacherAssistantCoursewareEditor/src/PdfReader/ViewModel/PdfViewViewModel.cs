/*
 * A reader window's view model that shows one rendered page at a time, from a PDF file path or
 * from a catalog-backed reader, through a shared BitmapReader. Each constructor opens the reader,
 * builds two page-label lists from the Section tree and binds the commands. Navigation runs the
 * reader call off the UI thread through AsyLoading, and SetViewBitmap marshals the bitmap back to
 * the dispatcher. GoPageChange then derives PageNo and the arrow images, and the PageNo and
 * SelectGoPageNo setters keep the go-to dropdown in step, which can itself trigger GoPageCommand.
 * Extraction hands a file name to GetBitMaps subscribers after disposing the reader.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.BookReader.ImgReader;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Core;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;
using TeacherAssistant.CoursewareEditor.BookReader.ScreenShot;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.ViewModel
{
    public class PdfViewViewModel : ObservableObject
    {
        /// <summary>
        /// Raised on the UI thread by SentBitMapToParent with the name returned by extraction; by
        /// then the reader has already been disposed.
        /// </summary>
        public event Action<string> GetBitMaps;

        private PageComboxItem _SelectPage;
        private GoPageComboxItem _SelectGoPageNo;
        /// <summary>
        /// Either a Core.PdfReader or a TeacherAssistantReader; stays null when the file or book is
        /// absent, and in that case only CloseCommand is bound.
        /// </summary>
        private BitmapReader reader;
        /// <summary>
        /// Page count taken from reader.Count; it bounds the typed page number, catalog thumbnails,
        /// arrow visibility and catalog jumps.
        /// </summary>
        private int pagesize;
        private bool _isPopupShow;
        private string _pageShow = "0";
        private BitmapSource _pdfBitmapSource;
        private string _interstitialName = "全屏";
        private int _pageNo;
        private BitmapSource _rightBitmapSource;
        private BitmapSource _leftBitmapSource;
        /// <summary>
        /// Backs Scaln, the zoom the user sees.
        /// </summary>
        private double _scaln = 1;
        /// <summary>
        /// In vector mode, the reciprocal of the scale the reader last rendered at, so scaln *
        /// _scaln is the display transform still needed; e.g. rendered at 2 gives 0.5, and zooming
        /// to 2.5 gives ScalnXY 1.25 until ScalnPdf re-renders.
        /// </summary>
        private double scaln = 1;
        private double _scalnXy = 1;
        /// <summary>
        /// Scaln saved on entering full screen and restored on leaving it.
        /// </summary>
        private double _scale = 1;
        private string _pdfPath;
        private Section _section;
        private Window win;
        private string _title = "阅读器";
        /// <summary>
        /// Set only by the catalog constructor; SentBitMapToParent checks it to choose between
        /// catalog and PDF extraction.
        /// </summary>
        private readonly TeacherAssitantCatalog _tac;
        private bool _isVector;

        /// <summary>
        /// Picks which family of behavior codes is queued for close, navigation and catalog jumps
        /// ("JCYD-" when true, "YYJC-" otherwise).
        /// </summary>
        public bool IsStoreOpen = false;

        private PdfCalalogViewModel _calalogView;

        public BitmapSource LeftBitmapSource
        {
            get { return _leftBitmapSource; }
            set
            {
                _leftBitmapSource = value;
                Notify("LeftBitmapSource");
            }
        }
        public BitmapSource RightBitmapSource
        {
            get
            {
                return _rightBitmapSource;
            }
            set
            {
                _rightBitmapSource = value;
                Notify("RightBitmapSource");
            }
        }
        public BitmapSource PdfBitmapSource
        {
            get
            {
                return _pdfBitmapSource;
            }
            set
            {
                _pdfBitmapSource = value;
                Notify("PdfBitmapSource");
            }
        }
        public string InterstitialName
        {
            get
            {
                return _interstitialName;
            }
            set
            {
                _interstitialName = value;
                Notify("InterstitialName");
            }
        }
        /// <summary>
        /// In vector mode the display transform is scaln times the new zoom, because the bitmap
        /// already carries the last rendered scale; otherwise the reader renders at 1.0, so the
        /// view transform alone does the zooming and equals the value.
        /// </summary>
        public double Scaln
        {
            get { return _scaln; }
            set
            {
                _scaln = value;
                Notify("Scaln");

                if (_isVector)
                {
                    this.ScalnXY = scaln * _scaln;
                }
                else
                {
                    this.ScalnXY = value;
                }
            }
        }
        public double ScalnXY
        {
            get { return _scalnXy; }
            set
            {
                _scalnXy = value;
                Notify("ScalnXY");
            }
        }
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                Notify("Title");
            }
        }
        public ObservableCollection<PageComboxItem> ComboxItems { get; set; }
        public ObservableCollection<GoPageComboxItem> GoComboxItems { get; set; }
        public PdfCalalogViewModel CalalogView
        {
            get { return _calalogView; }
            set
            {
                _calalogView = value;
                Notify("CalalogView");
            }
        }
        public bool IsPopupShow
        {
            get
            {
                return _isPopupShow;
            }
            set
            {
                if (_isPopupShow != value)
                {
                    _isPopupShow = value;
                    Notify("IsPopupShow");
                }
            }
        }
        /// <summary>
        /// Only a real change maps the 1-based page to its label through the section and re-syncs
        /// the dropdown; with no section PageShow keeps its old label and the dropdown is matched
        /// against that.
        /// </summary>
        public int PageNo
        {
            get
            {
                return _pageNo;
            }
            set
            {
                if (_pageNo != value)
                {
                    _pageNo = value;
                    if (_section != null)
                    {
                        PageShow = _section.GetShowNo(value);
                    }
                    ShowSelectGoPageNo();
                }
            }
        }
        /// <summary>
        /// Holds a label (number-type prefix plus number), not a raw page; GoPageCommand converts
        /// it back with _section.GetPageNo.
        /// </summary>
        public string PageShow
        {
            get
            {
                return _pageShow;
            }
            set
            {
                _pageShow = value;
                Notify("PageShow");
            }
        }

        /// <summary>
        /// Visible while an AsyLoading job is running.
        /// </summary>
        private Visibility isbusy = Visibility.Collapsed;

        public Visibility IsBusy
        {
            get { return isbusy; }
            set
            {
                if (isbusy != value)
                {
                    isbusy = value;
                    Notify("IsBusy");
                }
            }
        }

        /// <summary>
        /// Choosing a new item syncs SelectPage by page number and, if its label differs from
        /// PageShow, copies the label and runs GoPageCommand; this is how the dropdown navigates.
        /// After a normal page change ShowSelectGoPageNo passes the item whose label already equals
        /// PageShow, so no second navigation follows.
        /// </summary>
        public GoPageComboxItem SelectGoPageNo
        {
            get
            {
                return _SelectGoPageNo;
            }
            set
            {
                if (_SelectGoPageNo != value)
                {
                    _SelectGoPageNo = value;
                    Notify("SelectGoPageNo");
                    if (_SelectGoPageNo != null)
                    {
                        SelectPage = ComboxItems.FirstOrDefault(x => x.No == _SelectGoPageNo.No);
                        if (PageShow != _SelectGoPageNo.ShowNo &&
                            _SelectGoPageNo.No > 0
                            && GoPageCommand != null)
                        {
                            PageShow = _SelectGoPageNo.ShowNo;
                            // Executed with a null parameter, so GoPageCommand queues its
                            // input-box code for this path.
                            GoPageCommand.Execute(null);
                        }
                    }
                }
                // This check sits outside the change guard, so every null assignment resets
                // SelectPage to the first item, including when no label matches PageShow.
                if (value == null && ComboxItems.Count > 0)
                {
                    SelectPage = ComboxItems[0];
                }
            }
        }
        public PageComboxItem SelectPage
        {
            get
            {
                return _SelectPage;
            }
            set
            {
                if (_SelectPage != value)
                {
                    _SelectPage = value;
                    Notify("SelectPage");
                }
            }
        }

        /// <summary>
        /// Finds the go-to entry whose label equals the current PageShow; when none matches, null
        /// flows into the setter and SelectPage falls back to the first item.
        /// </summary>
        private void ShowSelectGoPageNo()
        {
            var obj = GoComboxItems.FirstOrDefault(x => x.ShowNo == PageShow);
            if (obj == null)
            {
                obj = null;
            }
            SelectGoPageNo = obj;
        }

        /// <summary>
        /// These commands are created by BindComand and stay null when no reader was opened;
        /// CloseCommand alone is set in every case.
        /// </summary>
        public DelegateCommand<Popup> CalalogViewCommand { get; set; }
        public DelegateCommand<object> PrePageCommand { get; set; }
        public DelegateCommand<object> GoPageCommand { get; set; }
        public DelegateCommand<object> NextPageCommand { get; set; }
        public DelegateCommand<Button> AddCurPageCommand { get; set; }
        public DelegateCommand<string> AddSomePageCommand { get; set; }
        public DelegateCommand<Window> CloseCommand { get; set; }
        public DelegateCommand<Window> InterstitialCommand { get; set; }
        public DelegateCommand<object> SclanChangeCommand { get; set; }
        public DelegateCommand<object> ZoonInCommand { get; set; }
        public DelegateCommand<object> ZoonOutCommand { get; set; }
        public DelegateCommand<TextBox> TextChangedCommand { get; set; }
        public DelegateCommand<TextBox> PreviewKeyDownCommand { get; set; }
        public DelegateCommand<ViewScreenShot> ScreenshotCommand { get; set; }

        /// <summary>
        /// Opens a PDF file. A missing file leaves the reader, lists and commands unset with
        /// pagesize 0, and an open failure surfaces as a new exception whose message asks the user
        /// to download the file again.
        /// </summary>
        public PdfViewViewModel(Window window, string pdfPath, Section section)
        {
            if (File.Exists(pdfPath))
            {
                try
                {
                    reader = new Core.PdfReader(pdfPath);
                }
                catch (Exception)
                {
                    throw new Exception("文件已经损坏，请重新下载");
                }

                if (reader != null)
                {
                    _pdfPath = pdfPath;
                    reader.Scale = 1.0F;
                    pagesize = reader.Count;
                    win = window;
                    _section = section;
                    ComboxItems = new ObservableCollection<PageComboxItem>();
                    GoComboxItems = new ObservableCollection<GoPageComboxItem>();
                    // InitCombox needs _section and both collections in place, and BindComand
                    // follows so the commands see a ready model.
                    InitCombox();
                    BindComand();
                }
                else pagesize = 0;
            }
            // Disposes the reader, closes the window passed as parameter, then queues the close
            // behavior code.
            CloseCommand = new DelegateCommand<Window>(p =>
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                p.Close();
                if (IsStoreOpen)
                {
                    MessageQueueManage.MessageQueue("JCYD-BC014");
                }
                else
                {
                    MessageQueueManage.MessageQueue("YYJC-BC011");
                }
            });
        }


        /// <summary>
        /// Catalog-backed variant: starts at page index 0 and takes the window title from the
        /// catalog section's title.
        /// </summary>
        public PdfViewViewModel(Window window, TeacherAssitantCatalog tac)
        {
            _isVector = false;
            _tac = tac;
            if (tac.ExistsBook)
            {
                try
                {
                    reader = new TeacherAssistantReader(tac);
                    reader.CurPageNo = 0;
                }

                catch (Exception)
                {
                    throw new Exception("文件已经损坏，请重新下载");
                   
                }

                if (reader != null)
                {
                    reader.Scale = 1.0F;
                    pagesize = reader.Count;
                    win = window;
                    _section = tac.Section;
                    ComboxItems = new ObservableCollection<PageComboxItem>();
                    GoComboxItems = new ObservableCollection<GoPageComboxItem>();
                    InitCombox();
                    Title = this._section.title;
                    BindComand();
                }
                else pagesize = 0;
            }
            CloseCommand = new DelegateCommand<Window>(p =>
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                p.Close();
                if (IsStoreOpen)
                {
                    MessageQueueManage.MessageQueue("JCYD-BC014");
                }
                else
                {
                    MessageQueueManage.MessageQueue("YYJC-BC011");
                }
            });
        }

        /// <summary>
        /// 初始化页码下拉
        /// </summary>
        private void InitCombox()
        {
            // Enumerates pages of the section's direct children only, each page j from start to
            // end inclusive, labelled numberType plus startNo + (j - start). E.g. a child with
            // start 5, end 7, startNo 1 and prefix "P" yields pages 5, 6, 7 labelled P1, P2, P3.
            if (_section != null)
            {
                // Computed once so every go-to entry carries the same total.
                var ntotal = this.GetTotal();
                this.ComboxItems.Clear();
                this.GoComboxItems.Clear();
                for (int i = 0, l = _section.Sections.Count; i < l; i++)
                {
                    var section = _section.Sections[i];
                    for (int j = section.start, m = section.end; j <= m; j++)
                    {
                        ComboxItems.Add(new PageComboxItem() { No = j, ShowNo = string.Format("{0}{1}", section.numberType, (section.startNo + j - section.start)) });
                        GoComboxItems.Add(new GoPageComboxItem
                        {
                            No = j,
                            ShowNo = string.Format("{0}{1}", section.numberType, (section.startNo + j - section.start)),
                            Total = ntotal
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Total shown beside go-to entries: the endNo of the last child section as text, or an
        /// empty string with no section or no children.
        /// </summary>
        private string GetTotal()
        {
            if (this._section != null)
            {
                var slist = _section.Sections;
                if (slist != null && slist.Count > 0)
                {
                    return slist[slist.Count - 1].endNo.ToString();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Must run on the UI thread, since it sets bound properties and creates images;
        /// SetViewBitmap and CancleCaputre call it there.
        /// </summary>
        private void GoPageChange()
        {
            // CurPageNo is 0-based while PageNo is 1-based.
            PageNo = reader.CurPageNo + 1;

            if (pagesize > 0)
            {
                if (PageNo < 2)
                {
                    LeftBitmapSource = null;
                }
                else
                {
                    LeftBitmapSource = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/left.png", UriKind.RelativeOrAbsolute));
                }
                // The right arrow hides only on the last page of a multi-page document; e.g.
                // pagesize 10 and CurPageNo 9 give PageNo 10 and hide it, while a one-page
                // document keeps it visible.
                if (pagesize == PageNo && pagesize > 1)
                {
                    RightBitmapSource = null;
                }
                else
                {
                    RightBitmapSource = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/right.png", UriKind.RelativeOrAbsolute));
                }
            }
        }
        /// <summary>
        /// Called from worker threads; Invoke blocks until the dispatcher has shown the bitmap, so
        /// an AsyLoading job finishes only after the page is displayed. Any exception is swallowed
        /// and the view keeps its old page.
        /// </summary>
        private void SetViewBitmap(Bitmap bitmap, bool size = false)
        {
            try
            {
                var f = System.Windows.Application.Current.Dispatcher;
                f.Invoke(new Action(() =>
                {
                    // A true size flag means the bitmap was re-rendered at the target scale, so no
                    // extra view transform is wanted.
                    if (size)
                    {
                        ScalnXY = 1.0;
                    }
                    PdfBitmapSource = GetImageSource(bitmap);
                    GoPageChange();
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception)
            { }
        }
        private BitmapSource GetImageSource(Bitmap bitmap)
        {
            return BitmapReader.GetImageSource(bitmap);
        }
        /// <summary>
        /// 加载列表目录
        /// </summary>
        private void LoadListCatalog()
        {
            // Runs on the background thread started by CalalogViewCommand; a catalog that already
            // has both lists filled is reused and only its loading tip is hidden.
            if (CalalogView != null
                && CalalogView.CatalogViews != null
                && CalalogView.Catalogs != null
                && CalalogView.CatalogViews.Count != 0
                && CalalogView.Catalogs.Count != 0)//不创建新的，否则会抢导航资源
            {
                CalalogView.LoadTipVis = Visibility.Collapsed;
                return;
            }
            if (_section != null)//所有目录
            {
                var cvs = new List<CatalogView>();
                var cls = new List<Catalog>();
                // When no child has children of its own, thumbnails come from the root's direct
                // children under the root title; otherwise from each child's children under that
                // child's title.
                if (ShowSecendChaper())
                {
                    cvs = this.GetCatalogView(_section);
                }
                else
                {
                    for (int i = 0, l = _section.Sections.Count; i < l; i++)
                    {
                        cvs.AddRange(GetCatalogView(_section.Sections[i]));
                    }
                }
                // The text catalog covers the whole tree, indented per level.
                cls.AddRange(GetCatalogs(_section, ""));

                List<Catalog> cs = null;
                List<CatalogView> views = null;
                // The lists are created on the dispatcher; later queued actions at the same
                // priority run after this one in order, so they find cs and views already created.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    cs = new List<Catalog>();
                    foreach (var c in cls)
                    {
                        cs.Add(new Catalog { Image = c.Image, No = c.No, ShowNo = c.ShowNo, Title = c.Title });
                    }
                    views = new List<CatalogView>();
                }));
                foreach (var item in cvs)
                {
                    // Each thumbnail is copied out as JPEG bytes so the UI thread can build its
                    // own BitmapImage rather than use an object made on this worker thread.
                    var encoder = new JpegBitmapEncoder();
                    // Entries without a thumbnail (start page beyond pagesize) are left out of the
                    // thumbnail list entirely.
                    if (item.Image == null) continue;
                    encoder.Frames.Add(BitmapFrame.Create(item.Image)); encoder.QualityLevel = 100; var bit = new byte[0];
                    using (MemoryStream ms = new MemoryStream())
                    {
                        encoder.Save(ms);
                        bit = ms.ToArray();
                        ms.Close();
                    }
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var cv = new CatalogView
                        {
                            GoPage = item.GoPage,
                            GroupTitle = item.GroupTitle,
                            No = item.No,
                            ShowNo = item.ShowNo,
                            Title = item.Title
                        };
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = new MemoryStream(bit);
                        image.EndInit();
                        cv.Image = image;
                        views.Add(cv);

                    }));
                }
                // Queued after every per-thumbnail action, so the view model is built once views
                // is filled.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    CalalogView = new PdfCalalogViewModel(cs, views);
                }));
            }
            else
            {
                // With no section an empty catalog is still created so the command binding below
                // has a target.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CalalogView = new PdfCalalogViewModel();
                }));//强制创建目录
            }
            // Queued last so CalalogView is already assigned when the jump command and tip are
            // set.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CalalogView.GoPage = new DelegateCommand<ListBox>(this.GoPage);
                CalalogView.LoadTipVis = Visibility.Collapsed;
            }));
        }
        /// <summary>
        /// 是否显示二级目录
        /// </summary>
        /// <returns></returns>
        private bool ShowSecendChaper()
        {
            // True when no child section has subsections, including when there is no section; a
            // single child with subsections makes it false.
            if (_section != null)
            {
                for (int i = 0, l = _section.Sections.Count; i < l; i++)
                {
                    if (_section.Sections[i].Sections.Count > 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 获取仅仅是目录的数据
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private List<Catalog> GetCatalogs(Section section, string spit)
        {
            // Depth-first, parent before children; a section with start <= 0 is not listed itself
            // but its children still are, each level adding one space to the title prefix. E.g.
            // root start 0 skipped, child "Unit 1" becomes " Unit 1", a grandchild gets two
            // spaces.
            var cs = new List<Catalog>();
            if (section.start > 0)
            {
                cs.Add(new Catalog
                {
                    Title = string.Format("{0}{1}", spit, section.title),
                    No = section.start,
                    ShowNo = string.Format("{0}{1}", section.numberType, section.startNo)
                });
            }
            for (int i = 0, l = section.Sections.Count; i < l; i++)
            {
                cs.AddRange(GetCatalogs(section.Sections[i], spit + " "));
            }
            return cs;
        }

        /// <summary>
        /// One entry per direct child: thumbnail of the child's start page at 0.1 scale, label
        /// built from its prefix and startNo, and a jump command.
        /// </summary>
        private List<CatalogView> GetCatalogView(Section section)
        {
            return section.Sections.Select(x =>
            new CatalogView
            {
                GroupTitle = section.title,
                Title = x.title,
                No = x.start,
                ShowNo = string.Format("{0}{1}", x.numberType, x.startNo),
                Image = GetCataLogBitmapSource(x.start),
                GoPage = new DelegateCommand<ListBox>(this.GoPage)
            }).ToList();
        }
        /// <summary>
        /// index is a 1-based page; it is shifted to the reader's 0-based index, and null comes
        /// back when there are no pages or index passes pagesize.
        /// </summary>
        private BitmapSource GetCataLogBitmapSource(int index)
        {
            if (pagesize > 0 && index <= pagesize)
            {
                return GetImageSource(reader.GetPage(index - 1,0.1F));
            }
            return null;
        }

        /// <summary>
        /// Fits the page to the given area through reader.GetBaseScaln, then reopens the page named
        /// by PageShow when it maps to a positive page and commands are bound, else the reader's
        /// current page.
        /// </summary>
        public void GetFirst(double width, double height)
        {
            if (reader != null)
            {
                if (_isVector)
                {
                    Scaln = reader.GetBaseScaln(width, height, true, true);
                    this.ScalnXY = 1.0;
                    // Records the rendered scale so later Scaln changes yield only the remaining
                    // transform.
                    scaln = 1 / Scaln;
                    reader.Scale = Convert.ToSingle(Scaln);
                }
                else
                {
                    // In raster mode the reader stays at 1.0 and the fit is done entirely by the
                    // view transform.
                    Scaln = ScalnXY = reader.GetBaseScaln(width, height, true, true);
                    reader.Scale = 1.0F;
                }
                if (!string.IsNullOrWhiteSpace(PageShow) && _section != null)
                {
                    var page = _section.GetPageNo(PageShow);
                    if (page > 0 && GoPageCommand != null)
                    {
                        SetViewBitmap(reader.GetPage(page - 1));
                        return;
                    }
                }
                SetViewBitmap(reader.GetCurrentPage());
            }
        }
        /// <summary>
        /// Same reopening logic without fitting, always rendering at scale 1; it uses _section
        /// without a null check.
        /// </summary>
        public void GetFirst()
        {
            if (reader != null)
            {
                reader.Scale = 1.0F;
                if (!string.IsNullOrWhiteSpace(PageShow))
                {
                    var page = _section.GetPageNo(PageShow);
                    if (page > 0 && GoPageCommand != null)
                    {
                        SetViewBitmap(reader.GetPage(page - 1));
                        return;
                    }
                }
                SetViewBitmap(reader.GetCurrentPage());
            }
        }
        
        /// <summary>
        /// 绑定命令
        /// </summary>
        private void BindComand()
        {
            // Shows the loading tip on an existing catalog, loads on a new background thread and
            // toggles the popup; every toggle, closing included, starts a thread.
            CalalogViewCommand = new DelegateCommand<Popup>(p =>
            {
                if (CalalogView != null)
                {
                    CalalogView.LoadTipVis = Visibility.Visible;
                }
                new Thread(LoadListCatalog) { IsBackground = true }.Start();
                IsPopupShow = !IsPopupShow;
            });
            NextPageCommand = new DelegateCommand<object>(p =>
            {
                // The behavior code is queued at once, not after the page loads.
                if (PageNo != reader.Count)
                {
                    Action func = () => SetViewBitmap(reader.GetNextPage());
                    AsyLoading(func);
                    if (IsStoreOpen)
                    {
                        //类型_业务_动作（序号）
                        MessageQueueManage.MessageQueue("JCYD-BC007");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("YYJC-BC009");
                    }
                }
            });
            PrePageCommand = new DelegateCommand<object>(p =>
            {
                if (PageNo > 1)
                {
                    Action func = () => SetViewBitmap(reader.GetPrePage());
                    AsyLoading(func);
                    if (IsStoreOpen)
                    {
                        MessageQueueManage.MessageQueue("JCYD-BC006");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("YYJC-BC008");
                    }
                }
            });

            GoPageCommand = new DelegateCommand<object>(p =>
            {
                // Converts the typed or selected label back to a 1-based page; a non-null
                // parameter marks the dropdown path and null the input box, which picks the
                // behavior code below.
                var pg = _section.GetPageNo(PageShow);
                if (!IsStoreOpen)
                {
                    if (p != null)
                    {
                        MessageQueueManage.MessageQueue("YYJC-BC007");//下拉框
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("YYJC-BC006");//输入框输入
                    }
                }
                else
                {
                    if (p != null)
                    {
                        MessageQueueManage.MessageQueue("JCYD-BC005");//下拉框
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("JCYD-BC004");//输入框输入
                    }
                }
                if (pg > 0)
                {
                    // Skips reloading when the target is already the current page.
                    if (pg != (reader.CurPageNo + 1))
                    {
                        Action func = () => SetViewBitmap(reader.GetPage(pg - 1));
                        AsyLoading(func);
                    }
                }
                else
                {
                    DialogShow.Show("页码错误", "无法识别页码，请重新确认", false);
                }
            });
            InterstitialCommand = new DelegateCommand<Window>(p =>
            {
                // Leaving full screen restores the zoom saved on entry and re-renders; entering
                // saves it and asks a PdfView window to lay itself out for full screen. Only
                // leaving queues a behavior code.
                if (p.WindowState == WindowState.Maximized)
                {
                    InterstitialName = "全屏";
                    p.WindowState = WindowState.Normal;
                    Scaln = _scale;
                    ScalnPdf();
                    MessageQueueManage.MessageQueue("JCYD-BC012");
                }
                else
                {
                    _scale = Scaln;
                    InterstitialName = "退出全屏";
                    p.WindowState = WindowState.Maximized;
                    var pv = p as PdfView;
                    if (pv != null)
                    {
                        pv.FullScreen();
                    }
                }
            });
            SclanChangeCommand = new DelegateCommand<object>(p =>
            {
                ScalnPdf();
            });
            // Zoom steps by 0.1 up to 3: above 2.9 it snaps to 3, and at exactly 3 it returns
            // without re-rendering or queuing a code. E.g. 1.25 becomes 1.3.
            ZoonInCommand = new DelegateCommand<object>(p =>
            {
                if (Scaln > 2.9)
                {
                    if (Scaln != 3)
                    {
                        Scaln = 3;
                    }
                    else return;
                }
                else
                {
                    Scaln = GetVisValue(Scaln, true);
                }
                ScalnPdf();
                MessageQueueManage.MessageQueue("JCYD-BC009");
            });
            // Mirror of zoom in with a floor of 0.1: below 0.2 it snaps to 0.1, and at 0.1 it
            // returns.
            ZoonOutCommand = new DelegateCommand<object>(p =>
            {
                if (Scaln < 0.2)
                {
                    if (Scaln != 0.1)
                    {
                        Scaln = 0.1;
                    }
                    else return;
                }
                else
                {
                    Scaln = GetVisValue(Scaln, false);
                }
                ScalnPdf();
                MessageQueueManage.MessageQueue("JCYD-BC008");
            });

            // Only clamps out-of-range numbers: above pagesize gives the last page, zero or below
            // gives 1; in-range or non-numeric text leaves PageNo alone. This updates the label
            // but loads no page.
            TextChangedCommand = new DelegateCommand<TextBox>(p =>
            {
                if (pagesize > 0)
                {
                    int result = 0;
                    if (int.TryParse(p.Text, out result))
                    {
                        if (result > pagesize)
                        {
                            PageNo = pagesize;
                        }
                        else if (result <= 0)
                        {
                            PageNo = 1;
                        }
                    }
                }
                else
                {
                    PageNo = 0;
                }
            });
            // Extracts the current page as a one-page range, from page pg to page pg.
            AddCurPageCommand = new DelegateCommand<Button>(p =>
            {
                var pg = reader.CurPageNo + 1;
                if (pg >= 0)
                {
                    Action func = () => SentBitMapToParent(pg, pg);
                    AsyLoading(func);
                    MessageQueueManage.MessageQueue("YYJC-BC003");
                }
            });

            AddSomePageCommand = new DelegateCommand<string>(p =>
            {
                if (!string.IsNullOrEmpty(p))
                {
                    // Text before and after the first '-' is parsed as the first and last page on
                    // the calling thread; only the extraction itself runs in the background.
                    var strs = p.Split('-');
                    int fpg = int.Parse(strs[0]); int tpg = int.Parse(strs[1]);
                    AsyLoading(() =>
                    {
                        SentBitMapToParent(fpg, tpg);
                    });
                    MessageQueueManage.MessageQueue("YYJC-BC002");
                }
                else
                {
                    DialogShow.Show("信息提示", "起始页与终止页信息不全", false);
                }
            });
            ScreenshotCommand = new DelegateCommand<ViewScreenShot>((ViewScreenShot s) =>
            {
                // Blanks both arrows during capture; CancleCaputre restores them.
                LeftBitmapSource = RightBitmapSource = new BitmapImage();
                // Detaching before attaching keeps repeated screenshots from subscribing the
                // handlers twice.
                s.GetSreenCaputre -= new System.EventHandler(GetSreenCaputre);
                s.GetSreenCaputre += new System.EventHandler(GetSreenCaputre);
                s.CancleCaputre -= new System.EventHandler(CancleCaputre);
                s.CancleCaputre += new System.EventHandler(CancleCaputre);
                // Capture starts 100 ms later from a separate thread through the dispatcher at
                // Background priority, with the fixed margins shown.
                System.Threading.Thread t = new System.Threading.Thread(new ThreadStart(delegate()
                {
                    System.Threading.Thread.Sleep(100);
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (Action)delegate()
                    {
                        s.BeginCaputre(new Thickness(24, 61, 24, 54));
                    });
                }));
                t.Start();
            });
        }

        public event Action<string> OnSreenCaputre;
        /// <summary>
        /// 开始截取
        /// </summary>
        private void GetSreenCaputre(object sender, EventArgs e)
        {
            // The sender is the captured bitmap; it is saved under a random name in the temp
            // folder and the path is passed to OnSreenCaputre.
            System.Drawing.Bitmap map = sender as System.Drawing.Bitmap;
            if (map != null)
            {
                var fileName = System.IO.Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg"); map.Save(fileName);
                if (OnSreenCaputre != null) { OnSreenCaputre(fileName); }
            }
        }
        private void CancleCaputre(object sender, EventArgs e)
        {
            GoPageChange();
        }
        private double GetVisValue(double value, bool isAdd)
        {
            // Integer math in hundredths: the value is rounded down to a tenth and then stepped.
            // E.g. 1.25 gives 125, mod 5: up returns 1.3, down returns 1.2; 1.3 has mod 0, so down
            // returns 1.2.
            var num = Convert.ToInt16(value * 1000) / 10;
            var mod = num % 10;
            return (num - mod + (isAdd ? 10 : mod == 0 ? -10 : 0)) / 100.0;
        }
        /// <summary>
        /// Runs the job on a thread-pool thread through the delegate's BeginInvoke, and its
        /// callback hides the busy indicator on the dispatcher after the job ends.
        /// </summary>
        private void AsyLoading(Action func)
        {
            IsBusy = Visibility.Visible;
            AsyGetBitmapSource fc = new AsyGetBitmapSource(func);
            fc.BeginInvoke((ar) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    IsBusy = Visibility.Collapsed;
                }));
            }, null);
        }
        /// <summary>
        /// Acts only in vector mode: re-renders the current page at Scaln, clears the view
        /// transform, then records the new rendered scale.
        /// </summary>
        private void ScalnPdf()
        {
            if (_isVector)
            {
                AsyLoading(() =>
                {
                    reader.Scale = Convert.ToSingle(Scaln);
                    SetViewBitmap(reader.GetCurrentPage(), true);
                    scaln = 1 / Scaln;
                });
            }
        }
        private delegate void AsyGetBitmapSource();

        /// <summary>
        /// Target for extraction: passed to the catalog's Fetch, or used as the folder for the PDF
        /// output.
        /// </summary>
        public string ReferencePath
        {
            get;
            set;
        }

        /// <summary>
        /// Runs on a worker through AsyLoading. On the PDF path the pages go to ReferencePath under
        /// a GUID name, and subscribers receive that bare name rather than the combined path.
        /// </summary>
        private void SentBitMapToParent(int fpg, int tpg)
        {
            var fileName = Guid.NewGuid().ToString();
            if (_tac != null)
            {
                fileName = _tac.Fetch(ReferencePath, fpg, tpg);
            }
            else
            {
                PdfFetch pdfFetch = new PdfFetch(_pdfPath);
                pdfFetch.SetPages(fpg, tpg);
                pdfFetch.Fetch(Path.Combine(ReferencePath, fileName));
            }
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (this.reader != null)
                    this.reader.Dispose();
                if (this.GetBitMaps != null)
                    this.GetBitMaps(fileName);
            }));
        }
        /// <summary>
        /// Queues a behavior code by entry kind, then loads the entry's 1-based page when it lies
        /// within 1..pagesize.
        /// </summary>
        private void GoPage(ListBox lb)
        {
            var item = lb.SelectedItem;
            if (item is CatalogView)
            {
                if (IsStoreOpen)
                {
                    MessageQueueManage.MessageQueue("JCYD-BC003");//目录跳转标题样式（一级、二级）  
                }
                else
                {
                    MessageQueueManage.MessageQueue("YYJC-BC005");//目录跳转标题样式（一级、二级）
                }
            }
            else
            {
                if (IsStoreOpen)
                {
                    MessageQueueManage.MessageQueue("JCYD-BC002");//目录跳转缩略图   
                }
                else
                {
                    MessageQueueManage.MessageQueue("YYJC-BC004");//目录跳转缩略图  
                }
            }
            if (item != null)
            {
                var no = ((Catalog)item).No;
                if (no <= this.pagesize && no > 0)
                {
                    Action func = () => SetViewBitmap(reader.GetPage(no - 1));
                    AsyLoading(func);
                }
            }
        }
    }
}
