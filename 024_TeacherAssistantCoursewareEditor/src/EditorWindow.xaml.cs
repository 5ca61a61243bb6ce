/*
 * Hosts the courseware editor's main window. It unpacks an .edux package into a working folder,
 * shows the page designer with its thumbnail, theme, property and remark panels, and zips the
 * folder back into the package when saving or closing. On load it either restores pages from the
 * AutoPages folder or unzips the package, then loads the manifest and hooks events on every page.
 * A timer-driven auto-save takes snapshots of the page XML on the UI thread and writes a separate
 * manifest and page files on a worker thread. An ordinary save writes the pages and backs them up
 * into AutoPages, setting IsHasSave, while the zip into the .edux is left to closing or teaching.
 * Closing runs RecoverWin, then ClosingWindow to pack, prompt or cancel, then Window_Closed to
 * release shared static state; flags such as IsEditorWindowCloseing, IsHasSave and IsAdaptive link
 * these paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using TeacherAssistant.Plugins;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CallResource;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Converters;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.FormulaEditor;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Play;
using TeacherAssistant.CoursewareEditor.Resource;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using TeacherAssistant.CoursewareEditor.SaveAndLoad.Ziplib;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.UndoRedo;
using TeacherAssistant.CoursewareEditor.View;
using TeacherAssistant.CoursewareEditor.ViewModel;
using Quanevel.Common.Utility;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using Utils = TeacherAssistant.CoursewareEditor.CommonUtils.Utils;
using WpfApplication = TeacherAssistant.CoursewareEditor.CommonUtils.WpfApplication;
namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// EditorWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class EditorWindow
    {
        #region 委托

        /// <summary>
        /// Called with the course, the package path, whether a package was produced, and a fourth
        /// flag. CreateTempEdux passes true, true; ClosingWindow passes resultCreate, false.
        /// CreateTempEdux calls it without a null check, so it must be assigned before that method
        /// runs.
        /// </summary>
        public Action<Courseware, string, bool, bool> RefreshCourseList { get; set; }
        /// <summary>
        /// Invoked with true when the package opened at load cannot be read or loaded, just before
        /// the window closes itself.
        /// </summary>
        public Action<bool> ErrorEvent { get; set; }

        #region 教学
        /// <summary>
        /// 发送教学的委托
        /// </summary>
        public Action<string, Window> TeachingAction { get; set; }

        /// <summary>
        /// When true, ClosingWindow skips the download check, the change prompt and all packing,
        /// and goes straight to teardown. The load-failure paths set it before calling Close, so a
        /// broken package is never written back.
        /// </summary>
        public bool IsCloseingOutside { get { return isCloseingOutside; } set { isCloseingOutside = value; } }
        #endregion 教学
        #endregion 委托

        #region 字段
        /// <summary>
        /// Compared against the message id in WndProc to react when devices change.
        /// </summary>
        private const int WM_DEVICECHANGE = 537;
        private bool isCloseingOutside = false;
        private TeacherAssistant.CoursewareEditor.ViewModel.EditorWindowViewModel viewModel;
        /// <summary>
        /// Set first thing in Window_Closed. AutoSavePage checks it on the UI thread at entry and
        /// again on its worker thread just before writing the manifest, so a save started before
        /// closing stops short.
        /// </summary>
        private bool IsEditorWindowClosed = false;//主窗口是否已关闭
        /// <summary>
        /// Set true at the start of ClosingWindow and NotifyTeaching. SaveCoursewareDo zips the
        /// package when it is true and resets it to false only after a zip attempt, so
        /// ClosingWindow reads a false value afterwards as the sign that packing ran.
        /// </summary>
        private bool IsEditorWindowCloseing = false;//主窗口是否正在关闭
        /// <summary>
        /// True once pages have been written to the working folder (a normal save, a save-as, or a
        /// restored auto-save) but not yet zipped into EduxFilePath. The close paths zip the
        /// package and clear it.
        /// </summary>
        private bool IsHasSave = false;//判断指定路径下是否已保存课件
        /// <summary>
        /// The package unzipped on load and zipped back on close; save paths may replace it with
        /// the default user path or NewEduxFilePath.
        /// </summary>
        private string eduxFilePath = "";//存储edux课件文件的路径
        /// <summary>
        /// When non-empty, SaveCoursewareDo writes to this path instead of the current
        /// EduxFilePath.
        /// </summary>
        private string newEduxFilePath = "";//新建课件，存储指定路径edux课件文件的路径
        /// <summary>
        /// Created lazily by InitAutoSaveConfig at ApplicationIdle priority and stopped at the end
        /// of ClosingWindow.
        /// </summary>
        public DispatcherTimer AutoSavePageTimer;
        /// <summary>
        /// Set by NotifyTeaching when the classroom window was not open before teaching began.
        /// ClosingWindow refuses to close while that window is open and this flag is set.
        /// </summary>
        private bool IsOpenIntelligetClassByEditor;
        private BitmapImage WindowedImage;
        private BitmapImage MaxImage;
        private BitmapImage RightArrowImage;
        private BitmapImage LeftArrowImage;
        private BitmapImage DownArrowImage;
        private BitmapImage SplitterButtonLeftImage;
        private BitmapImage SplitterButtonLeftHoverImage;
        private BitmapImage SplitterButtonRightImage;
        private BitmapImage SplitterButtonRightHoverImage;
        private BitmapImage SplitterButtonDownImage;
        private BitmapImage SplitterButtonDownHoverImage;
        private BitmapImage SplitterButtonUpImage;
        private BitmapImage SplitterButtonUpHoverImage;
        private BitmapImage ThImage;
        private BitmapImage ThImageHoner;
        private BitmapImage TbImage;
        private BitmapImage TbImageHover;
        /// <summary>
        /// Refreshed on every SetScreenMaxMin call, so maximizing follows the current work area
        /// rather than the value read in the constructor.
        /// </summary>
        private double WorkAreaWidth;
        private double WorkAreaHeigth;
        /// <summary>
        /// The remark panel's height, captured once after the first layout in EditorWindowLoaded.
        /// </summary>
        private double RemarkGridLayOutHeight;
        /// <summary>
        /// True while the zoom follows the container size. The slider and preset zoom values clear
        /// it, and ContainEditControlSizeChanged only recomputes the scale while it is set.
        /// </summary>
        private bool IsAdaptive;
        /// <summary>
        /// Mirrors whether SetScreenMaxMin or SetScreenReduction last sized the window to the work
        /// area. Title-bar dragging is allowed only when it is false.
        /// </summary>
        private bool IsMaxWindow;
        /// <summary>
        /// Set by the close button so Window_Closing logs a different entry for other close routes.
        /// It is reset after every closing attempt, including cancelled ones.
        /// </summary>
        private bool IsCloseClick;
        /// <summary>
        /// One-shot flags set by UndoRedo_MouseDown. The next title-bar double-click or drag
        /// handler sees the flag, clears it and does nothing.
        /// </summary>
        private bool skipTitleBarMaximize;
        private bool skipTitleBarDrag;
        /// <summary>
        /// Set when pages were restored from AutoPages at load. ClosingWindow then treats the
        /// courseware as saved, so an unchanged restored course is still zipped into the package.
        /// </summary>
        private bool IsByAutoSaveInit;
        /// <summary>
        /// Remark panel height remembered before collapsing it, so RemarkGridVisibility can restore
        /// the same height.
        /// </summary>
        private double remarkLastHeight;
        private bool isRemarkVisiable;
        /// <summary>
        /// Only compared with null by the save paths. While it is null and the courseware is new,
        /// they point EduxFilePath at the default file under the user's preparation folder.
        /// </summary>
        private Stream fileStream;
        /// <summary>
        /// Starts true. ClosingWindow reads it together with IsEditorWindowCloseing after a save,
        /// and resets it to true when closing is cancelled.
        /// </summary>
        private bool IsChooseFilePath;
        /// <summary>
        /// Set true after a successful zip into the package. A new courseware that is unchanged and
        /// not yet saved counts as created when closing.
        /// </summary>
        private bool IsCreateNewEdux;
        /// <summary>
        /// Size of BodyGrid saved by RemoveAllControl and put back by AddAllControl, so the two
        /// must be called in that order.
        /// </summary>
        private double BodyWidth;
        private double BodyHeight;
        /// <summary>
        /// The IsAdaptive value saved by RemoveAllControl. AddAllControl recomputes the adaptive
        /// zoom only if it was set.
        /// </summary>
        private bool tempIsAdaptive;
        /// <summary>
        /// True when a dialog shown during closing cancelled the close. It is reset to false once
        /// the download check passes.
        /// </summary>
        public bool CloseActionCancled { get; set; }

        #endregion 字段

        #region 属性

        public TeacherAssistant.CoursewareEditor.BookStore.View.LoadingJiaoCai JiaoCaiWindow { get; set; }

        /// <summary>
        /// Returns the DataContext as an EditorWindowViewModel. Before a DataContext exists, it
        /// returns one cached placeholder model built with an empty argument. If DataContext holds
        /// another type, the cast yields null.
        /// </summary>
        public EditorWindowViewModel VM
        {
            get
            {
                if (this.DataContext == null)
                {
                    if (viewModel == null)
                    {
                        // Created once and reused for every read until a DataContext is assigned.
                        viewModel = new EditorWindowViewModel("");
                    }
                    return viewModel;
                }
                // Dropping the placeholder means a later null DataContext, as after Window_Closed,
                // creates a fresh placeholder instead of reviving the old one.
                viewModel = null;
                return this.DataContext as EditorWindowViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public string EduxFilePath
        {
            get { return eduxFilePath; }
            set { eduxFilePath = value; }
        }

        public string NewEduxFilePath
        {
            get { return newEduxFilePath; }
            set { newEduxFilePath = value; }
        }

        /// <summary>
        /// Data context of the status-bar book area. It is disposed in ClosingWindow.
        /// </summary>
        public Comm.ViewModel.BookStoreStatus BookStoreStatus { get; private set; }

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// Loads button images, records the work area, hooks undo, builds the XAML tree, maximizes,
        /// computes the initial zoom, wires resizing and save shortcuts, and starts network
        /// polling. SetScreenMaxMin and the event hookups need the named elements, so they must
        /// follow InitializeComponent.
        /// </summary>
        public EditorWindow()
        {
            //初始化图片
            WindowedImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/TitlePanel/Windowed.png", UriKind.RelativeOrAbsolute));
            // Pack URIs resolve into the TeacherAssistant.CoursewareEditor.Comm assembly. These
            // objects are created once, and the hover handlers compare ButtonAttachedProperty
            // values with them by reference, so the splitter images must always come from these
            // fields.
            MaxImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/TitlePanel/Max.png", UriKind.RelativeOrAbsolute));
            RightArrowImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/RightArrow.png", UriKind.RelativeOrAbsolute));
            LeftArrowImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/LeftArrow.png", UriKind.RelativeOrAbsolute));
            DownArrowImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/DownArrow.png", UriKind.RelativeOrAbsolute));
            SplitterButtonLeftImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonLeft.png", UriKind.RelativeOrAbsolute));
            SplitterButtonLeftHoverImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonLeftHover.png", UriKind.RelativeOrAbsolute));
            SplitterButtonRightImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonRight.png", UriKind.RelativeOrAbsolute));
            SplitterButtonRightHoverImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonRightHover.png", UriKind.RelativeOrAbsolute));
            SplitterButtonDownImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonDown.png", UriKind.RelativeOrAbsolute));
            SplitterButtonDownHoverImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonDownHover.png", UriKind.RelativeOrAbsolute));
            SplitterButtonUpImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonUp.png", UriKind.RelativeOrAbsolute));
            SplitterButtonUpHoverImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/SplitterButton/SplitterButtonUpHover.png", UriKind.RelativeOrAbsolute));
            ThImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/主题.png", UriKind.RelativeOrAbsolute));
            ThImageHoner = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/主题-hover.png", UriKind.RelativeOrAbsolute));
            TbImage = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/缩略图.png", UriKind.RelativeOrAbsolute));
            TbImageHover = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Comm;component/Images/Thumbnail/缩略图-hover.png", UriKind.RelativeOrAbsolute));
            // 获得工作区尺寸属性（工作区尺寸 = 屏幕尺寸 - Windows任务栏尺寸）

            WorkAreaWidth = SystemParameters.WorkArea.Width;
            WorkAreaHeigth = SystemParameters.WorkArea.Height;
            // The window starts as maximized, the remark panel starts visible and IsChooseFilePath
            // starts true, before any handler can read them.
            IsMaxWindow = true;
            isRemarkVisiable = true;
            IsChooseFilePath = true;
            // PushUndoMethod is static, so removing before adding keeps exactly one subscription
            // when more than one editor window is created in the process.
            UndoRedoDelegateMethod.PushUndoMethod -= new UndoRedoDelegateMethod.AddToUndoManager(UndoRedoManager.PushUndoList);
            UndoRedoDelegateMethod.PushUndoMethod += new UndoRedoDelegateMethod.AddToUndoManager(UndoRedoManager.PushUndoList);

            // Creates the named elements used below. SetScreenMaxMin, for example, sets
            // TitlePanelWindowedButtonImage.
            InitializeComponent();

            // 窗体初始化的时候最大化之前必须先调用工作区尺寸赋值
            SetScreenMaxMin();

            #region 初始化页面环绕效果
            // Before the first layout ContainEditControl measures 0 by 0, so this sets Scale to
            // Math.Round(0/768 - 0.02, 2) = -0.02. SetEditControlSize substitutes 1 when sizing
            // for any scale of 0 or below.
            GetAdaptiveScale();

            // The bottom bar raises Alarm with a command name or a zoom percentage;
            // BottomControl_Alarm dispatches on sender.ToString().
            this.BottomControl.Alarm += new EventHandler(BottomControl_Alarm);
            // Removing first keeps a single handler, because InitPageEvent is also called directly
            // for every loaded page.
            this.Thumbnails.InitPageEvent -= InitPageEvent;//设置编辑区事件
            this.Thumbnails.InitPageEvent += InitPageEvent;//设置编辑区事件
            #endregion 初始化页面环绕效果

            #region 设置窗口大小改变事件
            // Each WindowBorder pairs a named edge or corner element from the XAML with the resize
            // direction it drives. The resizer object is kept alive by its own subscriptions, not
            // by this local.
            var Resizer = new TeacherAssistant.CoursewareEditor.WindowResize.WindowResizer(this, new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder[]
            {
                new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.Top,top),//上边框
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.TopRight, topRight),//右上角
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.Right, right),//右边框
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.BottomRight, bottomRight),//右下角
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.Bottom, bottom),//下边框
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.BottomLeft, bottomLeft),//左下角
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.Left, left),//左边框
     		 new TeacherAssistant.CoursewareEditor.WindowResize.WindowBorder(TeacherAssistant.CoursewareEditor.WindowResize.BorderPosition.TopLeft, topLeft)//左上角
            });
            #endregion 设置窗口大小改变事件
            //注册保存快捷键
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save,
               SaveButtonClick_ForBusy));
            // ApplicationCommands.SaveAs is a static command shared by the whole application, so
            // F12 is added only if no KeyGesture for F12 is present. Otherwise every new window
            // would add another copy.
            bool hasF12 = false;
            foreach (object keyGes in ApplicationCommands.SaveAs.InputGestures)
            {
                if ((keyGes is KeyGesture) && (keyGes as KeyGesture).Key == Key.F12)
                {
                    hasF12 = true;
                }
            }
            if (!hasF12)
            {
                ApplicationCommands.SaveAs.InputGestures.Add(new KeyGesture(Key.F12));
            }
            // Ctrl+S and F12 go through the same handlers as the buttons, including the check for
            // textbooks that have not finished loading.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SaveAs,
               SaveAsButtonClick_ForBusy));
            //向公共控件类注入创建拖拽控件方法
            DesignerCanvas.CreateFileControlMethod = this.CreateFileControl;
            // Lets the thumbnail list refresh the property panel after it changes pages.
            this.Thumbnails.GetPropertyGrid = this.GetPropertyGrid;
            // One BookStoreStatus instance serves both the status bar's DataContext and the
            // BookStoreStatus property.
            this.StoreInfo.DataContext = this.BookStoreStatus = new Comm.ViewModel.BookStoreStatus();
            // The status bar's book button (BookCmd) and its 点击引用/点击重试 open the book store and the
            // bookshelf; their downloads and opens stay behind CommMethod.CheckPower.
            this.BookStoreStatus.DoCmd = new CommonUtils.DelegateCommand<object>(o => new Window
            {
                Owner = this, Title = "素材云", Width = 900, Height = 600,
                Content = new TabControl { Items = {
                    new TabItem { Header = "教材商城", Content = new BookStore.View.BookStoreOnLineControl() },
                    new TabItem { Header = "我的书架", Content = new BookStore.View.BookShelfControl { DataContext = new BookStore.ViewModel.BookShelfViewMode() } } } }
            }.Show());
            // Network state is polled every second; _isOnlineTimer_Tick compares each sample with
            // this remembered value.
            _curOnlineState = CommonUtils.IsNetWorking.IsConectNet;
            _isOnlineTimer = new DispatcherTimer();
            _isOnlineTimer.Interval = new TimeSpan(0, 0, 1);
            _isOnlineTimer.Tick += _isOnlineTimer_Tick;
            _isOnlineTimer.Start();
        }

        #endregion 构造函数

        #region 网络状态

        private DispatcherTimer _isOnlineTimer;
        private bool _curOnlineState;
        /// <summary>
        /// Acts only on a change of the connection state, and on a change to online only when the
        /// property panel shows the resource search or the HaiCi tool. Going offline only updates
        /// the stored state.
        /// </summary>
        private void _isOnlineTimer_Tick(object sender, EventArgs e)
        {
            if (_curOnlineState != CommonUtils.IsNetWorking.IsConectNet)
            {
                _curOnlineState = CommonUtils.IsNetWorking.IsConectNet;
                if (_curOnlineState)
                {
                    if (this.contentProperty.Content is CallResourceControl ||
                        this.contentProperty.Content is TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View.HaiciToolControl)
                    {
                        // A new one-shot timer is created for each reconnect. It waits 3 seconds,
                        // stops itself on its first tick, and re-checks which control is shown,
                        // since the panel may have changed during the delay.
                        var delayTimer = new DispatcherTimer();
                        delayTimer.Interval = new TimeSpan(0, 0, 3);
                        delayTimer.Tick += (delaySender, delayE) =>
                        {
                            delayTimer.Stop();
                            if (this.contentProperty.Content is CallResourceControl)
                            {
                                (this.contentProperty.Content as CallResourceControl).Search();
                            }
                            if (this.contentProperty.Content is TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View.HaiciToolControl)
                            {
                                (this.contentProperty.Content as TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View.HaiciToolControl).RefreshRetryExecute();
                            }
                        };
                        delayTimer.Start();
                    }
                }
            }
        }

        #endregion 网络状态

        #region 教学

        /// <summary>
        /// Saves and zips the courseware even if unchanged, then hands the package path and this
        /// window to TeachingAction.
        /// </summary>
        private void NotifyTeaching(string path)
        {
            // With this flag set, SaveCoursewareDo takes its packing branch; its true argument
            // also forces the save when nothing changed. The busy layer stays up for the whole
            // synchronous save.
            IsEditorWindowCloseing = true;
            OpenBusyLayer("正在保存课件，请稍候...");
            SaveCoursewareDo(true);
            CloseBusyLayer();
            // Records that the classroom window was opened because of this editor, which makes
            // ClosingWindow block closing while that window stays open.
            if (!IsOpenIntelligetClass())
            {
                IsOpenIntelligetClassByEditor = true;
            }


            if (TeachingAction != null)
            {
                TeachingAction(EduxFilePath, this);
            }
        }

        /// <summary>
        /// Queries the plugin event facade by the function name shown, with false as the default
        /// result.
        /// </summary>
        public bool IsOpenIntelligetClass()
        {
            if (PluginContext.Current.EventFacade.Func<bool>("IntelligetClass_Func_CheckWindowIsOpen", false))
            {
                return true;
            }
            return false;
        }

        #endregion 教学

        #region 自动保存
        
        /// <summary>
        /// 自动保存配置
        /// </summary>
        private void InitAutoSaveConfig()
        {
            // Interval in seconds from the autoSaveTimeSpan app setting, 60 when missing or empty.
            // A value that fails to parse leaves 0, because TryParse zeroes its out argument.
            var autoSaveTimeSpanApp = System.Configuration.ConfigurationManager.AppSettings["autoSaveTimeSpan"];
            var autoSaveTimeSpan = 60;
            if (!String.IsNullOrEmpty(autoSaveTimeSpanApp))
                Int32.TryParse(autoSaveTimeSpanApp, out autoSaveTimeSpan);
            // The timer and its Tick handler are created only once, so calling this again only
            // restarts the countdown with the first interval.
            if (this.AutoSavePageTimer == null)
            {
                this.AutoSavePageTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle, Application.Current.Dispatcher);
                // Splits seconds into hours, minutes and seconds: 60 gives 0:01:00, and 3725 gives
                // 3725/3600 = 1 hour, 125/60 = 2 minutes, 5 seconds.
                this.AutoSavePageTimer.Interval = new TimeSpan(autoSaveTimeSpan / 3600, autoSaveTimeSpan % 3600 / 60, autoSaveTimeSpan % 60);
                this.AutoSavePageTimer.Tick += AutoSavePage;
            }
            // Stopping before Start makes the next tick a full interval away even if the timer was
            // running.
            if (AutoSavePageTimer.IsEnabled)
                AutoSavePageTimer.Stop();
            AutoSavePageTimer.Start();
        }

        /// <summary>
        /// 自动保存页面
        /// </summary>
        public void AutoSavePage(object sender, EventArgs e)
        {
            // The UI-thread half gathers everything that touches visuals or live collections: the
            // current page's XML, thumbnails and per-page resource lists. A worker thread then
            // writes AutoPages from those copies. Exceptions on either side are logged and hide
            // the auto-save logo.
            try
            {
                // Timer ticks can arrive after closing; the flag stops them here.
                if (IsEditorWindowClosed)
                {
                    Logger.Log.Info("验证主窗口关闭后自动保存还在运行，已限制");
                    return;
                }
                // Nothing is written while no page changed and the page order is unchanged, per
                // CheckCoursewareChanged.
                if (!CheckCoursewareChanged())
                    return;
                AutoSaveLogo.Visibility = Visibility.Visible;
                // Serializes the current page into PageSerializeXml before the copy below, so
                // unsaved edits on the visible page are part of this snapshot.
                VM.Course.AddSerializeXml(VM.Course.CurrentPage, SerializablePage.SavePageSerialize(VM.Course.CurrentPage));
                //这种这张缩率图是否生成的标识，达到等待信号
                while (SaveAndLoadBase.SaveTempThumbnailThreadsDic.Count != 0)
                {
                    // Blocks the UI thread in 100 ms steps until SaveTempThumbnailThreadsDic is
                    // empty, so thumbnail copying starts only after pending thumbnail saves leave
                    // that dictionary.
                    Thread.Sleep(100);
                }

                //保存所有缩率图到临时目录
                SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.CopyAllThumbnail(false, true);
                // The worker iterates this copy instead of PageSerializeXml, so the UI thread can
                // keep changing the live dictionary during the write.
                var copyXml = new Dictionary<CoursePage, XDocument>();
                foreach (var item in VM.Course.PageSerializeXml)
                {
                    copyXml.Add(item.Key, item.Value);
                }
                //每一个页面中包含的资源
                var resourceDic = new Dictionary<CoursePage, List<Dictionary<string, string>>>();
                #region 处理每一页的结构
                // Builds, per page, a list of one-entry dictionaries mapping a file name to the
                // XML element name used for it in the manifest. Duplicates stay as separate
                // entries.
                foreach (var item in VM.Course.PageList)
                {
                    //每一页中包含的资源
                    var resourceList = new List<Dictionary<string, string>>();
                    //如果页被加载过，使用调用接口获取包含的资源列表
                    if (item.IsLoaded)
                    {
                        // Loaded pages are read from their canvases; only contents implementing
                        // IGetResourceXml contribute files, each tagged with that content's
                        // ResourceName.
                        foreach (var obj in item.DesingerCanvas.Children.OfType<DesignerItem>())
                        {
                            //如果获得的资源是IGetResourceXml类型的，调用表面方法获得资源包含的文件名
                            var content = obj.Content;
                            if (content is IGetResourceXml)
                            {
                                var resourceXmlObject = content as IGetResourceXml;
                                var resName = resourceXmlObject.ResourceName;
                                var fileStrinList = resourceXmlObject.GetResourceXml();
                                foreach (var f in fileStrinList)
                                {
                                    var dics = new Dictionary<string, string>();
                                    dics[f] = resName;
                                    resourceList.Add(dics);
                                }
                            }
                        }
                        //取背景资源
                        if (item.DesingerCanvas.Background is ImageBrush)
                        {
                            //定义包含背景图片的字典
                            var bFile = Path.GetFileName(item.BackgroundImagePath);
                            // Copies the background into the resource folder unless the path is
                            // already that exact string. Only a textual match skips the copy,
                            // which overwrites the target.
                            if (File.Exists(item.BackgroundImagePath)&&!Equals(item.BackgroundImagePath,Path.Combine(RootPathConfig.GetResourcePath(), bFile)))
                                File.Copy(item.BackgroundImagePath, RootPathConfig.GetResourcePath() + "\\" + bFile, true);
                            var dic = new Dictionary<string, string>();
                            // Backgrounds are recorded under the element name backgroundImage.
                            dic[bFile] = "backgroundImage";
                            resourceList.Add(dic);
                        }
                    }
                    else//如果页没有被加载过，则获得事先统计的
                    {
                        // Pages never loaded have no canvas content, so their file list comes from
                        // the statistics gathered at load; each file is tagged file.
                        foreach (var jj in VM.Course.CoursewareStaticList.ExistFilesInPage[item])
                        {
                            var dic = new Dictionary<string, string>();
                            dic[jj] = "file";
                            resourceList.Add(dic);
                        }
                    }
                    resourceDic[item] = resourceList;
                }
                #endregion 处理每一页的结构
                //调用保存实例处理每页的结构
                var coursesave = SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance;
                var autoSaveManifest = RootPathConfig.GetAutoPagePath() + "\\autoSaveManifest.xml";
                //处理manifest以及page相关的结构生成
                //这片会卡，由于复制大文件引起.解决，使用线程处理，播放期间基本不会触发自动保存.
                var thread = new Thread(() =>
                {
                    try
                    {
                    // Utils.RemovePath is run on the auto-save folder before the manifest text is
                    // appended and the page files are written.
                    Utils.RemovePath(RootPathConfig.GetAutoPagePath());
                    File.AppendAllText(autoSaveManifest, coursesave.CreateManifestXml(), Encoding.UTF8);
                    var autoManifest = XDocument.Load(autoSaveManifest);
                    // Relies on the layout CreateManifestXml produces: the root's second node
                    // holds, as its first child, the element that receives item entries, and the
                    // root's last node receives resource entries.
                    var topFirstNode = autoManifest.Root.FirstNode.NextNode as XElement;
                    var el = (topFirstNode.FirstNode) as XElement;
                    var et = autoManifest.Root.LastNode as XElement;
                    var allDocDic = new Dictionary<string, XElement>();
                    #region 循环外部字典
                    foreach (var item in copyXml)
                    {
                        // One resource element per page, identified as page_ followed by the
                        // page's ThumbnailsNumber, which the item entries point back to.
                        XNamespace adlcp = "http://www.adlnet.org/xsd/adlcp_v1p3";
                        XElement resourceEl = new XElement("resource",
                            new XAttribute("identifier", "page_" + item.Key.ThumbnailsNumber),
                            new XAttribute(adlcp + "scormType", "sco"),
                            new XAttribute("type", "webcontent"),
                            new XAttribute(XNamespace.Xmlns + "adlcp", adlcp));

                        foreach (var r in resourceDic[item.Key])
                        {
                            foreach (var r1 in r)
                            {
                                try
                                {
                                    // Each file becomes an element named by its tag, with its path
                                    // under Resources in the herf attribute.
                                    XElement fileEl = new XElement(r1.Value, new XAttribute("herf", "Resources\\" + r1.Key));
                                    var fileName = RootPathConfig.GetResourcePath() + "\\" + r1.Key;
                                    if (File.Exists(fileName))
                                    {
                                        // The MD5 covers the whole file's bytes. A file missing
                                        // from the resource folder gets no MD5 attribute, and a
                                        // read or hash error only drops that one entry.
                                        fileEl.Add(new XAttribute("MD5", MD5Security.GetMd5(File.ReadAllBytes(fileName))));
                                    }
                                    resourceEl.Add(fileEl);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log.Error("获得md5值异常", ex);
                                }
                            }
                        }
                        et.Add(resourceEl);
                        XElement itemEl = new XElement("item",
                            new XAttribute("identifier", "DC-" + item.Key.PageGuid),
                            new XAttribute("identifierref", "page_" + item.Key.ThumbnailsNumber),
                            new XElement("title", item.Key.PageName));
                        // Keyed by ThumbnailsNumber; if two pages share a number, the later one in
                        // copyXml replaces the earlier item.
                        if (allDocDic.Keys.Contains(item.Key.ThumbnailsNumber) == true)
                        {
                            allDocDic[item.Key.ThumbnailsNumber] = itemEl;
                        }
                        else
                        {
                            allDocDic.Add(item.Key.ThumbnailsNumber, itemEl);
                        }

                        #region 生成页面结构文件

                        // Each page's serialized XML is written as UTF-8 to page_<number>.xml in
                        // the auto-save folder, alongside the manifest.
                        var fileUrl = RootPathConfig.GetAutoPagePath() + "\\" + "page_" + item.Key.ThumbnailsNumber
                                          + ".xml";
                        var file1 = new FileStream(fileUrl, FileMode.OpenOrCreate);
                        var streamWriter = new StreamWriter(file1, Encoding.UTF8);
                        streamWriter.Write(item.Value.ToString());
                        streamWriter.Close();
                        file1.Close();

                        #endregion 生成页面结构文件
                    }
                    #endregion 循环外部字典
                    #region 按序添加引用以及图片
                    // Appends items in numeric order by probing keys "1" to the dictionary's
                    // count. Three pages numbered 1, 2, 3 are added in that order whatever order
                    // copyXml had; with numbers 1, 2, 5 the key "5" is never probed.
                    for (var i = 1; i <= allDocDic.Count; i++)
                    {
                        var temp = i;
                        var key = temp.ToString();
                        if (allDocDic.Keys.Contains(key))
                            el.Add(allDocDic[key]);
                    }
                    //目录树添加结束，保存目录树
                    #endregion 按序添加引用以及图片
                    if (IsEditorWindowClosed)
                    {
                        Logger.Log.Info("验证主窗口关闭后自动保存还在运行，已限制");
                        return;
                    }
                    // The closed check just above keeps a worker that outlived the window from
                    // saving the manifest; page files already written in this run stay on disk.
                    autoManifest.Save(autoSaveManifest);
                    // The worker cannot touch UI elements, so it keeps the logo visible about a
                    // second longer and then hides it through the dispatcher.
                    Thread.Sleep(1000);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { AutoSaveLogo.Visibility = Visibility.Hidden; }));
                    }
                    catch (Exception threadEx)
                    {
                        // Worker failures are logged and the logo is hidden through the
                        // dispatcher, since the outer catch cannot see exceptions from this
                        // thread.
                        Logger.Log.Error(threadEx);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { AutoSaveLogo.Visibility = Visibility.Hidden; }));
                    }
                });
                thread.Start();
            }
            catch (Exception ex)
            {
                // Failures before the thread starts, such as serialization or thumbnail copying,
                // are logged and the logo is hidden directly.
                Logger.Log.Error(ex);
                AutoSaveLogo.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 自动保存时创建图片（不能在保存线程内调用本方法，否则文件夹被清空）
        /// </summary>
        public void CreateThumbnailImageForAutoSave()
        {
            // Regenerates thumbnails for every page after emptying both thumbnail folders. With an
            // empty page list only the folders are removed and the current page is left as it was.
            Utils.RemovePath(RootPathConfig.GetReserveThumbnailPath());
            Utils.RemovePath(RootPathConfig.GetThumbnailPath());
            foreach (var page in VM.Course.PageList)
            {
                VM.Course.CurrentPage = page;                   //这一步操作很重要，不然下面会把其他界面的缩略图生成
                var saveAndLoad = SaveAndLoadInstance.GetInstance(VM.Course, false);
                saveAndLoad.CoursewareSaveInstance.SaveThumbnailImage(page, false);
                // After saving, each page's thumbnail brush is detached from its canvas, leaving
                // only the saved image behind.
                page.ThumbnailBrush.Visual = null;
            }
            if (VM.Course.PageList.Count > 0)
            {
                // Page 0 ends up current, and only its brush is reattached to its live canvas.
                VM.Course.CurrentPage = VM.Course.PageList[0];
                VM.Course.CurrentPage.ThumbnailBrush.Visual = VM.Course.CurrentPage.DesingerCanvas;
            }
        }
        #endregion 自动保存

        #region 拖放资源创建控件

        /// <summary>
        /// 创建控件方法
        /// </summary>
        /// <param name="path"></param>
        /// <param name="position"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private UIElement CreateFileControl(string path, Point position, int count)
        {
            // The factory may change the type, path and name through its ref arguments. The final
            // type then decides the default size, the position, the DataContext and the editing
            // permissions of the new designer item.
            DesignerItemType designerItemType = DesignerItemType.FileControl;
            string filePath = path;
            string fileName = Path.GetFileNameWithoutExtension(path);
            // Resources are stored under the course's Resources folder. A null result means
            // nothing is placed, and null is returned to the canvas.
            var uiElement = FileControlFactory.CreateFileControl(VM.Course,
                ref designerItemType, ref filePath, ref fileName, VM.Course.RootPath + "\\Resources", path);
            if (uiElement != null)
            {
                DesignerCanvas designerCanvas = VM.Course.CurrentPage.DesingerCanvas;
                // The canvas remembers the type of the last created control.
                designerCanvas.designerItemType = designerItemType;

                // Video and Flash start at 720 by 540, and word art covers the full 1024 by 768
                // page.
                if (designerItemType == DesignerItemType.Video || designerItemType == DesignerItemType.Flash)
                {
                    uiElement.Width = 720;
                    uiElement.Height = 540;
                }
                else if (designerItemType == DesignerItemType.Image)
                {
                    // Images larger than 1024 by 768 are scaled to fit while keeping the aspect
                    // ratio. 2048 by 1024 gives ratio 2, above 1.333, so it becomes 1024 by 512;
                    // 1000 by 1500 gives ratio 0.667, so it becomes 512 by 768.
                    var targetSize = FileControlFactory.GetImageSize(filePath);
                    //如果图片大小超过菜单区数值就进行等比缩小
                    if (targetSize.Width <= 1024 && targetSize.Height <= 768)
                    {
                        uiElement.Width = targetSize.Width;
                        uiElement.Height = targetSize.Height;
                    }
                    else
                    {
                        var radio = (double)targetSize.Width / (double)targetSize.Height;
                        //判断图片的长宽比，决定等比缩小的参数
                        if (radio > 1024.0 / 768.0)
                        {
                            uiElement.Width = 1024.0;
                            uiElement.Height = 1024.0 / radio;
                        }
                        else
                        {
                            uiElement.Width = 768.0 * radio;
                            uiElement.Height = 768.0;
                        }
                    }
                }
                else if (designerItemType == DesignerItemType.AutoRollWord)
                {
                    uiElement.Width = 228;
                    uiElement.Height = 120;
                }
                else if (designerItemType == DesignerItemType.WordArt)
                {
                    uiElement.Width = 1024;
                    uiElement.Height = 768;
                }
                else if (designerItemType == DesignerItemType.FileControl)
                {
                    uiElement.Width = 115;
                    uiElement.Height = 125;
                }
                else
                {
                    uiElement.Width = 250;
                    uiElement.Height = 222;
                }
                // The canvas wraps the element in a DesignerItem; all later sizing and flags apply
                // to that item.
                DesignerItem item = designerCanvas.CreateDesignerItem(uiElement);
                // Word art is pinned to the page origin. Other items cascade by 10 px per count,
                // so the third file of one drop (count 2) lands 20 px right of and below the drop
                // point.
                if (designerItemType == DesignerItemType.WordArt)
                {
                    item.SetValue(Canvas.LeftProperty, 0d);
                    item.SetValue(Canvas.TopProperty, 0d);

                }
                else
                {
                    item.SetValue(Canvas.LeftProperty, position.X + 10 * count);
                    item.SetValue(Canvas.TopProperty, position.Y + 10 * count);
                }

                #region 构建FileModel
                // The FileModel shares the item's arrangement model, and records the resolved path
                // and the file name with its extension.
                FileModel fileModel = new FileModel();
                fileModel.ArrangeVM = item.ItemArrangementModel;
                fileModel.SourcePath = filePath;
                fileModel.SourceName = fileName + Path.GetExtension(filePath);
                #endregion 构建FileModel
                Control contentControl = item.Content as Control;
                if (contentControl != null)
                {
                    // Flash keeps its own view model and only receives the FileModel; word art
                    // keeps the DataContext the factory gave it.
                    if (item.ChildTypeExtend == DesignerItemType.Flash)
                    {
                        FlashDisplayerViewModel flashViewModel = contentControl.DataContext as FlashDisplayerViewModel;
                        flashViewModel.FileModel = fileModel;
                    }
                    else if (designerItemType != DesignerItemType.WordArt)
                    {
                        contentControl.DataContext = fileModel;
                    }
                }

                // Called after the item exists, so the factory can link the control to its
                // DesignerItem parent.
                FileControlFactory.SetFileParent(uiElement, item, designerItemType);
                //改变改成拖放时文件属性在设计器上显示格式
                if (designerItemType == DesignerItemType.AutoRollWord)
                {
                    // Scrolling text cannot be resized or rotated; videos can be copied but not
                    // rotated; Flash and word art cannot be rotated.
                    item.CanResizeHeight = false;
                    item.CanResizeWidth = false;
                    item.AllowedRotate = false;
                }
                else if (designerItemType == DesignerItemType.Video)
                {
                    item.CanCopy = true;
                    item.AllowedRotate = false;
                }
                else if (designerItemType == DesignerItemType.Flash ||
                         designerItemType == DesignerItemType.WordArt)
                {
                    item.AllowedRotate = false;
                }
            }
            return uiElement;
        }
        #endregion 拖放资源创建控件

        #region 变量定义
        /// <summary>
        /// 设置窗口最大化和还原的标记位
        /// </summary>
        public bool IsMaxScreen
        {
            // Backed by IsMaxWindow, so reads and writes here and in SetScreenMaxMin share one
            // flag.
            get { return IsMaxWindow; }
            set { IsMaxWindow = value; }
        }
        #endregion 变量定义

        #region 页面事件处理
        /// <summary>
        /// 窗口load事件处理
        /// </summary>
        private void EditorWindowLoaded(object sender, RoutedEventArgs e)
        {
            #region Logic
            // Puts the initial splitter and panel arrow images in place once the named elements
            // are loaded.
            ButtonAttachedProperty.SetImage(this.RightGridSplitter, SplitterButtonRightImage);
            ButtonAttachedProperty.SetImage(this.LeftGridSplitter, SplitterButtonLeftImage);
            ButtonAttachedProperty.SetImage(this.DownGridSplitter, SplitterButtonDownImage);
            ThemeButtonImage.Source = RightArrowImage;
            ThumbnailButtonImage.Source = DownArrowImage;
            #endregion Logic


            #region 清理课件编辑器目录
            try
            {
                // Cleans the user's preparation folder, except .edux files, the folder of the
                // courseware being opened and folders that still hold auto-save data. Errors are
                // only logged, so loading continues.
                ClearWorkingPath(Path.Combine(RootPathConfig.PreparationBasePath, CoursewareEditorApp.ShowUser.UserName), VM.Course.CoursewareID.ToString());
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex.Message);
            }
            #endregion 清理课件编辑器目录


            // New courseware is already built in memory; only an existing package is read and
            // unzipped here.
            if (!VM.Course.IsNewCourseware)
            {
                OpenBusyLayer("正在打开课件，请稍候...");
                try
                {
                    #region 解析CoursewareID
                    string coursewareId = "";
                    // A package whose courseware ID cannot be read is rejected before anything is
                    // unzipped.
                    var isDecode = Ziplib.GetCoursewareIDFromEdux(out coursewareId,EduxFilePath);
                    if (!isDecode)
                    {
                        this.LoadBusy.IsOpen = false;
                        this.indicater.IsBusyIndicatorShowing = false;
                        LocalMessageBoxShow.Show("提示", "您打开的课件格式错误，将退出课件编辑器！");
                        if (ErrorEvent != null)
                        {
                            ErrorEvent.Invoke(true);
                        }
                        // Set before Close so ClosingWindow skips all saving for the unreadable
                        // package.
                        IsCloseingOutside = true;
                        Close();
                        CoursewareEditorApp.Dispose();
                        return;
                    }
                    #endregion 解析CoursewareID

                    // The ID names the working folder under PreparationRootPath. An ID string that
                    // is not a valid Guid throws here and takes the same exit as a bad format,
                    // through the catch below.
                    VM.Course.CoursewareID = new Guid(coursewareId);
                    var tempThemePath = RootPathConfig.PreparationRootPath + "\\" + VM.Course.CoursewareID;
                    bool? hasAutoSave = false;
                    string autoTime = "";
                    // Leftover files or folders in AutoPages mean an earlier session did not
                    // finish. The user is asked whether to restore, with the time of that data
                    // shown.
                    if (Directory.Exists(tempThemePath) && !CheckAutoSaveIsEmpty(Path.Combine(tempThemePath, "AutoPages"), out autoTime))
                    {
                        CloseBusyLayer();
                        AutoSaveTip autoWin = new AutoSaveTip() { AutoSaveTime = autoTime, Owner = this };
                        hasAutoSave = autoWin.ShowDialog();
                    }
                    // Only an explicit true from the dialog restores; false, a null result or no
                    // leftover data means the package is unzipped again.
                    if (hasAutoSave == true)
                    {
                        OpenBusyLayer("正在恢复课件，请稍候...");
                        // Restoring overlays the working folder: autoSaveManifest.xml replaces the
                        // manifest, and every other file goes into Pages, matching what
                        // BackupCourseware and AutoSavePage write.
                        var autoPages = Directory.GetFiles(Path.Combine(tempThemePath, "AutoPages"));
                        foreach (var fileStr in autoPages)
                        {
                            if (fileStr.Contains("autoSaveManifest"))
                            {
                                File.Copy(fileStr, Path.Combine(tempThemePath, "imsmanifest.xml.manifest"), true);
                            }
                            else
                            {
                                var fileName = fileStr.Split('\\').Last();
                                File.Copy(fileStr, Path.Combine(tempThemePath, "Pages", fileName), true);
                            }
                        }
                        IsByAutoSaveInit = true;
                    }
                    else
                    {
                        OpenBusyLayer("正在打开课件，请稍候...");
                        // Unzipping over the working folder replaces any files there with the
                        // saved package contents.
                        Ziplib.UnZip(EduxFilePath, tempThemePath, "");
                        #region 清除资源中吓的缩率图片
                        if (Directory.Exists(Path.Combine(tempThemePath, "ShowInServerThumbnails")))
                        {
                            //获得实时缩率图文件
                            var files = Directory.GetFiles(Path.Combine(tempThemePath, "ShowInServerThumbnails"));
                            foreach (var file in files)
                            {
                                var name = Path.GetFileName(file);
                                // Files in ShowInServerThumbnails whose names contain snap or .jpg
                                // are deleted right after unzipping.
                                if (name.Contains("snap") || name.Contains(".jpg"))
                                {
                                    if (File.Exists(file)) File.Delete(file);
                                }
                            }
                        }
                        #endregion 清除资源中吓的缩率图片
                    }
                    #region 解压课件
                    // Lets the busy layer paint before the blocking load.
                    WpfApplication.DoEvents();
                    // Loading returns a new Courseware that replaces VM.Course, so every later
                    // line reads the loaded course, not the one used to build the loader.
                    VM.Course = SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareLoadInstance.loadClassFilesFaster(tempThemePath + "\\imsmanifest.xml.manifest");


                    // The course name is the file name without its last extension: "unit.1.edux"
                    // splits into unit, 1, edux and gives "unit.1". A name with no dot gives an
                    // empty string.
                    if (!String.IsNullOrEmpty(EduxFilePath))
                    {
                        var name = this.EduxFilePath.Split('\\').Last();
                        var tStr = name.Split('.');
                        string str = "";
                        for (int i = 0; i <= tStr.Length - 2; i++)
                        {
                            if (i == tStr.Length - 2)
                            {
                                str = str + tStr[i];
                            }
                            else
                            {
                                str = str + tStr[i] + ".";
                            }
                        }
                        VM.Course.CoursewareName = str;
                    }

                    // Hooks full-screen and delete handlers on every page, loaded or not.
                    foreach (var page in VM.Course.PageList)
                    {
                        InitPageEvent(page);//挂靠页面的事件
                    }
                    #endregion 解压课件

                    #region 获得课件编辑器的相关参数
                    // Subject, grade and volume always come from the application's current
                    // selection, overriding anything in the package.
                    VM.Course.SubjectID = CoursewareEditorApp.SubjectID;
                    VM.Course.Gridid = CoursewareEditorApp.GradeID;
                    VM.Course.VersionType = CoursewareEditorApp.VolumeID;
                    #endregion 获得课件编辑器的相关参数

                    #region 重新设置设计器，工具栏DataContext
                    // Rebinds the panels to the newly loaded course and refreshes the property
                    // panel; these controls still held the pre-load course until now.
                    SetCoursewareOfControl();
                    GetPropertyGrid();
                    #endregion 重新设置设计器，工具栏DataContext
                }
                catch (Exception ex)
                {
                    // Any load failure takes the same exit as a bad format: message,
                    // ErrorEvent(true), close without saving, and dispose the application state.
                    Logger.Log.Error(ex);
                    this.LoadBusy.IsOpen = false;
                    this.indicater.IsBusyIndicatorShowing = false;
                    LocalMessageBoxShow.Show("提示", "您打开的课件格式错误，将退出课件编辑器！");
                    if (ErrorEvent != null)
                    {
                        ErrorEvent.Invoke(true);
                    }
                    IsCloseingOutside = true;
                    Close();
                    CoursewareEditorApp.Dispose();
                    return;
                }
            }

            //重要
            SetEditControlSize();
            // These run after the branch above for both new and opened courseware, so sizes and
            // the zoom use the current layout.
            SetThemeAndThumbnailGridHeight();
            this.RemarkGridLayOutHeight = this.RemarkGrid.ActualHeight;
            // Zoom starts in adaptive mode, following the container.
            IsAdaptive = true;
            RefreshWindowInfo();
            // For new courseware the ID is registered with the loader; for opened courseware it
            // was set from the package above.
            if (VM.Course.IsNewCourseware)
            {
                CoursewareLoad.EditorCoursewareID = VM.Course.CoursewareID.ToString();
            }

            CloseBusyLayer();
            // Auto-save starts only after loading, so it never takes snapshots of a half-loaded
            // course.
            InitAutoSaveConfig();
            // Publishes this window as the shared editor instance for other parts of the
            // application.
            CoursewareEditorApp.Editor = this;
            CommonData.Editor = this;

            // Both the bottom bar and the view model call NotifyTeaching to start teaching.
            this.BottomControl.TeachingAction = NotifyTeaching;
            this.VM.TeachingAction = NotifyTeaching;
        }

        /// <summary>
        /// Writes the current course into its working folder, zips it, and reports the new package
        /// through RefreshCourseList. A failure in either step shows a message and closes the
        /// window.
        /// </summary>
        public void CreateTempEdux()
        {
            try
            {
                // Any exception while building the working folder aborts creation and closes the
                // window.
                CreateTempCourseware();
            }
            catch (Exception)
            {
                LocalMessageBoxShow.Show("提示", "新建课件出错，将退出课件编辑器！");
                Close();
                return;
            }
            #region 课件保存
            // Without a given path the package goes under the user's preparation folder as <course
            // name>.edux.
            if (String.IsNullOrEmpty(EduxFilePath))
            {
                EduxFilePath = Path.Combine(RootPathConfig.PreparationBasePath, CoursewareEditorApp.ShowUser.UserName,
                                                             VM.Course.CoursewareName + ".edux");
            }
            // Zips the working folder into the package. Success calls RefreshCourseList with true
            // for the created flag.
            var packed = Ziplib.ZipFileDictory(VM.Course.RootPath, EduxFilePath, "", true);
            if (packed)
            {
                RefreshCourseList(VM.Course, EduxFilePath, true, true);
            }
            else
            {
                LocalMessageBoxShow.Show("提示", "新建课件出错，将退出课件编辑器！");
                Close();
            }
            #endregion 课件保存
        }

        /// <summary>
        /// Writes the manifest and page files straight into the courseware's working folder, unlike
        /// AutoSavePage, which writes to AutoPages. It runs entirely on the calling thread and
        /// returns early when nothing changed.
        /// </summary>
        public void CreateTempCourseware()
        {
            #region 课件保存
            // When nothing changed, no manifest or page files are written.
            if (!CheckCoursewareChanged())
                return;
            VM.Course.AddSerializeXml(VM.Course.CurrentPage, SerializablePage.SavePageSerialize(VM.Course.CurrentPage));
            // Waits in 100 ms steps until pending thumbnail saves leave
            // SaveTempThumbnailThreadsDic before copying thumbnails.
            while (SaveAndLoadBase.SaveTempThumbnailThreadsDic.Count != 0)
            {
                Thread.Sleep(100);
            }
            // Passes true where the auto-save path passes false, true.
            SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.CopyAllThumbnail(true);

            var copyXml = new Dictionary<CoursePage, XDocument>();
            foreach (var item in VM.Course.PageSerializeXml)
            {
                copyXml.Add(item.Key, item.Value);
            }
            //每一个页面中包含的资源
            var resourceDic = new Dictionary<CoursePage, List<Dictionary<string, string>>>();

            #region 处理每一页的结构
            // Main.png and Child.png are removed from the resource folder before resources are
            // collected, so they are not listed in the manifest.
            if (File.Exists(RootPathConfig.GetResourcePath() + "\\Main.png"))
            {
                File.Delete(RootPathConfig.GetResourcePath() + "\\Main.png");
            }
            if (File.Exists(RootPathConfig.GetResourcePath() + "\\Child.png"))
            {
                File.Delete(RootPathConfig.GetResourcePath() + "\\Child.png");
            }

            foreach (var item in VM.Course.PageList)
            {
                //每一页中包含的资源
                var resourceList = new List<Dictionary<string, string>>();
                //如果页被加载过，使用调用接口获取包含的资源列表
                if (item.IsLoaded)
                {
                    foreach (var obj in item.DesingerCanvas.Children.OfType<DesignerItem>())
                    {
                        //如果获得的资源是IGetResourceXml类型的，调用表面方法获得资源包含的文件名
                        var content = obj.Content;
                        if (content is IGetResourceXml)
                        {
                            var resourceXmlObject = content as IGetResourceXml;
                            var resName = resourceXmlObject.ResourceName;
                            var bookxmls = resourceXmlObject.GetResourceXml();

                            foreach (var s in bookxmls)
                            {
                                var dics = new Dictionary<string, string>();
                                dics[s] = resName;
                                resourceList.Add(dics);
                            }
                        }
                    }
                    //取背景资源
                    if (item.DesingerCanvas.Background is ImageBrush)
                    {
                        var bFile = Path.GetFileName(item.BackgroundImagePath);
                        // Skips the copy when the background already resolves to the same full
                        // path in the resource folder, ignoring case; otherwise the file is copied
                        // with overwrite.
                        if (File.Exists(item.BackgroundImagePath) && !String.Equals(Path.GetFullPath(item.BackgroundImagePath), Path.GetFullPath(RootPathConfig.GetResourcePath() + "\\" + bFile), StringComparison.OrdinalIgnoreCase))
                            File.Copy(item.BackgroundImagePath, RootPathConfig.GetResourcePath() + "\\" + bFile, true);
                        var dic = new Dictionary<string, string>();
                        dic[bFile] = "backgroundImage";
                        resourceList.Add(dic);
                    }
                }
                //如果页没有被加载过，则获得事先统计的
                else
                {
                    foreach (var jj in VM.Course.CoursewareStaticList.ExistFilesInPage[item])
                    {
                        var dic = new Dictionary<string, string>();
                        dic[jj] = "file";
                        resourceList.Add(dic);
                    }
                }

                resourceDic[item] = resourceList;

            }
            #endregion 处理每一页的结构

            var coursesave = SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance;
            // The working folder of this courseware, named by its ID.
            var coursewareDir = RootPathConfig.PreparationRootPath + "\\" + VM.Course.CoursewareID;
            var trueManifest = coursewareDir + "\\" + "imsmanifest.xml.manifest";
            //创建目录XML
            File.AppendAllText(trueManifest, coursesave.CreateManifestXml(), Encoding.UTF8);
            var trueDoc = XDocument.Load(trueManifest);
            var topFirstNode = trueDoc.Root.FirstNode.NextNode as XElement;
            var el = (topFirstNode.FirstNode) as XElement;
            var et = trueDoc.Root.LastNode as XElement;
            var allDocDic = new Dictionary<string, XElement>();
            //处理目录
            #region 循环外部字典

            foreach (var item in copyXml)
            {
                XNamespace adlcp = "http://www.adlnet.org/xsd/adlcp_v1p3";
                XElement resourceEl = new XElement("resource",
                    new XAttribute("identifier", "page_" + item.Key.ThumbnailsNumber),
                    new XAttribute(adlcp + "scormType", "sco"),
                    new XAttribute("type", "webcontent"),
                    new XAttribute(XNamespace.Xmlns + "adlcp", adlcp));

                #region 资源MD5加密部分
                // Each file entry gets the herf path under Resources and, if the file exists in
                // the resource folder, an MD5 of its full contents.
                foreach (var r in resourceDic[item.Key])
                {
                    foreach (var r1 in r)
                    {
                        XElement fileEl = new XElement(r1.Value, new XAttribute("herf", "Resources\\" + r1.Key));
                        var fileName = RootPathConfig.GetResourcePath() + "\\" + r1.Key;
                        if (File.Exists(fileName))
                        {
                            fileEl.Add(new XAttribute("MD5", MD5Security.GetMd5(File.ReadAllBytes(fileName))));
                        }
                        resourceEl.Add(fileEl);

                    }
                }
                #endregion 资源MD5加密部分
                et.Add(resourceEl);
                XElement itemEl = new XElement("item",
                    new XAttribute("identifier", "DC-" + item.Key.PageGuid),
                    new XAttribute("identifierref", "page_" + item.Key.ThumbnailsNumber),
                    new XElement("title", item.Key.PageName));
                if (allDocDic.Keys.Contains(item.Key.ThumbnailsNumber) == true)
                {
                    allDocDic[item.Key.ThumbnailsNumber] = itemEl;
                }
                else
                {
                    allDocDic.Add(item.Key.ThumbnailsNumber, itemEl);
                }

                #region 生成页面结构文件
                // Page files go into the Pages subfolder as page_<number>.xml.
                var fileUrl = coursewareDir + "\\Pages\\" + "page_" + item.Key.ThumbnailsNumber
                              + ".xml";
                var file1 = new FileStream(fileUrl, FileMode.OpenOrCreate);
                var streamWriter = new StreamWriter(file1, Encoding.UTF8);
                streamWriter.Write(item.Value.ToString());
                streamWriter.Close();
                file1.Close();
                #endregion 生成页面结构文件
            }
            #endregion 循环外部字典
            #region 按序添加引用以及图片
            // Items are appended in order of keys "1" up to the number of distinct page numbers,
            // the same ordering rule as the auto-save path.
            for (var i = 1; i <= allDocDic.Count; i++)
            {
                var temp = i;
                var key = temp.ToString();
                if (allDocDic.Keys.Contains(key))
                    el.Add(allDocDic[key]);
            }
            #endregion 按序添加引用以及图片
            // Saves the manifest with the item and resource entries added above.
            trueDoc.Save(trueManifest);
            #endregion 课件保存
        }

        /// <summary>
        /// The message text is always updated, but the overlay is shown only when the window is not
        /// minimized. DoEvents lets it paint before the caller starts blocking work on this thread.
        /// </summary>
        public void OpenBusyLayer(string showText)
        {
            popname.Text = showText;
            if (WindowState != WindowState.Minimized)
            {
                LoadBusy.IsOpen = true;
                indicater.IsBusyIndicatorShowing = true;
                WpfApplication.DoEvents();
            }
        }
        /// <summary>
        /// Can be called even if the overlay was never opened; both flags are simply set to false.
        /// </summary>
        public void CloseBusyLayer()
        {
            indicater.IsBusyIndicatorShowing = false;
            LoadBusy.IsOpen = false;
        }

        /// <summary>
        /// Deletes every non-.edux file in path, and empties and deletes each subfolder except the
        /// one named EditingCoursewareID and any whose AutoPages folder holds data.
        /// Directory.Delete is not recursive, so a subfolder that still contains something throws.
        /// </summary>
        private void ClearWorkingPath(string path, string EditingCoursewareID)
        {
            if (!Directory.Exists(path))
                return;
            string[] filesInDirectory = Directory.GetFiles(path);
            string[] dirsInDirectory = Directory.GetDirectories(path);

            foreach (string dir in dirsInDirectory)
            {
                string autoSaveTime = "";
                // A folder kept for auto-save recovery survives, so the restore prompt can still
                // be offered when that courseware is opened.
                if (dir.Split('\\').Last() != EditingCoursewareID && CheckAutoSaveIsEmpty(Path.Combine(dir, "AutoPages"), out autoSaveTime))
                {
                    ClearWorkingPath(dir, EditingCoursewareID);
                    Directory.Delete(dir);
                }
            }

            foreach (string file in filesInDirectory)
            {
                // Packages are kept; every other file has its read-only state changed before
                // deletion.
                if (String.Equals(Path.GetExtension(file), ".edux", StringComparison.OrdinalIgnoreCase))
                    continue;
                FileHelper.ChangeReadOnlyState(file);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Returns true when the folder is missing or has neither files nor subfolders. The out
        /// value is the last write time of the first file listed, or 2000年01月01日 00时00分 when there
        /// are no files.
        /// </summary>
        private bool CheckAutoSaveIsEmpty(string path, out string autoSaveTime)
        {
            var isEmpty = true;
            // Year padded to four digits, the other parts to two: a file written at 9:05 on 3 July
            // 2023 gives 2023年07月03日 09时05分.
            var timeStr = "{0:0000}年{1:00}月{2:00}日 {3:00}时{4:00}分";
            int year = 2000;
            int month = 1;
            int day = 1;
            int hour = 0;
            int minute = 0;
            if (Directory.Exists(path))
            {
                var autoSaveFiles = Directory.GetFiles(path);
                var autoSaveDirs = Directory.GetDirectories(path);
                if (autoSaveFiles.Length > 0 || autoSaveDirs.Length > 0)
                    isEmpty = false;
                if (autoSaveFiles.Length > 0)
                {
                    // Only the first file returned by GetFiles is used, not the newest one.
                    var filerInfo = new FileInfo(autoSaveFiles[0]);
                    var time = filerInfo.LastWriteTime;
                    year = time.Year;
                    month = time.Month;
                    day = time.Day;
                    hour = time.Hour;
                    minute = time.Minute;
                }
            }
            autoSaveTime = String.Format(timeStr, year, month, day, hour, minute);
            return isEmpty;
        }

        /// <summary>
        /// 初始化新加入页面的事件
        /// </summary>
        /// <param name="page">添加的课件</param>
        private void InitPageEvent(CoursePage page)
        {
            // Every canvas child is treated as a DesignerItem. Removing each handler before adding
            // it means repeated calls for the same page leave one subscription per event.
            foreach (var item in page.DesingerCanvas.Children)
            {
                var designerItem = item as DesignerItem;
                // Flash items get delete, full-screen, loaded and reset handlers; PDF items get
                // only full-screen; video items get delete and full-screen enter, exit and reset
                // handlers.
                if (designerItem.Content is FlashDisplayer)
                {
                    designerItem.Deleted -= FileBase.item_Deleted;
                    designerItem.Deleted += FileBase.item_Deleted;
                    var player = designerItem.Content as FlashDisplayer;
                    player.FullScreenBtnClick -= new EventHandler<EventArgs>(FileBase.player_FullScreenBtnClick);
                    player.FullScreenBtnClick += new EventHandler<EventArgs>(FileBase.player_FullScreenBtnClick);
                    player.FlashPlayerLoaded -= new EventHandler<EventArgs>(FileBase.player_FlashPlayerLoaded);
                    player.FlashPlayerLoaded += new EventHandler<EventArgs>(FileBase.player_FlashPlayerLoaded);
                    player.ResetFileEvent -= new EventHandler<EventArgs>(FileBase.player_ResetFileEvent);
                    player.ResetFileEvent += new EventHandler<EventArgs>(FileBase.player_ResetFileEvent);
                }
                else if (designerItem.Content is PdfMaterialControl)
                {
                    var pdfCtrl = designerItem.Content as PdfMaterialControl;
                    pdfCtrl.FullScreenBtnClick -= FileBase.pdfCtrl_FullScreenBtnClick;
                    pdfCtrl.FullScreenBtnClick += FileBase.pdfCtrl_FullScreenBtnClick;
                }
                //初始化视频控件
                else if (designerItem.Content is VideoDisplayer)
                {
                    designerItem.Deleted -= FileBase.item_Deleted;
                    designerItem.Deleted += FileBase.item_Deleted;
                    var player = designerItem.Content as VideoDisplayer;
                    player.OnVideoFullScreen -= FileBase.player_OnVideoFullScreen;
                    player.OnVideoFullScreen += FileBase.player_OnVideoFullScreen;
                    player.OnExitVideoFullScreen -= FileBase.player_OnExitVideoFullScreen;
                    player.OnExitVideoFullScreen += FileBase.player_OnExitVideoFullScreen;
                    player.OnResetFileForVideoFullScreen -= FileBase.player_OnResetFileForVideoFullScreen;
                    player.OnResetFileForVideoFullScreen += FileBase.player_OnResetFileForVideoFullScreen;
                }
            }
            // The page-level video full-screen events route to the view model's static full-screen
            // methods.
            page.DesingerCanvas.OnVideoFullScreen -= new Action<UserControl>(DesingerCanvas_OnVideoFullScreen);
            page.DesingerCanvas.OnVideoFullScreen += new Action<UserControl>(DesingerCanvas_OnVideoFullScreen);
            page.DesingerCanvas.OnExitVideoFullScreen -= new Action<UserControl>(DesingerCanvas_OnExitVideoFullScreen);
            page.DesingerCanvas.OnExitVideoFullScreen += new Action<UserControl>(DesingerCanvas_OnExitVideoFullScreen);
        }

        /// <summary>
        /// 卸载页面的事件
        /// </summary>
        /// <param name="page">删除的课件</param>
        private void UninitPageEvent(CoursePage page)
        {
            // Removes what InitPageEvent attached, then cuts the canvas off from the property grid
            // and disposes its animation manager, so the page cannot be used for editing
            // afterwards.
            foreach (var item in page.DesingerCanvas.Children)
            {
                var designerItem = item as DesignerItem;
                if (designerItem.Content is FlashDisplayer)
                {
                    designerItem.Deleted -= FileBase.item_Deleted;
                    var player = designerItem.Content as FlashDisplayer;
                    player.FullScreenBtnClick -= FileBase.player_FullScreenBtnClick;
                    player.FlashPlayerLoaded -= FileBase.player_FlashPlayerLoaded;
                    player.ResetFileEvent -= FileBase.player_ResetFileEvent;
                }
                else if (designerItem.Content is PdfMaterialControl)
                {
                    var pdfCtrl = designerItem.Content as PdfMaterialControl;
                    pdfCtrl.FullScreenBtnClick -= FileBase.pdfCtrl_FullScreenBtnClick;
                }
                //卸载视频控件的视频全屏事件
                else if (designerItem.Content is VideoDisplayer)
                {
                    designerItem.Deleted -= FileBase.item_Deleted;
                    var player = designerItem.Content as VideoDisplayer;
                    player.OnVideoFullScreen -= FileBase.player_OnVideoFullScreen;
                    player.OnExitVideoFullScreen -= FileBase.player_OnExitVideoFullScreen;
                    player.OnResetFileForVideoFullScreen -= FileBase.player_OnResetFileForVideoFullScreen;
                }
            }
            page.DesingerCanvas.OnVideoFullScreen -= new Action<UserControl>(DesingerCanvas_OnVideoFullScreen);
            page.DesingerCanvas.OnExitVideoFullScreen -= new Action<UserControl>(DesingerCanvas_OnExitVideoFullScreen);
            // Clearing the callback stops the canvas from calling back into this window after
            // teardown.
            page.DesingerCanvas.GetPropertyGrid = null;
            page.DesingerCanvas.AniManager.Dispose();
        }

        /// <summary>
        /// Forwards to the static EditorWindowViewModel methods, so these handlers can be removed
        /// by method identity in UninitPageEvent.
        /// </summary>
        void DesingerCanvas_OnExitVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.ExitVideoFullScreen(obj);
        }

        void DesingerCanvas_OnVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.VideoFullScreen(obj);
        }
        /// <summary>
        /// 顶部条鼠标左键拖动
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press that started in the undo/redo area is ignored once, and the flag is cleared
            // for the next press.
            if (skipTitleBarDrag)
            {
                skipTitleBarDrag = false;
                return;
            }
            // Only a restored window can be dragged; after a move the new position is copied into
            // the course's window info.
            if (this.IsMaxWindow == false)
            {
                this.DragMove();
                RefreshWindowInfo();
            }
        }

        /// <summary>
        /// 退出编辑器
        /// </summary>
        private void TitlePanelCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Stops the current page's media and clears selection and the tool mode before
            // closing.
            if (VM.Course.CurrentPage != null)
            {
                VM.Course.CurrentPage.DesingerCanvas.designerItemType = DesignerItemType.Cursor;
                VM.Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();
                VM.Course.CurrentPage.DesingerCanvas.CurrentItemList = null;
                FileControlFactory.StopCurrentPageMedias(VM.Course.CurrentPage);
            }
            // Marks this close as coming from the close button, so Window_Closing logs the button
            // entry instead of the generic one.
            IsCloseClick = true;
            CommMethod.AddOperatorLog("KJBJ-BC046");
            this.Close();
        }

        /// <summary>
        /// 窗口最小化
        /// </summary>
        private void TitlePanelMinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 窗口最大化
        /// </summary>
        private void TitlePanelWindowedBurtton_Click(object sender, RoutedEventArgs e)
        {
            SetScreenMaxMin(sender);
        }

        /// <summary>
        /// The maximized state is decided by comparing the height with the work area, not by
        /// WindowState. A non-null maxButton means the user clicked, which updates the button tooltip
        /// and logs the action.
        /// </summary>
        public void SetScreenMaxMin(object maxButton = null)
        {
            WorkAreaWidth = SystemParameters.WorkArea.Width;
            WorkAreaHeigth = SystemParameters.WorkArea.Height;
            // Compares heights, not WindowState. With a 1920 by 1040 work area, any other height
            // maximizes to 1920 by 1040 at 0,0.
            if (this.Height != WorkAreaHeigth)
            {
                this.Height = WorkAreaHeigth;
                this.Width = WorkAreaWidth;
                this.Top = 0;
                this.Left = 0;
                if (maxButton != null)
                    (maxButton as Button).ToolTip = "向下还原";
                TitlePanelWindowedButtonImage.Source = WindowedImage;
                IsMaxWindow = true;
                DragVisiable = Visibility.Collapsed;
                if (maxButton != null)
                {
                    CommMethod.AddOperatorLog("KJBJ-BC049");
                }
            }
            else
            {
                // Restoring always uses 900 by 700, centered: with a 1920 by 1040 work area the
                // window goes to left (1920 - 900) / 2 = 510 and top (1040 - 700) / 2 = 170.
                this.Height = 700;
                this.Width = 900;
                this.Left = (WorkAreaWidth - this.Width) / 2;
                this.Top = (WorkAreaHeigth - this.Height) / 2;
                if (maxButton != null)
                    (maxButton as Button).ToolTip = "最大化";
                TitlePanelWindowedButtonImage.Source = MaxImage;
                IsMaxWindow = false;
                DragVisiable = Visibility.Visible;
                if (maxButton != null)
                {
                    CommMethod.AddOperatorLog("KJBJ-BC048");
                }
            }
            RefreshWindowInfo();

        }

        /// <summary>
        /// Puts back an exact size and position saved before a full-screen view, and marks the
        /// window as not maximized without checking the work area.
        /// </summary>
        public void SetScreenReduction(object maxButton, double oldHeight, double oldWidth, double oldLocationX, double oldLocationY)
        {
            this.Height = oldHeight;
            this.Width = oldWidth;
            this.Left = oldLocationX;
            this.Top = oldLocationY;
            if (maxButton != null)
                (maxButton as Button).ToolTip = "最大化";
            TitlePanelWindowedButtonImage.Source = MaxImage;
            IsMaxWindow = false;
            DragVisiable = Visibility.Visible;
            RefreshWindowInfo();

        }

        /// <summary>
        /// flash全屏播放
        /// </summary>
        /// <param name="player">flash资源的控件</param>
        public void FlashPlayerFullScreen(FlashDisplayer player)
        {
            // Entering full screen records whether the window was maximized. If not, it saves the
            // window bounds and maximizes, then moves the player out of its DesignerItem into the
            // full-screen host, sized to the window.
            if (player.VM.IsFullScreen)//如果需要全屏播放
            {
                //保存当前窗口大小及位置信息
                //保存flash资源原始宽度，父类型信息。
                player.VM.IsMaxScreenForNormal = IsMaxScreen;
                if (!player.VM.IsMaxScreenForNormal)                //记录全屏前窗口大小以及位置
                {
                    VM.NormalScreenHeight = this.ActualHeight;
                    VM.NormalScreenWidth = this.ActualWidth;
                    VM.NormalScreenLocationX = this.Left;
                    VM.NormalScreenLocationY = this.Top;
                    SetScreenMaxMin(BtnMax);
                }
                (player.Parent as DesignerItem).Content = null;
                VM.FullPlayerVisiable = true;
                VM.FullFlashPlayer = player;
                VM.FullFlashPlayer.MaxHeight = this.ActualHeight;
                VM.FullFlashPlayer.MaxWidth = this.ActualWidth;
                VM.FullFlashPlayer.Height = this.ActualHeight;
                VM.FullFlashPlayer.Width = this.ActualWidth;
            }
            else
            {
                // Leaving full screen restores the saved window bounds only if the window was
                // restored before, then puts the player back into its saved parent at its saved
                // size.
                if (!player.VM.IsMaxScreenForNormal)
                {
                    SetScreenReduction(BtnMax, VM.NormalScreenHeight, VM.NormalScreenWidth, VM.NormalScreenLocationX, VM.NormalScreenLocationY);
                }
                VM.FullPlayerVisiable = false;
                VM.FullFlashPlayer = null;
                player.Height = player.VM.NormalScreenHeight;
                player.Width = player.VM.NormalScreenWidth;
                player.VM.NormalScreenParent.Content = player;
            }
        }

        /// <summary>
        /// pdf资源全屏播放
        /// </summary>
        /// <param name="pdfCtrl">pdf资源的控件</param>
        public void PdfControlFullScreen(PdfMaterialControl pdfCtrl)
        {
            // Same flow as FlashPlayerFullScreen for PDF content; entering also moves keyboard
            // focus to the window's root grid.
            if (pdfCtrl.VM.IsFullScreen)//如果需要全屏播放
            {
                //保存当前窗口大小及位置信息
                //保存pdf资源原始宽度，父类型信息。
                pdfCtrl.VM.IsMaxScreenForNormal = IsMaxScreen;
                if (!pdfCtrl.VM.IsMaxScreenForNormal)                //记录全屏前窗口大小以及位置
                {
                    VM.NormalScreenHeight = this.ActualHeight;
                    VM.NormalScreenWidth = this.ActualWidth;
                    VM.NormalScreenLocationX = this.Left;
                    VM.NormalScreenLocationY = this.Top;
                    SetScreenMaxMin(BtnMax);
                }
                (pdfCtrl.Parent as DesignerItem).Content = null;
                VM.FullPlayerVisiable = true;
                VM.FullFlashPlayer = pdfCtrl;
                VM.FullFlashPlayer.MaxHeight = this.ActualHeight;
                VM.FullFlashPlayer.MaxWidth = this.ActualWidth;
                VM.FullFlashPlayer.Height = this.ActualHeight;
                VM.FullFlashPlayer.Width = this.ActualWidth;
                (this.Content as Grid).Focusable = true;
                // Focus moves to the root Grid, made focusable just above, so the window receives
                // keyboard input while the PDF is shown full screen.
                FocusManager.SetFocusedElement(this, this.Content as Grid);
            }
            else
            {
                if (!pdfCtrl.VM.IsMaxScreenForNormal)
                {
                    SetScreenReduction(BtnMax, VM.NormalScreenHeight, VM.NormalScreenWidth, VM.NormalScreenLocationX, VM.NormalScreenLocationY);
                }
                VM.FullPlayerVisiable = false;
                VM.FullFlashPlayer = null;
                pdfCtrl.Height = pdfCtrl.VM.NormalScreenHeight;
                pdfCtrl.Width = pdfCtrl.VM.NormalScreenWidth;
                pdfCtrl.VM.NormalScreenParent.Content = pdfCtrl;
            }
        }
        /// <summary>
        /// 顶部条鼠标左键双击
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Skipped once when the press began in the undo/redo area.
            if (skipTitleBarMaximize)
            {
                skipTitleBarMaximize = false;
                return;
            }
            // Only a double-click toggles between maximized and restored; single clicks do nothing
            // here.
            if (e.ClickCount != 2)
                return;
            else
            {
                SetScreenMaxMin();
            }

        }

        /// <summary>
        /// 撤销重做上端容器里鼠标事件，为了阻止页面自动缩放字体效果
        /// </summary>
        private void UndoRedo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This press also reaches the title-bar handlers, which see these flags and skip their
            // maximize or drag action once.
            skipTitleBarMaximize = true;
            skipTitleBarDrag = true;
        }
        /// <summary>
        /// 容器大小发生改变
        /// </summary>
        private void ContainEditControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // In adaptive mode the zoom and its percentage label follow the container. With a
            // fixed zoom, only the editor size is recomputed from the unchanged scale.
            if (IsAdaptive)
            {
                GetAdaptiveScale();
                this.BottomControl.MyTextBlockText = (VM.Course.Scale * 100).ToString() + "%";
            }
            SetEditControlSize();

        }
        /// <summary>
        /// 计算控件随容器大小改变后的比例
        /// </summary>
        private void SetEditControlSize()
        {
            // The content is scaled by a layout transform, and the EditControl frame is sized to
            // the scaled 1024 by 768 page plus 8 px.
            this.ContentGrid.LayoutTransform = new ScaleTransform(VM.Course.Scale, VM.Course.Scale);
            try
            {
                // Scale 1.02 gives 1024 * 1.02 + 8 = 1052.48 by 768 * 1.02 + 8 = 791.36. A scale
                // of 0 or below is sized as 1, giving 1032 by 776.
                this.EditControl.Width = 1024 * (VM.Course.Scale <= 0 ? 1 : VM.Course.Scale) + 8;
                this.EditControl.Height = 768 * (VM.Course.Scale <= 0 ? 1 : VM.Course.Scale) + 8;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }

        }
        /// <summary>
        /// 更新当前容器自适应的倍数
        /// </summary>
        private void GetAdaptiveScale()
        {
            // Fits the 1024 by 768 page into the container with a 0.02 margin, rounded to two
            // decimals, using whichever side limits the fit.
            IsAdaptive = true;
            // A container taller than 3/4 of its width is limited by width: 1000 by 900 gives
            // round(1000/1024 - 0.02, 2) = 0.96. Otherwise height decides: 1200 by 800 gives
            // round(800/768 - 0.02, 2) = 1.02.
            if (this.ContainEditControl.ActualHeight > this.ContainEditControl.ActualWidth * 0.75)
            {
                VM.Course.Scale = Math.Round(this.ContainEditControl.ActualWidth / 1024 - 0.02, 2);

            }
            else
            {
                VM.Course.Scale = Math.Round(this.ContainEditControl.ActualHeight / 768 - 0.02, 2);

            }
        }

        /// <summary>
        /// 点击左侧GridSplitter按钮事件
        /// </summary>
        private void GridSplitterLeftButtonClick(object sender, RoutedEventArgs e)
        {
            ThemeAndThumbnailGridVisibility();

        }

        /// <summary>
        /// 左侧GridSpliter按钮触发事件，设置显示或隐藏left和top
        /// </summary>
        private void ThemeAndThumbnailGridVisibility()
        {
            // Collapsing sets the column MinWidth to 0 so the column can shrink; showing restores
            // 135 px. The arrow image then points the way the next click will move the panel.
            if (ThemeAndThumbnailGrid.Visibility == Visibility.Visible)
            {
                LeftMinWidth.MinWidth = 0;
                ButtonAttachedProperty.SetImage(this.LeftGridSplitter, SplitterButtonRightImage);
                ThemeAndThumbnailGrid.Visibility = Visibility.Collapsed;
                CommMethod.AddOperatorLog("KJBJ-BC014");
            }
            else
            {
                LeftMinWidth.MinWidth = 135;
                ButtonAttachedProperty.SetImage(this.LeftGridSplitter, SplitterButtonLeftImage);
                ThemeAndThumbnailGrid.Visibility = Visibility.Visible;
                CommMethod.AddOperatorLog("KJBJ-BC016");
            }
        }

        /// <summary>
        /// 鼠标经过左侧gridSpliter按钮
        /// </summary>
        private void GridSplitterLeftButtonMouseEnter(object sender, MouseEventArgs e)
        {
            // Decides which hover image to show by comparing the current image reference with the
            // left image.
            if (ButtonAttachedProperty.GetImage(LeftGridSplitter) == SplitterButtonLeftImage)
            {
                ButtonAttachedProperty.SetImage(LeftGridSplitter, SplitterButtonLeftHoverImage);
            }
            else
            {
                ButtonAttachedProperty.SetImage(LeftGridSplitter, SplitterButtonRightHoverImage);
            }
        }

        /// <summary>
        /// 鼠标离开左侧gridSpliter按钮
        /// </summary>
        private void GridSplitterLeftButtonMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving restores the non-hover image matching the panel's visibility.
            if (ThemeAndThumbnailGrid.Visibility == Visibility.Visible)
            {
                ButtonAttachedProperty.SetImage(LeftGridSplitter, SplitterButtonLeftImage);
            }
            else
            {
                ButtonAttachedProperty.SetImage(LeftGridSplitter, SplitterButtonRightImage);
            }
        }

        /// <summary>
        /// 点击右侧GridSplitter按钮事件
        /// </summary>
        private void GridSplitterRightButtonClick(object sender, RoutedEventArgs e)
        {
            PropertyGridVisibility("click");
        }

        /// <summary>
        /// Toggles the property panel and its 270 px minimum column width. buttonTag only chooses
        /// which log entry is written: "click" for the splitter, "bottomclick" for the bottom bar,
        /// none otherwise.
        /// </summary>
        private void PropertyGridVisibility(string buttonTag)
        {
            if (this.PropertyGrid.Visibility == Visibility.Visible)
            {
                RightMinWidth.MinWidth = 0;
                ButtonAttachedProperty.SetImage(this.RightGridSplitter, SplitterButtonLeftImage);
                this.PropertyGrid.Visibility = Visibility.Collapsed;
                if (buttonTag == "click")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC036");
                }
                else if (buttonTag == "bottomclick")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC037");
                }
            }
            else
            {
                RightMinWidth.MinWidth = 270;
                ButtonAttachedProperty.SetImage(this.RightGridSplitter, SplitterButtonRightImage);
                this.PropertyGrid.Visibility = Visibility.Visible;
                if (buttonTag == "click")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC038");
                }
                else if (buttonTag == "bottomclick")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC039");
                }
            }
        }
        private void GridSplitterRightButtonMouseEnter(object sender, MouseEventArgs e)
        {
            if (ButtonAttachedProperty.GetImage(RightGridSplitter) == SplitterButtonLeftImage)
            {
                ButtonAttachedProperty.SetImage(RightGridSplitter, SplitterButtonLeftHoverImage);
            }
            else
            {
                ButtonAttachedProperty.SetImage(RightGridSplitter, SplitterButtonRightHoverImage);
            }
        }
        private void GridSplitterRightButtonMouseLeave(object sender, MouseEventArgs e)
        {
            if (this.PropertyGrid.Visibility == Visibility.Visible)
            {
                ButtonAttachedProperty.SetImage(RightGridSplitter, SplitterButtonRightImage);
            }
            else
            {
                ButtonAttachedProperty.SetImage(RightGridSplitter, SplitterButtonLeftImage);
            }
        }

        /// <summary>
        /// 点击下侧GridSplitter按钮事件
        /// </summary>
        private void GridSplitterDownButtonClick(object sender, RoutedEventArgs e)
        {
            RemarkGridVisibility("click");
        }

        private void RemarkGridVisibility(string buttonTag)
        {
            // Hiding saves the current actual height and sets the row to 0 px; showing restores
            // that saved height. isRemarkVisiable tracks which state the row is in.
            if (isRemarkVisiable)
            {
                remarkLastHeight = this.RemarkGridLayout.ActualHeight;
                RemarkGridLayout.Height = new GridLength(0, GridUnitType.Pixel);
                ButtonAttachedProperty.SetImage(this.DownGridSplitter, SplitterButtonUpImage);
                isRemarkVisiable = false;
                if (buttonTag == "click")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC031");
                }
                else if (buttonTag == "bottomclick")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC032");
                }
            }
            else
            {
                // Restores the height saved by the last hide or the last splitter drag.
                RemarkGridLayout.Height = new GridLength(remarkLastHeight, GridUnitType.Pixel);
                ButtonAttachedProperty.SetImage(this.DownGridSplitter, SplitterButtonDownImage);
                isRemarkVisiable = true;
                if (buttonTag == "click")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC033");
                }
                else if (buttonTag == "bottomclick")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC034");
                }
            }
        }

        private void DownGridSplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Dragging the splitter to 0 counts as hiding the panel, so the next click shows it
            // again at the saved height.
            remarkLastHeight = this.RemarkGridLayout.ActualHeight;
            if (remarkLastHeight > 0) { isRemarkVisiable = true; } else { isRemarkVisiable = false; }
        }

        /// <summary>
        /// 鼠标离开GridSplitter下端按钮
        /// </summary>
        private void GridSplitterDownButtonMouseLeave(object sender, MouseEventArgs e)
        {
            // The images follow isRemarkVisiable, which clicks and drags both keep up to date.
            if (isRemarkVisiable)
            {
                ButtonAttachedProperty.SetImage(DownGridSplitter, SplitterButtonDownImage);
            }
            else
            {
                ButtonAttachedProperty.SetImage(DownGridSplitter, SplitterButtonUpImage);
            }
        }
        /// <summary>
        /// 鼠标进入GridSplitter下端按钮
        /// </summary>
        private void GridSplitterDownButtonMouseEnter(object sender, MouseEventArgs e)
        {
            if (isRemarkVisiable)
            {
                ButtonAttachedProperty.SetImage(DownGridSplitter, SplitterButtonDownHoverImage);
            }
            else
            {
                ButtonAttachedProperty.SetImage(DownGridSplitter, SplitterButtonUpHoverImage);
            }
        }

        /// <summary>
        /// 窗口大小改变事件
        /// </summary>
        private void MainWindowSizaChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing the window changes the middle area, so the side panel heights and the
            // course's window info are refreshed.
            SetThemeAndThumbnailGridHeight();
            RefreshWindowInfo();
        }

        /// <summary>
        /// 设置主题按钮点击事件
        /// </summary>
        private void ThemeButtonClick(object sender, RoutedEventArgs e)
        {
            // The log entry depends on which panel was visible before the switch.
            if (ThumbnailGrid.Visibility == Visibility.Visible)
            {
                CommMethod.AddOperatorLog("KJBJ-BC011");
            }
            else
            {
                CommMethod.AddOperatorLog("KJBJ-BC012");
            }
            SetThemeAndThumbnailGridVisibility();
        }

        /// <summary>
        /// 设置缩略图按钮点击事件
        /// </summary>
        private void ThumbnailButtonClick(object sender, RoutedEventArgs e)
        {
            if (ThumbnailGrid.Visibility == Visibility.Visible)
            {
                CommMethod.AddOperatorLog("KJBJ-BC015");
            }
            else
            {
                CommMethod.AddOperatorLog("KJBJ-BC013");
            }
            SetThemeAndThumbnailGridVisibility();
        }

        /// <summary>
        /// 设置主题和缩略图界面是否可显，并且在显示时把滚动条滑动到指定图标
        /// </summary>
        private void SetThemeAndThumbnailGridVisibility()
        {
            // Switches between the thumbnail and theme panels and scrolls the selected entry of
            // the newly shown list into view.
            if (ThumbnailGrid.Visibility == Visibility.Visible)
            {
                ThumbnailButtonImage.Source = RightArrowImage;
                ThemeButtonImage.Source = DownArrowImage;
                ThemeImage.Source = ThImageHoner;
                ThumbnailImage.Source = TbImage;
                ThumbnailGrid.Visibility = Visibility.Collapsed;
                ThemeGrid.Visibility = Visibility.Visible;
                Themes.ThemesList.ScrollIntoView(this.Themes.ThemesList.SelectedItem);
            }
            else
            {
                ThumbnailButtonImage.Source = DownArrowImage;
                ThemeButtonImage.Source = RightArrowImage;
                ThemeImage.Source = ThImage;
                ThumbnailImage.Source = TbImageHover;
                ThemeGrid.Visibility = Visibility.Collapsed;
                ThumbnailGrid.Visibility = Visibility.Visible;
                Thumbnails.iconList.ScrollIntoView(Thumbnails.iconList.SelectedItem);
            }
            // Copies the current theme id into ThemeOldId on every switch.
            VM.Course.ThemeOldId = VM.Course.ThemeId;
        }

        /// <summary>
        /// 设置主题和缩略图界面高度
        /// </summary>
        private void SetThemeAndThumbnailGridHeight()
        {
            // Both panels are 54 px shorter than the middle area. A middle area under 54 px gives
            // a negative height, which WPF rejects with an exception, and the empty catch leaves
            // the old heights.
            try
            {
                ThumbnailGrid.Height = this.MiddleControl.ActualHeight - 54;
                ThemeGrid.Height = this.MiddleControl.ActualHeight - 54;
            }
            catch (Exception)
            {
            }
        }

        private void ThumbnailGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The thumbnail list is kept 31 px shorter than the panel; both size handlers set the
            // list in Thumbnails.
            double heigth = ThumbnailGrid.ActualHeight;
            Thumbnails.iconList.Height = heigth - 31;
        }
        private void ThemeGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double heigth = ThemeGrid.ActualHeight;
            Thumbnails.iconList.Height = heigth - 31;
        }
        /// <summary>
        /// 底部菜单点击事件
        /// </summary>
        private void BottomControl_Alarm(object sender, EventArgs e)
        {
            // sender.ToString() is either a command name or, for the default case, a zoom
            // percentage.
            var content = sender.ToString();
            switch (content)
            {
                case "Thumbnail":
                    ThemeAndThumbnailGridVisibility();
                    break;
                case "Property":
                    PropertyGridVisibility("bottomclick");
                    break;
                case "Remark":
                    RemarkGridVisibility("bottomclick");
                    break;
                case "Scale":
                    GetAdaptiveScale();
                    SetEditControlSize();
                    BottomControl.MyTextBlockText = (VM.Course.Scale * 100).ToString() + "%";
                    break;
                case "Slider":
                    {
                        // Slider values are percentages: 80 sets scale 0.8. A value equal to the
                        // current scale changes nothing and leaves adaptive mode as it was.
                        var newvalue = (((e as RoutedPropertyChangedEventArgs<double>).NewValue) / 100.0);
                        if (newvalue == VM.Course.Scale)
                        {
                            break;
                        }
                        else
                        {
                            VM.Course.Scale = newvalue;
                        }
                        IsAdaptive = false;
                        SetEditControlSize();
                    }
                    break;
                default:
                    // Any other sender text must parse as a number; "150" sets scale 1.5 and
                    // switches to fixed zoom. Text that does not parse makes double.Parse throw.
                    VM.Course.Scale = double.Parse(sender.ToString()) / 100;
                    IsAdaptive = false;
                    SetEditControlSize();
                    break;
            }
        }

        /// <summary>
        /// 窗口关闭处理
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Full-screen media are restored first, so the window bounds are back to normal before
            // saving or teardown.
            RecoverWin();
            ClosingWindow(e);
            // Closes not started by the close button get their own log entry.
            if (!IsCloseClick)
            {
                CommMethod.AddOperatorLog("KJBJ-BC047");
            }
            IsCloseClick = false;

        }




        /// <summary>
        /// 关闭窗口时保存、打包课件并释放资源
        /// </summary>
        /// <param name="e"></param>
        private void ClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            // Becomes the created flag passed to RefreshCourseList: true when a package was zipped
            // or, for new courseware, when the course stays unsaved and unchanged.
            bool resultCreate = false;
            // The flag stays set through any save called below, so SaveCoursewareDo zips the
            // package; every cancelling return resets it.
            IsEditorWindowCloseing = true;
            // Closing triggered by a load failure skips every check and save, and goes straight to
            // teardown.
            if (!IsCloseingOutside)
            {
                //判断是否有素材在下载
                if (SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.HasItemDownloading())
                {
                    // Downloads still running must be confirmed in a dialog; anything but true
                    // cancels the close.
                    var win = new SaveWithLoadingControl();
                    win.Owner = this;
                    win.ShowDialog();
                    if (win.DialogResult != true)
                    {
                        CloseActionCancled = true;
                        IsEditorWindowCloseing = false;
                        e.Cancel = true;
                        return;
                    }
                }
                CloseActionCancled = false;
                // While the classroom window opened by this editor is still open, closing is
                // refused.
                if (IsOpenIntelligetClass() && IsOpenIntelligetClassByEditor)//如果互动课堂打开正在编辑的课件
                {
                    LocalMessageBoxShow.Show("提示", "互动课堂已打开正在编辑的课件，请先关闭互动课堂！");
                    IsEditorWindowCloseing = false;
                    e.Cancel = true;
                    return;
                }
                //是否有页被修改,修改过的页再次保存到本地是否还是初始状态
                var isChanged = CheckCoursewareChanged();
                //点击了关闭x，并且未进行保存课件的操作
                if (isChanged == false)
                {
                    //自动保存新建的课件
                    if (IsCreateNewEdux && !IsHasSave)
                        resultCreate = true;
                    //自动保存过打开课件，自动保存未立即进行基础课件保存
                    else
                    {
                        // An unchanged course restored from auto-save counts as saved, so it is
                        // zipped into the package below.
                        if (IsByAutoSaveInit)//把自动保存的课件进行压缩备份
                        {
                            IsByAutoSaveInit = false;
                            IsHasSave = true;
                        }
                        if (IsHasSave)
                        {
                            OpenBusyLayer("正在打包课件，请稍候...");
                            Utils.RemovePath(RootPathConfig.GetAutoPagePath());
                            // Checks up to 10 times whether the package can be rewritten, sleeping
                            // 300 ms after each failure (about 3 seconds in all). count reaches 0
                            // only when all 10 checks fail; success on check k leaves 11 - k.
                            int count = 10;
                            do
                            {
                                if (Ziplib.IsEduxCanReWrite(EduxFilePath))
                                {
                                    break;
                                }
                                Thread.Sleep(300);
                            } while (--count > 0);
                            // If the package stays locked, the close is cancelled and the working
                            // folder is left unzipped.
                            if (count == 0)
                            {
                                CloseBusyLayer();
                                LocalMessageBoxShow.Show("提示", "课件保存失败，请重试");
                                e.Cancel = true;
                                return;
                            }
                            // The created flag is set even when the zip fails; only
                            // IsCreateNewEdux depends on the result.
                            bool result = Ziplib.ZipFileDictory(VM.Course.RootPath, EduxFilePath, "", true);
                            if (result)
                                IsCreateNewEdux = true;
                            IsHasSave = false;
                            IsEditorWindowCloseing = false;
                            resultCreate = true;
                            CloseBusyLayer();
                        }
                    }
                }
                else//点击了关闭按键，并且课件已修改，进行阻止提示
                {
                    // A changed course always shows the save dialog; the user's choices are read
                    // back from VM.Course.IsSaveCourseware and IsUploadCheck.
                    ClosedToSave windowClose = null;
                    if (VM.Course.IsMustToUpload)//通过素材云引用课件自动上传
                    {
                        windowClose = new ClosedToSave(this.VM.Course, false);
                    }
                    else
                    {
                        windowClose = new ClosedToSave(this.VM.Course, false);
                    }
                    //正常上传检测窗口
                    windowClose.Owner = this;
                    // Anything but true cancels the close and keeps the edits open.
                    var result = windowClose.ShowDialog();
                    if (result != true)//点击X关闭窗口，或者是按取消关闭，弹出会话窗口
                    {
                        CloseActionCancled = true;
                        IsEditorWindowCloseing = false;
                        e.Cancel = true;
                        return;
                    }
                    // Cleared at once so the flag does not trigger anything else after this save.
                    if (VM.Course.IsSaveCourseware)//点击了保存课件
                    {
                        VM.Course.IsSaveCourseware = false;//防止上传文件
                        if (!IsPdfMaterialLoaded())
                        {
                            LocalMessageBoxShow.Show("提示", "有未完成引用的教材，请完成教材引用或者删除该资源后重试！");
                            IsEditorWindowCloseing = false;
                            e.Cancel = true;
                            return;
                        }
                        // Runs the normal save with IsEditorWindowCloseing still true, so
                        // SaveCoursewareDo zips the package and then resets that flag.
                        SaveButtonClick_ForBusy(null, null);//保存文件操作,执行该操作会关闭自动保存线程
                        // A false IsEditorWindowCloseing here shows that SaveCoursewareDo reached
                        // its zip step; if it is still true, the save did not reach that step and
                        // the close is cancelled.
                        if (IsChooseFilePath && !IsEditorWindowCloseing)
                        {
                            if (windowClose.IsUploadCheck == true)
                            {
                                resultCreate = true;
                            }
                        }
                        else
                        {
                            IsChooseFilePath = true;
                            IsEditorWindowCloseing = false;
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        // Declining to save a changed course still zips whatever an earlier save
                        // wrote, after removing excess files.
                        if (IsHasSave)
                        {
                            if (!IsPdfMaterialLoaded())
                            {
                                LocalMessageBoxShow.Show("提示", "有未完成引用的教材，请完成教材引用或者删除该资源后重试！");
                                IsEditorWindowCloseing = false;
                                e.Cancel = true;
                                return;
                            }
                            OpenBusyLayer("正在打包已保存的课件，请稍候...");
                            SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.CleanExcessFiles();
                            Utils.RemovePath(RootPathConfig.GetAutoPagePath());
                            int count = 10;
                            do
                            {
                                if (Ziplib.IsEduxCanReWrite(EduxFilePath))
                                {
                                    break;
                                }
                                Thread.Sleep(300);
                            } while (--count > 0);
                            if (count == 0)
                            {
                                CloseBusyLayer();
                                LocalMessageBoxShow.Show("提示", "课件保存失败，请重试");
                                e.Cancel = true;
                                return;
                            }
                            bool zipResult = Ziplib.ZipFileDictory(VM.Course.RootPath, EduxFilePath, "", true);
                            if (zipResult)
                                IsCreateNewEdux = true;
                            IsHasSave = false;
                            IsEditorWindowCloseing = false;
                            resultCreate = true;
                            CloseBusyLayer();
                        }
                    }
                }
            }
            // Teardown runs for every close that was not cancelled, including IsCloseingOutside
            // ones.
            OpenBusyLayer("课件编辑器关闭中...");
            Utils.RemovePath(RootPathConfig.GetAutoPagePath());
            // Reports the package path and whether a package was created before the course state
            // is disposed.
            if (RefreshCourseList != null)
            {
                RefreshCourseList(VM.Course, EduxFilePath, resultCreate, false);
            }
            CoursewareEditorApp.Dispose();
            #region 解除对象之间的关联
            // Releasing the property and content panels and the page handlers breaks references
            // between this window and the course.
            this.contentProperty.Content = null;
            this.ContentGrid.Content = null;
            foreach (var page in VM.Course.PageList)
            {
                this.UninitPageEvent(page);
            }
            this.BookStoreStatus.Dispose();
            GroupService.GroupCanvas = null;
            EditorControlNew.ReleaseAllFormula();
            CoursewareLoad.Dispose();
            indicater.Dispose();
            _isOnlineTimer.Stop();
            // Stopping both timers keeps their ticks from running against a disposed course.
            if (AutoSavePageTimer != null && AutoSavePageTimer.IsEnabled)
            {
                AutoSavePageTimer.Stop();
            }
            #endregion 解除对象之间的关联
        }



        /// <summary>
        /// Refreshes the current page's change status first, then reports a change if the page
        /// order changed or any page canvas is marked changed. A null course counts as changed.
        /// </summary>
        private bool CheckCoursewareChanged()
        {
            bool isChanged = false;
            if (VM.Course != null)
            {
                // Without this refresh, edits on the current page would not yet show in its canvas
                // flag.
                SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.CheckChangeStatus(VM.Course.CurrentPage);
                if (VM.Course.IsPageIndexChanged)
                {
                    isChanged = true;
                }
                else
                {
                    foreach (var pageItem in VM.Course.PageList)
                    {
                        if (pageItem.DesingerCanvas.IsChanged)
                        {
                            isChanged = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// 窗口关闭后的收尾操作
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            #region 关闭问题处理
            // Order matters: the closed flag stops auto-save first, then course caches, undo
            // history and property caches are cleared while VM.Course is still reachable, before
            // DataContext is set to null.
            try
            {
                IsEditorWindowClosed = true;
                if (PlayDataCache.BlackBoardView != null)
                {
                    PlayDataCache.BlackBoardView.Close();
                    PlayDataCache.BlackBoardView = null;
                }
                this.VM.Course.Clear();
                NetworkTempCtrl.ClearResourceDownload(VM.Course);
                FileControlFactory.ClearResources(VM.Course);
                Shape.Dispose();
                CoursePage.ClearBackgroundList();
                VM.Course.CoursewareStaticList.ClearStaticList();
                UndoRedoManager.ClearUndoRedoList(VM.Course);//清空当前课件的撤销重做栈
                PropertyControlCache.ClearCacheInCourse(VM.Course);
                // Resource files are encrypted unless the same courseware is also open for
                // showing, since that view still reads them.
                if (CoursewareLoad.ShowCoursewareID != VM.Course.CoursewareID.ToString())
                {
                    FileEncrypt.EncryptDir(RootPathConfig.GetResourcePathByCourseId(VM.Course.CoursewareID.ToString()));
                }
                CoursewareLoad.EditorCoursewareID = "";
                this.DataContext = null;
                // Forces collection after the large course graph has been released.
                GC.Collect();
                GC.Collect(2);
                GC.WaitForPendingFinalizers();
                CommMethod.AddOperatorLog("KJBJ-BC002");
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            #endregion 关闭问题处理
            // Static hooks and singletons are cleared even if the cleanup above threw, so the next
            // editor starts fresh.
            DesignerCanvas.CreateFileControlMethod = null;
            PlateControlFactory.Clear();
            SaveAndLoadInstance.CleanInstance();
            if (ReferenceMaterials.BookCenterWin != null)
            {
                ReferenceMaterials.BookCenterWin.Dispose();
                ReferenceMaterials.BookCenterWin = null;
            }
        }
        #endregion 页面事件处理

        #region 保存事件处理

        /// <summary>
        /// 保存按钮的Click事件
        /// </summary>
        public void SaveButtonClick_ForBusy(object sender, RoutedEventArgs e)
        {
            // Saving is refused while any PDF textbook item has not finished loading.
            if (!IsPdfMaterialLoaded())
            {
                LocalMessageBoxShow.Show("提示", "有未完成引用的教材，请完成教材引用或者删除该资源后重试！");
                return;
            }
            // An unchanged course is not saved at all, so no busy layer is shown.
            if (CheckCoursewareChanged())
            {
                OpenBusyLayer("正在保存课件，请稍候...");
                SaveCoursewareDo();
                CloseBusyLayer();
            }
        }

        /// <summary>
        /// 另存为按钮的Click事件
        /// </summary>
        public void SaveAsButtonClick_ForBusy(object sender, RoutedEventArgs e)
        {
            // The same textbook check applies, and then the course is written to a chosen file
            // regardless of changes.
            if (!IsPdfMaterialLoaded())
            {
                LocalMessageBoxShow.Show("提示", "有未完成引用的教材，请完成教材引用或者删除该资源后重试！");
                return;
            }
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = "课件文件(*.edux)|*.edux";
            sfd.FilterIndex = 1;
            sfd.FileName = VM.Course.CoursewareName + ".edux";

            // The course is saved only if the user confirms the dialog.
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SaveAsCoursewareDo(sfd.FileName);
            }
        }



        /// <summary>
        /// 另存课件处理
        /// </summary>
        private void SaveAsCoursewareDo(string saveFilePath)
        {
            //判断是否系统存储路径
            if (fileStream == null && VM.Course.IsNewCourseware)
            {
                // A new course with no file stream first points EduxFilePath at the default user
                // path; the lock check below uses that path.
                EduxFilePath = Path.Combine(RootPathConfig.PreparationBasePath, CoursewareEditorApp.ShowUser.UserName,
                                                          VM.Course.CoursewareName + ".edux");

            }
            OpenBusyLayer("正在保存课件，请稍候...");
            //保存文件
            try
            {
                // Ends any full-screen view and clears selection and the tool mode, so the saved
                // pages hold no transient editing state.
                RecoverWin();
                VM.Course.CurrentPage.DesingerCanvas.designerItemType = DesignerItemType.Cursor;
                VM.Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();
                VM.Course.CurrentPage.DesingerCanvas.CurrentItemList = null;

                //这种这张缩率图是否生成的标识，达到等待信号
                while (SaveAndLoadBase.SaveTempThumbnailThreadsDic.Count != 0)
                {
                    Thread.Sleep(100);
                }

                // Pages are written and excess files removed before the working folder is zipped.
                SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.SavePages();
                VM.Course.IsNewCourseware = false;
                SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.CleanExcessFiles();
                // The retry loop checks EduxFilePath, while the zip below is written to
                // saveFilePath.
                int count = 10;
                do
                {
                    if (Ziplib.IsEduxCanReWrite(EduxFilePath))
                    {
                        break;
                    }
                    Thread.Sleep(300);
                } while (--count > 0);
                if (count == 0)
                {
                    CloseBusyLayer();
                    LocalMessageBoxShow.Show("提示", "课件保存失败，请重试");
                    return;
                }
                // IsHasSave becomes true, so closing later also zips the same working folder into
                // EduxFilePath.
                Ziplib.ZipFileDictory(VM.Course.RootPath, saveFilePath, "", true);
                IsHasSave = true;

            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the busy layer is closed afterwards either way.
                Logger.Log.Error(ex);
            }
            CloseBusyLayer();
        }

        /// <summary>
        /// 保存课件处理
        /// </summary>
        private void SaveCoursewareDo(bool IsSaveForTeaching = false)
        {
            // Unless saving for teaching, an unchanged course is left alone.
            if (!CheckCoursewareChanged() && !IsSaveForTeaching)
                return;
            //判断是否为系统存储路径
            if (fileStream == null && VM.Course.IsNewCourseware)
            {
                EduxFilePath = Path.Combine(RootPathConfig.PreparationBasePath, CoursewareEditorApp.ShowUser.UserName,
                                                              VM.Course.CoursewareName + ".edux");
            }
            // NewEduxFilePath, when set, overrides the path chosen above.
            if (!String.IsNullOrEmpty(NewEduxFilePath))
            {
                EduxFilePath = NewEduxFilePath;
            }
            //保存文件
            try
            {
                RecoverWin();
                VM.Course.CurrentPage.DesingerCanvas.designerItemType = DesignerItemType.Cursor;
                VM.Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();
                VM.Course.CurrentPage.DesingerCanvas.CurrentItemList = null;
                //这种这张缩率图是否生成的标识，达到等待信号
                while (SaveAndLoadBase.SaveTempThumbnailThreadsDic.Count != 0)
                {
                    Thread.Sleep(100);
                }
                SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.SavePages();

                VM.Course.IsNewCourseware = false;
                // Only closing or teaching zips the package right away. An ordinary save backs the
                // pages up to AutoPages and leaves the zip for closing.
                if (IsEditorWindowCloseing || IsSaveForTeaching)
                {
                    SaveAndLoadInstance.GetInstance(VM.Course, false).CoursewareSaveInstance.CleanExcessFiles();
                    Utils.RemovePath(RootPathConfig.GetAutoPagePath());
                    int count = 10;
                    do
                    {
                        if (Ziplib.IsEduxCanReWrite(EduxFilePath))
                        {
                            break;
                        }
                        Thread.Sleep(300);
                    } while (--count > 0);
                    if (count == 0)
                    {
                        CloseBusyLayer();
                        LocalMessageBoxShow.Show("提示", "课件保存失败，请重试");
                        return;
                    }
                    // IsEditorWindowCloseing is reset even if the zip fails; ClosingWindow reads
                    // that reset as the sign that this step ran.
                    bool result = Ziplib.ZipFileDictory(VM.Course.RootPath, EduxFilePath, "", true);
                    if (result)
                        IsCreateNewEdux = true;
                    IsHasSave = false;
                    IsEditorWindowCloseing = false;
                }
                else
                {
                    // The backup makes AutoPages mirror the saved manifest and pages, so a crash
                    // after saving can be restored at the next open.
                    BackupCourseware();
                    IsHasSave = true;
                }
            }
            catch (Exception ex)
            {
                // A failure hides the busy layer and tells the user; IsHasSave keeps its previous
                // value.
                Logger.Log.Error(ex);
                CloseBusyLayer();
                LocalMessageBoxShow.Show("提示", "课件保存失败，请重试");
            }
        }

        /// <summary>
        /// Copies the working manifest as autoSaveManifest.xml and every file from Pages into
        /// AutoPages, overwriting. EditorWindowLoaded later copies them back when restoring.
        /// </summary>
        private void BackupCourseware()
        {
            var manifestPath = Path.Combine(VM.Course.RootPath, "imsmanifest.xml.manifest");
            if (File.Exists(manifestPath))
            {
                // Copies go to the same names the restore step at load looks for.
                File.Copy(manifestPath, Path.Combine(RootPathConfig.GetAutoPagePath(), "autoSaveManifest.xml"), true);
            }
            if (Directory.Exists(Path.Combine(VM.Course.RootPath, "Pages")))            //备份修改过的页
            {
                var pageFilesStr = Directory.GetFiles(Path.Combine(VM.Course.RootPath, "Pages"));
                foreach (var fileStr in pageFilesStr)
                {
                    File.Copy(fileStr, Path.Combine(RootPathConfig.GetAutoPagePath(), fileStr.Split('\\').Last()), true);
                }
            }
        }

        /// <summary>
        /// 判断pdf教材控件是否加载完毕
        /// </summary>
        private bool IsPdfMaterialLoaded()
        {
            // Returns false at the first PDF textbook item whose view model reports it is not
            // loaded. A course with no pages or no such items returns true.
            bool IsLoaded = true;
            foreach (var page in VM.Course.PageList)
            {
                foreach (var item in page.DesingerCanvas.Children)
                {
                    if (item is DesignerItem && (item as DesignerItem).Content is PdfMaterialControl && ((item as DesignerItem).Content as PdfMaterialControl).DataContext is PdfMaterialViewModel && !(((item as DesignerItem).Content as PdfMaterialControl).DataContext as PdfMaterialViewModel).IsLoaded)
                    {
                        IsLoaded = false;
                        return IsLoaded;
                    }
                }
            }
            return IsLoaded;
        }

        #endregion 保存事件处理


        /// <summary>
        /// Ends full-screen views for items in the current page's item list, so saving and closing
        /// see normal window bounds and item parents.
        /// </summary>
        private void RecoverWin()
        {
            if (VM.Course.CurrentPage == null)
            {
                return;
            }
            // With no current item list, nothing is restored and DoEvents is not called.
            var items = VM.Course.CurrentPage.DesingerCanvas.currentItemList;
            if (items != null)
            {
                foreach (var item in items)
                {
                    // Flash and PDF items check the shared full-screen host: if it holds a
                    // full-screen player, the flag is cleared and the full-screen method runs its
                    // exit branch.
                    if (item.ChildTypeExtend == DesignerItemType.Flash)
                    {
                        var player = fullPlayerContainer.Content as FlashDisplayer;
                        if (player != null && player.VM.IsFullScreen)
                        {
                            player.VM.IsFullScreen = false;
                            this.FlashPlayerFullScreen(player);
                        }
                        continue;
                    }
                    else if (item.ChildTypeExtend == DesignerItemType.PdfMaterial)
                    {
                        var pdfCtrl = this.fullPlayerContainer.Content as PdfMaterialControl;
                        if (pdfCtrl != null && pdfCtrl.VM.IsFullScreen)
                        {
                            pdfCtrl.VM.IsFullScreen = false;
                            pdfCtrl.VM.InterstitialName = "全屏";
                            this.PdfControlFullScreen(pdfCtrl);
                        }
                        continue;
                    }
                    else if (item.ChildTypeExtend == DesignerItemType.AutoRollWord)
                    {
                        // For scrolling-text items whose content is a VideoDisplayer, full screen
                        // is exited directly.
                        var video = (item.Content as VideoDisplayer);
                        if (video != null)
                        {
                            video.ExitFullScreen();
                        }
                        continue;
                    }
                }
                // Lets the restored layout process before the caller continues saving.
                WpfApplication.DoEvents();
            }
        }
        /// <summary>
        /// Copies the window bounds into the course's window info. The size, maximize and drag
        /// handlers call it after every change.
        /// </summary>
        private void RefreshWindowInfo()
        {
            VM.Course.EditorWindow.Top = Top;
            VM.Course.EditorWindow.Left = Left;
            VM.Course.EditorWindow.Width = this.Width;
            VM.Course.EditorWindow.Height = this.Height;
        }

        public Visibility DragVisiable
        {
            get
            {
                return (Visibility)GetValue(DragVisiableProperty);
            }
            set
            {
                SetValue(DragVisiableProperty, value);
            }
        }
        /// <summary>
        /// Defaults to Collapsed, matching the maximized start; SetScreenMaxMin and
        /// SetScreenReduction set it to Visible when the window is restored.
        /// </summary>
        public static readonly DependencyProperty DragVisiableProperty = DependencyProperty.Register("DragVisiable",
            typeof(Visibility), typeof(EditorWindow), new PropertyMetadata(Visibility.Collapsed));


        /// <summary>
        /// Turns the mouse wheel at the scroll limits into page changes. Scrolling up at the top
        /// goes to the previous page and shows its bottom; scrolling down at the bottom goes to the
        /// next page and shows its top.
        /// </summary>
        private void EditControl_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var selectableItems = VM.Course.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection;
            // A single selected HaiCi item keeps the wheel for itself, so pages do not change.
            if (selectableItems.Count == 1)
            {
                if ((selectableItems[0] as DesignerItem) != null && (selectableItems[0] as DesignerItem).Content is TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View.HaiCiItemControl)
                    return;
            }
            if (e.Delta > 0)
            {
                // At the top, with PageIndex above 1, PageIndex - 2 is passed: on page 3 this
                // passes 1. A 1e-6 tolerance absorbs floating-point offsets.
                if (this.scrollViewer.VerticalOffset <= 1e-6
                    && VM.Course.PageIndex > 1
                    && VM.Course.ChangeThumbListIndex != null)
                {
                    VM.Course.ChangeThumbListIndex(VM.Course.PageIndex - 2);
                    this.scrollViewer.ScrollToBottom();
                }
            }
            else
            {
                // At the bottom, with PageIndex below the page count, PageIndex itself is passed:
                // on page 3 of 5 this passes 3.
                if (this.scrollViewer.VerticalOffset + scrollViewer.ViewportHeight >= scrollViewer.ExtentHeight - 1e-6
                     && VM.Course.PageIndex < VM.Course.PageList.Count
                     && VM.Course.ChangeThumbListIndex != null)
                {
                    VM.Course.ChangeThumbListIndex(VM.Course.PageIndex);
                    this.scrollViewer.ScrollToTop();
                }
            }
        }

        /// <summary>
        /// Rebuilds the property panel for the course's current selection through the converter.
        /// </summary>
        public void GetPropertyGrid()
        {
            this.contentProperty.Content = ItemToPropertyConverter.Convert(VM.Course);
        }

        /// <summary>
        /// 设置主界面相关UserControl的数据源
        /// </summary>
        public void SetCoursewareOfControl()
        {
            // Points every panel's data source at VM.Course. It must run again after VM.Course is
            // replaced at load, or the panels keep the old course.
            this.Thumbnails.Course = VM.Course;
            this.Thumbnails.iconList.ItemsSource = VM.Course.PageList;
            this.Themes.Course = VM.Course;
            this.Themes.InitThemeSource(VM.Course.ThemeId);
            if (this.Themes.DataContext is ThemesViewModel)
            {
                (this.Themes.DataContext as ThemesViewModel).Course = VM.Course;
            }
            if (this.TopControlMATH.DataContext is TopControlViewModel)
            {
                (this.TopControlMATH.DataContext as TopControlViewModel).Course = VM.Course;
            }
            this.remark.DataContext = VM.Course;
            this.BottomControl.Course = VM.Course;
            GetAdaptiveScale();
            SetEditControlSize();
            BottomControl.MyTextBlockText = (VM.Course.Scale * 100).ToString() + "%";
            // Undo history is keyed by the courseware ID, so the ID must be final before this
            // call.
            VM.Course.UndoRedo.SetCourseId(VM.Course.CoursewareID.ToString());
            // Turns on undo recording once the course is bound, so loading itself records no undo
            // steps.
            ModelStack.IsPushStack = true;
        }


        private string GetThemeIndexByOldIndex(string p, string subject)
        {
            return string.Empty;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook needs the native window handle, which exists only from OnSourceInitialized
            // onward.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(new HwndSourceHook(this.WndProc));
            }
        }

        /// <summary>
        /// Handles only WM_DEVICECHANGE; every other message passes through untouched.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_DEVICECHANGE:
                    // With a non-zero lParam, every video on the current page is stopped and the
                    // message is marked handled.
                    if (lParam != IntPtr.Zero)
                    {
                        foreach (var item in VM.Course.CurrentPage.DesingerCanvas.Children)
                        {
                            if (item is DesignerItem)
                            {
                                var designerItem = item as DesignerItem;
                                if (designerItem.Content is VideoDisplayer)
                                {
                                    var video = designerItem.Content as VideoDisplayer;
                                    video.StopAtChangeShowModel();
                                }
                            }
                        }
                        handled = true;
                    }
                    break;
            }
            // Zero is returned for every message; whether it was handled is reported through the
            // handled flag.
            return System.IntPtr.Zero;
        }

        /// <summary>
        /// 清除主界面控件，以解决自动保存时卡顿的问题
        /// </summary>
        public void RemoveAllControl()
        {
            // Shrinks BodyGrid to 0 by 0 and remembers its size and the zoom mode. AddAllControl
            // undoes this, so the calls must be paired in that order.
            tempIsAdaptive = IsAdaptive;
            // BodyGrid is touched only while it is still a child of MainGrid; otherwise no size is
            // saved.
            if (BodyGrid != null && MainGrid.Children.Contains(BodyGrid))
            {
                BodyWidth = BodyGrid.Width;
                BodyHeight = BodyGrid.Height;
                BodyGrid.Width = 0;
                BodyGrid.Height = 0;
            }
        }

        /// <summary>
        /// 添加主界面控件
        /// </summary>
        public void AddAllControl()
        {
            // Without an earlier RemoveAllControl, BodyWidth and BodyHeight still hold their
            // default 0, so BodyGrid would shrink instead of returning.
            if (BodyGrid != null && MainGrid.Children.Contains(BodyGrid))
            {
                BodyGrid.Width = BodyWidth;
                BodyGrid.Height = BodyHeight;
            }
            //自动将课件大小设为自适应
            if (tempIsAdaptive)
            {
                // Recomputes the adaptive zoom for the restored size and updates the percentage
                // label.
                GetAdaptiveScale();
                SetEditControlSize();
                BottomControl.MyTextBlockText = (VM.Course.Scale * 100).ToString() + "%";
                tempIsAdaptive = IsAdaptive;
            }

        }

        /// <summary>
        /// Clicking outside the items clears every selection on the canvas shown in ContentGrid and
        /// returns it to the pointer tool.
        /// </summary>
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var designerCanvas = this.ContentGrid.Content as DesignerCanvas;
            if (designerCanvas != null)
            {
                designerCanvas.SelectionService.CurrentSelection.ForEach((item) => { item.IsSelected = false; });
                designerCanvas.SelectionService.CurrentSelection.Clear();
                designerCanvas.designerItemType = DesignerItemType.Cursor;
                designerCanvas.CurrentItemList = null;
            }
        }

        /// <summary>
        /// 点击素材云图标
        /// </summary>
        private void BookCmd(object sender, MouseButtonEventArgs e)
        {
            // Runs the command set in the constructor, which opens the book store and bookshelf
            // window with this window as owner.
            if (BookStoreStatus != null && BookStoreStatus.DoCmd != null)
            {
                BookStoreStatus.DoCmd.Execute(null);
            }
        }

        /// <summary>
        /// Returns the course through VM, so before a DataContext exists this is the placeholder
        /// model's course.
        /// </summary>
        public Courseware GetCourseware()
        {
            return VM.Course;
        }
    }
}
