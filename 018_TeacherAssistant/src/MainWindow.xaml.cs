/*
 * Main-window view model that builds the top menu and its sub-navigation from the authorised
 * module codes and swaps the displayed content when a menu item is checked. ActionMenuItemList
 * holds the top menu items. NavViewItemsViewDict maps each item's content view type to a
 * NavViewItemsCollection, which is shown inside shellObject, or to a ready view, which is shown
 * directly. Which items appear as columns is kept in a per-user XML file and edited through the
 * IsSelected (draft) and IsSelectedRecord (saved) flags. The constructor starts a network-watch
 * loop, and Load starts the heartbeat timer and the background refreshes of the user's image,
 * level, score, tasks and activities. The book-center window and its shell window are created on
 * first use. MainWindowDispose releases everything, so the instance cannot be used after it.
 */
namespace TeacherAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml.Linq;
    using Controls;
    using CoursewareEditor.BookReader.BookCenter.Data;
    using CoursewareEditor.BookReader.BookCenter.Model;
    using CoursewareEditor.BookReader.BookCenter.View;
    using Models;
    using Models.AssociateBook;
    using Modules.Activity;
    using Modules.Beike;
    using Modules.Beike.InnerView;
    using Modules.Classroom;
    using Modules.Homework;
    using Modules.Login;
    using Modules.Notice.View;
    using Modules.OnlineTest;
    using Modules.PreLearning;
    using Modules.PreResource;
    using Modules.PreResource.InnerView;
    using Modules.Setting;
    using Modules.ToolCenter;
    using Modules.UseRanking;
    using Plugins;
    using Services;
    using Quanevel.Common.Business;
    using Quanevel.Common.Business.ViewModel;
    using Quanevel.Common.Controls;
    using Quanevel.Common.Controls.Windows;
    using Quanevel.Common.Data.Interface;
    using Quanevel.Common.Events;
    using Quanevel.Common.ManageMyResource;
    using Quanevel.Common.ManageUserBehavior;
    using Quanevel.Common.Utility;
    using Quanevel.Common.Utility.Commands;
    using Quanevel.Common.Utility.Logger;

    using Core;

    /// <summary>
    /// MainWindowViewModel.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// 网络检测token。
        /// </summary>
        private CancellationTokenSource NetCheckTokenSource;

        /// <summary>
        /// 内容视图。
        /// </summary>
        private object _ContentView;

        /// <summary>
        /// 活动中心命令。
        /// </summary>
        public DelegateCommand _activityCenterCmd;

        /// <summary>
        /// MainWindowViewModel的ActionMenuItemList属性。
        /// </summary>
        public List<ActionMenuItem> ActionMenuItemList { get; set; }

        /// <summary>
        /// 主窗体对象。
        /// </summary>
        public TeacherAssistant.Controls.NavViewShellLayout shellObject { get; set; }

        /// <summary>
        /// MenuItemColumns。
        /// </summary>
        public ObservableCollection<ActionMenuItem> ActionMenuItemColumns { get; set; }

        /// <summary>
        /// 通知主题。
        /// </summary>
        private string _noticeTheme;

        /// <summary>
        /// 消息通知信息。
        /// </summary>
        private MessageInfoModel _messageInfo;

        /// <summary>
        /// 心跳定时器。
        /// </summary>
        private Timer Timer;

        /// <summary>
        /// Eysk用户使用，不显示右上角。
        /// </summary>
        public Visibility EsykVisibility
        {
            get
            {
                // The value is Visible only when IsHaveYouShiYouKe is exactly "0". Any other
                // value, null included, collapses the bound element.
                return CustomConfiguration.IsHaveYouShiYouKe == "0" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 内容视图字典。
        /// </summary>
        private Dictionary<Type, object> ContentViewDict = new Dictionary<Type, object>();

        /// <summary>
        /// 导航视图字典。
        /// </summary>
        /// <example>
        /// Key 为 NavViewItems的容器视图类型。
        /// Value 为 NavViewItems.
        /// </example>
        public Dictionary<Type, object> NavViewItemsViewDict = new Dictionary<Type, object>();

        /// <summary>
        /// 在切换主界面的时候初始化。
        /// </summary>
        private int _MenuItemNums = 6;

        /// <summary>
        /// 是否有新下载的课本.
        /// </summary>
        private bool _isHasNewDownloadBook = false;

        /// <summary>
        /// 是否有课本更新.
        /// </summary>
        private bool _isHasNewUpdateBook = false;

        /// <summary>
        /// 是否显示看课本的小红点.
        /// </summary>
        private bool _isRedDotShow = false;

        /// <summary>
        /// 是否是第一次进入书架.
        /// </summary>
        /// <retmarks>
        /// 用于制备书架的时候不去判断更新，只在第二次开始进行判断，避免在进入教材中心的时候会先强制关联课本。
        /// </retmarks>
        private bool IsFirstInBookShelf = true;

        /// <summary>
        /// 课本中心窗体
        /// </summary>
        public BookCenterWindow sBookCenterWindow = null;

        /// <summary>
        /// 书城的Shell窗口.
        /// </summary>
        private ShellWindow BookStoreSW = null;

        /// <summary>
        /// MainWindowViewModel的HasAddedBook属性。
        /// </summary>
        public bool _hasAddedBook = false;

        /// <summary>
        /// MainWindowViewModel的ShowEditColumns属性。
        /// </summary>
        private bool _ShowEditColumns = false;

        /// <summary>
        /// MainWindowViewModel的IsColumsChanged属性。
        /// </summary>
        private bool _IsColumsChanged = false;

        /// <summary>
        /// MainWindowViewModel的IsColumsChangedWithRecord属性。
        /// </summary>
        private bool _IsColumsChangedWithRecord = false;

        /// <summary>
        /// MainWindowViewModel的MainWinTitle属性。
        /// </summary>
        private string _mainWinTitle = AppConfig.Get("SoftName");

        /// <summary>
        /// MainWindowViewModel的UserName属性。
        /// </summary>
        public string _userName = string.Empty;

        /// <summary>
        /// MainWindowViewModel的UserAcount属性。
        /// </summary>
        public string _userAcount = string.Empty;

        /// <summary>
        /// MainWindowViewModel的SchoolName属性。
        /// </summary>
        public string _schoolName = string.Empty;

        /// <summary>
        /// MainWindowViewModel的IsOfflineLogin属性。
        /// </summary>
        private bool _isOfflineLogin = false;

        /// <summary>
        /// MainWindowViewModel的TotalScore属性。
        /// </summary>
        public string _totalScore = "0 积分";

        /// <summary>
        /// 是否显示公布成绩按钮
        /// </summary>
        private bool _isShowMarkButton = false;

        /// <summary>
        /// MainWindowViewModel的HasNewActivity属性。
        /// </summary>
        private bool _hasNewActivity = false;

        /// <summary>
        /// MainWindowViewModel的UserLevelView属性。
        /// </summary>
        private Rect _userLevelView = new Rect(0, 0, 44, 13);

        /// <summary>
        /// MainWindowViewModel的UserImage属性。
        /// </summary>
        private BitmapImage _userImage = UserManager.Instance.GetUserLogo(App.User.ImageByte);

        /// <summary>
        /// MainWindowViewModel的IsNewNoticeVisibility属性。
        /// </summary>
        private Visibility _isNewNoticeVisibility = Visibility.Hidden;

        /// <summary>
        /// MainWindowViewModel的ShowNotice属性。
        /// </summary>
        private Visibility _showNotice = Visibility.Hidden;

        /// <summary>
        /// 隐藏通知定时器。
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer()
        {
            // 10秒隐藏.
            Interval = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// 心跳日志上传重试次数
        /// </summary>
        private int HeartbeatTryCount = 0;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public MainWindowViewModel()
        {
            // The score event is routed to UpdateTotalScore, which ignores its argument and
            // refreshes only the user level. The score text itself is set by GetTotalScore.
            App.GetEvent<UpdateTotalScoreEvent>().Subscribe(UpdateTotalScore);
            App.GetEvent<SetClassicCourseVisibleEvent>().Subscribe(SetClassicCourseVisible);
            // GetPlatformUrl only starts background work and returns at once, so PlatformUrlInfo
            // and the workspace URLs may still be unset while the rest of the constructor runs and
            // after it returns.
            GetPlatformUrl();
            // InitMenu fills ActionMenuItemList and NavViewItemsViewDict and applies the saved
            // column file. It must run before anything can check a menu item, because
            // item_PropertyChanged looks views up in that dictionary.
            InitMenu();
            InitCommand();
            // Registers three named actions on EventFacade. MainWindowDispose removes them by the
            // same names, so a rename must be made in both places.
            InitPluginsAction();
            try
            {
                // 初始化所有教材
                UserManager.Instance.UserCacheData.ChapterDict = UserManager.Instance.GetAllTeachingChapter(App.User);
                // The client interface info is refreshed only when the app is online and
                // UserManager says a local copy of it is in use.
                if (App.IsOnline && UserManager.Instance.IsGetLocalClientInterfanceInfo)
                {
                    UserManager.Instance.UpdateClientInterfaceInfo();
                }
            }
            catch (Exception ex)
            {
                // A failure while loading chapters or interface info is only logged. Construction
                // continues with whatever ChapterDict already held.
                Log.Error(ex);
            }

            // With no logged-in user, the three display strings keep their empty defaults.
            if (App.User != null)
            {
                UserName = App.User.RealName;
                UserAcount = App.User.UserName;

                // An empty or null organisation name is replaced by a fixed prompt text, so
                // SchoolName is never blank for a logged-in user.
                if (string.IsNullOrEmpty(App.User.OrgName))
                {
                    SchoolName = "您尚未加入学校！";
                }
                else
                {
                    SchoolName = App.User.OrgName;
                }
            }

            // Each tick hides the notice banner through SetCollapsed, which also stops the timer.
            // Started here before any notice exists, the first tick only stops it again;
            // InsertNewTaskInfo restarts it for each message.
            timer.Tick += timer_Tick;
            timer.Start();

            // Background network watcher that runs until NetCheckTokenSource is cancelled by
            // ChangeUserCommand or MainWindowDispose. Cancellation is only seen at the top of the
            // loop, so the watcher can stay blocked up to 10 s in WaitOne or about 25 s in the
            // retry loop after cancel is requested.
            NetCheckTokenSource = AsyncHelper.DoAsync(token =>
            {
                bool isSuccess = false;
                // Any exception thrown by a call in the loop ends the loop for good. The empty
                // catch logs nothing.
                try
                {
                    // Each pass either reacts to an explicit network-change signal or, after 10 s
                    // without one, polls the network status itself.
                    while (!token.IsCancellationRequested)
                    {
                        // When signalled within 10 s, the login state is re-established
                        // unconditionally, without comparing against App.IsOnline.
                        if (App.NetChangeEvent.WaitOne(10000))
                        {
                            isSuccess = UserManager.Instance.SetLoginState();
                        }
                        else
                        {
                            // On timeout the real connectivity is compared with App.IsOnline. Only
                            // a difference updates the flag, raises the app-wide change event and
                            // re-runs SetLoginState; an unchanged state counts as success.
                            bool isOnline = NetworkStatus.IsNetworkAvailable();
                            if (isOnline != App.IsOnline)
                            {
                                App.IsOnline = isOnline;
                                App.InvokeNetworkChangeEvent();
                                isSuccess = UserManager.Instance.SetLoginState();
                            }
                            else
                            {
                                isSuccess = true;
                            }

                        }

                        // A failed SetLoginState starts a retry loop. Each round sleeps 5 s and
                        // logs, and the increment clause then calls SetLoginState again. With five
                        // failures in a row that is about 25 s before the loop gives up for this
                        // pass.
                        if (!isSuccess)
                        {
                            // Trace: i=0 sleep, then i=1 and call; if that call succeeds, the
                            // condition !isSuccess stops the loop before a second sleep. If every
                            // call fails, the loop ends when i reaches 5.
                            for (int i = 0; !isSuccess && i < 5; i++, isSuccess = UserManager.Instance.SetLoginState())
                            {
                                Thread.Sleep(5 * 1000);
                                Log.Info("重新登录............");
                            }
                            // The change event is cleared only after a failed pass, so a signal
                            // raised during the retries does not immediately trigger another pass.
                            App.NetChangeEvent.Reset();
                        }
                    }
                }
                catch
                {
                }
            }, null);
        }

        /// <summary>
        /// Swaps which of the two resource-page items titled 精品资源 is visible; their Tag values tell
        /// them apart. true shows the 精品课程 item and checks it, false shows the 精品资源 item and checks
        /// that one.
        /// </summary>
        private void SetClassicCourseVisible(bool isVisibleClassicCourse)
        {
            if (isVisibleClassicCourse)
            {
                // Precondition: NavViewItemsViewDict must hold a PreResourceView entry, or the
                // indexer throws KeyNotFoundException. The entry must also contain the item tagged
                // 精品资源, which in the authorised branch exists only when code 00002 is present;
                // otherwise resource is null and the next line throws.
                var resource = ((NavViewItemsCollection)NavViewItemsViewDict[typeof(PreResourceView)]).FirstOrDefault(o => o.Tag == "精品资源");
                resource.VisView = Visibility.Collapsed;
                // The 精品课程 item is always added whenever the resource collection exists, so this
                // lookup finds it in both InitMenu branches.
                var firstOrDefault = ((NavViewItemsCollection)NavViewItemsViewDict[typeof(PreResourceView)]).FirstOrDefault(o => o.Tag == "精品课程");
                firstOrDefault.VisView = Visibility.Visible;
                firstOrDefault.IsChecked = true;
            }
            else
            {
                var resource = ((NavViewItemsCollection)NavViewItemsViewDict[typeof(PreResourceView)]).FirstOrDefault(o => o.Tag == "精品资源");
                resource.VisView = Visibility.Visible;
                var firstOrDefault = ((NavViewItemsCollection)NavViewItemsViewDict[typeof(PreResourceView)]).FirstOrDefault(o => o.Tag == "精品课程");
                firstOrDefault.VisView = Visibility.Collapsed;
                resource.IsChecked = true;
            }
        }

        /// <summary>
        /// InitMenu。
        /// </summary>
        private void InitMenu()
        {
            // A new list is created on each call. The handler hookup below therefore applies only
            // to the items created in this call.
            ActionMenuItemList = new List<ActionMenuItem>();

            List<string> sList;
            // A null authorisation list means no filtering: the else branch builds all six top
            // items and all sub items.
            if (CustomConfiguration.AuthorisedModelList != null)
            {
                // The three-digit codes 000 to 005 gate the six top items in a fixed order.
                // List.Contains is an exact match, so "000" and "00000" are unrelated entries.
                sList = CustomConfiguration.AuthorisedModelList.Select(r => r.ModelCode).ToList();
                if (sList.Contains("000"))
                {
                    ActionMenuItemList.Add(new ActionMenuItem("教材资源", typeof(PreResourceView), "/Images/NewImage/MainMenu/教材资源.png", "/Images/NewImage/MainMenu/教材资源.png"));
                }
                if (sList.Contains("001"))
                {
                    ActionMenuItemList.Add(new ActionMenuItem("课前导学", typeof(PreLearningView), "/Images/NewImage/MainMenu/课前导学.png", "/Images/NewImage/MainMenu/课前导学.png"));
                }
                if (sList.Contains("002"))
                {
                    ActionMenuItemList.Add(new ActionMenuItem("同步备课", typeof(BeikeView), "/Images/NewImage/MainMenu/同步备课.png", "/Images/NewImage/MainMenu/同步备课.png"));
                }
                if (sList.Contains("003"))
                {
                    ActionMenuItemList.Add(new ActionMenuItem("互动课堂", typeof(ClassroomView), "/Images/NewImage/MainMenu/互动课堂.png", "/Images/NewImage/MainMenu/互动课堂.png"));
                }
                if (sList.Contains("004"))
                {
                    ActionMenuItemList.Add(new ActionMenuItem("在线检测", typeof(OnlineTestView), "/Images/NewImage/MainMenu/在线检测.png", "/Images/NewImage/MainMenu/在线检测.png"));
                }
                if (sList.Contains("005"))
                {
                    ActionMenuItemList.Add(new ActionMenuItem("课后作业", typeof(HomeworkView), "/Images/NewImage/MainMenu/课后作业.png", "/Images/NewImage/MainMenu/课后作业.png"));
                }
                // The first item that survived the filter becomes the default column, the one
                // EditColumnsOpened always marks as checked and SetColumnsRecord falls back to. If
                // none of the six codes is present, the list is empty and this index throws from
                // the constructor.
                ActionMenuItemList[0].DefaultColumn = true;
            }
            else
            {
                // Unfiltered menu: 教材资源 is the default column, and the order here fixes the
                // indices used elsewhere, e.g. index 3 is 互动课堂 for ShowShouke.
                ActionMenuItemList.Add(new ActionMenuItem("教材资源", typeof(PreResourceView), "/Images/NewImage/MainMenu/教材资源.png", "/Images/NewImage/MainMenu/教材资源.png") { DefaultColumn = true });
                ActionMenuItemList.Add(new ActionMenuItem("课前导学", typeof(PreLearningView), "/Images/NewImage/MainMenu/课前导学.png", "/Images/NewImage/MainMenu/课前导学.png"));
                ActionMenuItemList.Add(new ActionMenuItem("同步备课", typeof(BeikeView), "/Images/NewImage/MainMenu/同步备课.png", "/Images/NewImage/MainMenu/同步备课.png"));
                ActionMenuItemList.Add(new ActionMenuItem("互动课堂", typeof(ClassroomView), "/Images/NewImage/MainMenu/互动课堂.png", "/Images/NewImage/MainMenu/互动课堂.png"));
                ActionMenuItemList.Add(new ActionMenuItem("在线检测", typeof(OnlineTestView), "/Images/NewImage/MainMenu/在线检测.png", "/Images/NewImage/MainMenu/在线检测.png"));
                ActionMenuItemList.Add(new ActionMenuItem("课后作业", typeof(HomeworkView), "/Images/NewImage/MainMenu/课后作业.png", "/Images/NewImage/MainMenu/课后作业.png"));
            }
            // Every item reports its property changes to item_PropertyChanged, which drives both
            // content switching (IsChecked) and column-change tracking (IsSelected).
            foreach (var item in ActionMenuItemList)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
            }

            // Every branch below leaves isRecommentFlag true, so in both builds 我的资源 starts
            // checked and the 精品资源 resource item starts unchecked.
            bool isRecommentFlag = true;
            if (!App.IsOnline)
            {
                isRecommentFlag = true;
            }
            else
            {
                if (App.StartType == "3")
                {
                    isRecommentFlag = true;
                }
                else
                {
                    isRecommentFlag = true;
                }
            }

            // Second pass: for each authorised top item, builds its sub-navigation. Five-digit
            // codes are checked only inside the block of the matching three-digit code.
            if (CustomConfiguration.AuthorisedModelList != null)
            {
                // An exception in any block is logged and stops the remaining blocks, so later
                // modules may have no dictionary entry, and checking their menu item then leaves
                // the content unchanged.
                try
                {
                    sList = CustomConfiguration.AuthorisedModelList.Select(r => r.ModelCode).ToList();
                    if (sList.Contains("000"))
                    {
                        var items = new NavViewItemsCollection();

                        // 我的资源 takes the recommended-first checked state; the other entries start
                        // unchecked unless stated.
                        if (sList.Contains("00000"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/Resource/我的资源.png",
                                ActivateImage = "/Images/NewImage/Resource/我的资源_hover.png",
                                Title = "我的资源",
                                IsChecked = isRecommentFlag,
                                CreateViewFunc = () => new MyResourcesView()
                            });
                        }
                        if (sList.Contains("00001"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/Resource/共享资源.png",
                                ActivateImage = "/Images/NewImage/Resource/共享资源_hover.png",
                                Title = "共享资源",
                                CreateViewFunc = () => new ShareResourcesView()
                            });
                        }
                        if (sList.Contains("00002"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/Resource/精品资源.png",
                                ActivateImage = "/Images/NewImage/Resource/精品资源_hover.png",
                                Title = "精品资源",
                                Tag = "精品资源",
                                IsChecked = !isRecommentFlag,
                                CreateViewFunc = () => new ClassicResourcesView()
                            });
                        }

                        // This hidden 精品课程 item and the 集备资源 item are added whenever code 000 is
                        // present, independent of the five-digit codes. SetClassicCourseVisible
                        // later swaps the hidden item with the 精品资源 item.
                        items.Add(new NavViewItem()
                        {
                            Image = "/Images/NewImage/Resource/精品资源.png",
                            ActivateImage = "/Images/NewImage/Resource/精品资源_hover.png",
                            Title = "精品资源",
                            Tag = "精品课程",
                            VisView = Visibility.Collapsed,
                            CreateViewFunc = () => new ClassicCourceView()
                        });
                        items.Add(new NavViewItem()
                        {
                            Image = "/Images/NewImage/Resource/集备资源.png",
                            ActivateImage = "/Images/NewImage/Resource/集备资源_hover.png",
                            Title = "集备资源",
                            CreateViewFunc = () => new JiBeiResourcesView()
                        });

                        if (sList.Contains("00003"))
                        {
                            // 教育云资源 needs both code 00003 and the user's PlatformResTag equal to
                            // "1"; a null App.User skips it.
                            if (App.User != null && App.User.PlatformResTag == "1")
                            {
                                items.Add(new NavViewItem()
                                {
                                    Image = "/Images/NewImage/Resource/教育云资源.png",
                                    ActivateImage = "/Images/NewImage/Resource/教育云资源_hover.png",
                                    Title = "教育云资源",
                                    CreateViewFunc = () => new EduCloudResourcesView()
                                });
                            }
                        }

                        // Guarantees a selected sub page. Example: codes 000 and 00001 only give
                        // [共享资源, 精品课程 (collapsed), 集备资源] with nothing checked, so 共享资源 at index 0
                        // is checked. The Count check keeps an empty collection from being
                        // indexed.
                        if (items.All(r => !r.IsChecked) && items.Count >= 1)
                        {
                            items[0].IsChecked = true;
                        }
                        NavViewItemsViewDict[typeof(PreResourceView)] = items;
                    }
                    // Guided-learning block: 我的导学 (00100) starts checked, 共享导学 (00101) does not.
                    // The same first-item fallback applies if only 00101 is granted.
                    if (sList.Contains("001"))
                    {
                        var items = new NavViewItemsCollection();
                        if (sList.Contains("00100"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/PreLearning/我的导学.png",
                                ActivateImage = "/Images/NewImage/PreLearning/我的导学_hover.png",
                                Title = "我的导学",
                                IsChecked = true,
                                CreateViewFunc = () => new MyListView()
                            });
                        }
                        if (sList.Contains("00101"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/PreLearning/共享导学.png",
                                ActivateImage = "/Images/NewImage/PreLearning/共享导学_hover.png",
                                Title = "共享导学"
                                ,
                                CreateViewFunc = () => new SharedListView()
                            });
                        }
                        // Same fallback as above. With neither 00100 nor 00101 the collection
                        // stays empty, and the shell then shows no sub items for this menu entry.
                        if (items.All(r => !r.IsChecked) && items.Count >= 1)
                        {
                            items[0].IsChecked = true;
                        }

                        NavViewItemsViewDict[typeof(PreLearningView)] = items;
                    }

                    // Courseware block: 我的课件 (00200) starts checked, 共享课件 (00201) does not. Same
                    // fallback rule.
                    if (sList.Contains("002"))
                    {
                        var items = new NavViewItemsCollection();

                        if (sList.Contains("00200"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/BeiKe/我的课件.png",
                                ActivateImage = "/Images/NewImage/BeiKe/我的课件_hover.png",
                                Title = "我的课件",
                                IsChecked = true,
                                CreateViewFunc = () => new MyCoursewareViewList()
                            });
                        }
                        if (sList.Contains("00201"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/BeiKe/共享课件.png",
                                ActivateImage = "/Images/NewImage/BeiKe/共享课件_hover.png",
                                Title = "共享课件",
                                CreateViewFunc = () => new ShareCoursewareViewList()
                            });
                        }

                        if (items.All(r => !r.IsChecked) && items.Count >= 1)
                        {
                            items[0].IsChecked = true;
                        }
                        NavViewItemsViewDict[typeof(BeikeView)] = items;
                    }

                    // The classroom page always gets exactly one sub item with no five-digit gate.
                    // ShowShouke relies on that item being NavItems[0].
                    if (sList.Contains("003"))
                    {
                        NavViewItemsViewDict[typeof(ClassroomView)] =
                            new NavViewItemsCollection()
                                {
                                    new NavViewItem()
                                        {
                                             Image = "/Images/NewImage/Classroom/我的课堂.png",
                                            ActivateImage = "/Images/NewImage/Classroom/我的课堂.png",
                                            Title = "我的课堂",
                                            IsChecked = true,
                                            CreateViewFunc = () => new MyClassroomViewList()
                                        }
                                };
                    }
                    // Online-test block with up to four entries (00400 to 00403). Only 我的检测 starts
                    // checked, and the fallback picks the first granted entry otherwise.
                    if (sList.Contains("004"))
                    {
                        var items = new NavViewItemsCollection();

                        if (sList.Contains("00400"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/OnlineTest/已发布.png",
                                ActivateImage = "/Images/NewImage/OnlineTest/已发布_hover.png",
                                Title = "我的检测",
                                IsChecked = true,
                                CreateViewFunc = () => new PushedExerciseView()
                            });
                        }
                        if (sList.Contains("00401"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/OnlineTest/我的习题.png",
                                ActivateImage = "/Images/NewImage/OnlineTest/我的习题_hover.png",
                                Title = "我的习题",
                                CreateViewFunc = () => new MyExerciseView()
                            });
                        }
                        if (sList.Contains("00402"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/OnlineTest/共享习题.png",
                                ActivateImage = "/Images/NewImage/OnlineTest/共享习题_hover.png",
                                Title = "共享习题",
                                CreateViewFunc = () => new SharedExerciseView()
                            });
                        }
                        if (sList.Contains("00403"))
                        {
                            items.Add(new NavViewItem()
                            {
                                Image = "/Images/NewImage/OnlineTest/精品习题.png",
                                ActivateImage = "/Images/NewImage/OnlineTest/精品习题_hover.png",
                                Title = "精品习题",
                                CreateViewFunc = () => new ClassicExerciseView()
                            });
                        }

                        if (items.All(r => !r.IsChecked) && items.Count >= 1)
                        {
                            items[0].IsChecked = true;
                        }
                        NavViewItemsViewDict[typeof(OnlineTestView)] = items;
                    }

                    // Homework maps to a ready view instance rather than a nav collection.
                    // item_PropertyChanged therefore shows it directly instead of through
                    // shellObject, and the same instance is reused on every visit.
                    if (sList.Contains("005"))
                    {
                        NavViewItemsViewDict[typeof(HomeworkView)] = new HomeworkView();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
            else
            {
                // Unfiltered build: the same resource items as the authorised branch with all sub
                // codes granted, including the hidden 精品课程 entry.
                NavViewItemsViewDict[typeof(PreResourceView)] = new NavViewItemsCollection()
                {
                    new NavViewItem()
                         {
                             Image = "/Images/NewImage/Resource/我的资源.png",
                             ActivateImage = "/Images/NewImage/Resource/我的资源_hover.png",
                             Title = "我的资源",
                             IsChecked = isRecommentFlag,
                             CreateViewFunc = () => new MyResourcesView()
                         },
                    new NavViewItem()
                         {
                             Image = "/Images/NewImage/Resource/共享资源.png",
                             ActivateImage = "/Images/NewImage/Resource/共享资源_hover.png",
                             Title = "共享资源",
                             CreateViewFunc = () => new ShareResourcesView()
                         },
                    new NavViewItem()
                    {
                        Image = "/Images/NewImage/Resource/精品资源.png",
                        ActivateImage = "/Images/NewImage/Resource/精品资源_hover.png",
                        Title = "精品资源",
                        Tag = "精品资源",
                        IsChecked = !isRecommentFlag,
                        CreateViewFunc = () => new ClassicResourcesView()
                    },
                    new NavViewItem()
                         {
                             Image = "/Images/NewImage/Resource/精品资源.png",
                             ActivateImage = "/Images/NewImage/Resource/精品资源_hover.png",
                             Title = "精品资源",
                             Tag = "精品课程",
                             VisView = Visibility.Collapsed,
                             CreateViewFunc = () => new ClassicCourceView()
                         },
                    new NavViewItem()
                         {
                             Image = "/Images/NewImage/Resource/集备资源.png",
                             ActivateImage = "/Images/NewImage/Resource/集备资源_hover.png",
                             Title = "集备资源",
                             CreateViewFunc = () => new JiBeiResourcesView()
                         }
                };

                // Even without an authorisation list, 教育云资源 still depends on the user's
                // PlatformResTag being "1".
                if (App.User != null && App.User.PlatformResTag == "1")
                {
                    ((NavViewItemsCollection)NavViewItemsViewDict[typeof(PreResourceView)]).Add( new NavViewItem()
                    {
                        Image = "/Images/NewImage/Resource/教育云资源.png",
                        ActivateImage = "/Images/NewImage/Resource/教育云资源_hover.png",
                        Title = "教育云资源",
                        CreateViewFunc = () => new EduCloudResourcesView()
                    });
                }

                // The remaining unfiltered collections each have their first entry checked
                // explicitly, so no fallback check is needed in this branch.
                NavViewItemsViewDict[typeof(PreLearningView)] = new NavViewItemsCollection()
                                                                    {
                                                                        new NavViewItem()
                                                                            {
                                                                                Image = "/Images/NewImage/PreLearning/我的导学.png",
                                                                                ActivateImage = "/Images/NewImage/PreLearning/我的导学_hover.png",
                                                                                Title = "我的导学",
                                                                                IsChecked = true,
                                                                                CreateViewFunc = () => new MyListView()
                                                                            },
                                                                        new NavViewItem()
                                                                            {
                                                                                Image = "/Images/NewImage/PreLearning/共享导学.png",
                                                                                ActivateImage = "/Images/NewImage/PreLearning/共享导学_hover.png",
                                                                                Title = "共享导学"
                                                                                ,
                                                                                CreateViewFunc = () => new SharedListView()
                                                                            },
                                                                    };

                NavViewItemsViewDict[typeof(BeikeView)] = new NavViewItemsCollection()
                                                                {
                                                                    new NavViewItem()
                                                                        {
                                                                            Image = "/Images/NewImage/BeiKe/我的课件.png",
                                                                            ActivateImage = "/Images/NewImage/BeiKe/我的课件_hover.png",
                                                                            Title = "我的课件",
                                                                            IsChecked = true,
                                                                            CreateViewFunc = () => new MyCoursewareViewList()
                                                                        },
                                                                    new NavViewItem()
                                                                        {
                                                                            Image = "/Images/NewImage/BeiKe/共享课件.png",
                                                                            ActivateImage = "/Images/NewImage/BeiKe/共享课件_hover.png",
                                                                            Title = "共享课件",
                                                                            CreateViewFunc = () => new ShareCoursewareViewList()
                                                                        },
                                                                };
                NavViewItemsViewDict[typeof(ClassroomView)] = new NavViewItemsCollection()
                                                                  {
                                                                      new NavViewItem()
                                                                          {
                                                                              Image = "/Images/NewImage/Classroom/我的课堂.png",
                                                                              ActivateImage = "/Images/NewImage/Classroom/我的课堂.png",
                                                                              Title = "我的课堂",
                                                                              IsChecked = true,
                                                                              CreateViewFunc = () => new MyClassroomViewList()
                                                                          },
                                                                  };
                NavViewItemsViewDict[typeof(OnlineTestView)] = new NavViewItemsCollection()
                                                                   {
                                                                       new NavViewItem()
                                                                           {
                                                                               Image = "/Images/NewImage/OnlineTest/已发布.png",
                                                                               ActivateImage = "/Images/NewImage/OnlineTest/已发布_hover.png",
                                                                               Title = "我的检测",
                                                                               IsChecked = true,
                                                                               CreateViewFunc = () => new PushedExerciseView()
                                                                           },
                                                                       new NavViewItem()
                                                                           {
                                                                               Image = "/Images/NewImage/OnlineTest/我的习题.png",
                                                                               ActivateImage = "/Images/NewImage/OnlineTest/我的习题_hover.png",
                                                                               Title = "我的习题",
                                                                               CreateViewFunc = () => new MyExerciseView()
                                                                           },
                                                                       new NavViewItem()
                                                                           {
                                                                               Image = "/Images/NewImage/OnlineTest/共享习题.png",
                                                                               ActivateImage = "/Images/NewImage/OnlineTest/共享习题_hover.png",
                                                                               Title = "共享习题",
                                                                               CreateViewFunc = () => new SharedExerciseView()
                                                                           },
                                                                       new NavViewItem()
                                                                           {
                                                                               Image = "/Images/NewImage/OnlineTest/精品习题.png",
                                                                               ActivateImage = "/Images/NewImage/OnlineTest/精品习题_hover.png",
                                                                               Title = "精品习题",
                                                                               CreateViewFunc = () => new ClassicExerciseView()
                                                                           }
                                                                   };
                // As in the authorised branch, homework gets a single view instance instead of a
                // nav collection.
                NavViewItemsViewDict[typeof(HomeworkView)] = new HomeworkView();
            }

            // 初始化课件展示设置。
            InitIsSelectedPropertyByFile();
            // InitColumnsShow runs after the saved file has been applied just above, so the
            // visible columns reflect the user's stored choice instead of the items' initial
            // flags.
            InitColumnsShow();
            // UnLoad removes this subscription. Adding a book may turn on the first-use guide
            // through SetLeadViewVisual.
            App.GetEvent<AssociateBookAddEvent>().Subscribe(SetLeadViewVisual);
            // Sets up MyCoursewareViewListModel's import handling once the menu exists; what it
            // registers is defined in that class.
            MyCoursewareViewListModel.Instance.InitalImportEvent();
        }


        /// <summary>
        /// 根据文件初始化窗体的功能状态。
        /// </summary>
        private void InitIsSelectedPropertyByFile()
        {
            // Reads the per-user column file, whose path depends on App.User.UserName.
            var filePath = GetColumnsSettingFilePath();
            // With no file yet, the items keep the selection flags they were created with.
            if (File.Exists(filePath))
            {
                // XDocument.Load throws on malformed XML. Nothing here catches it, so the
                // exception leaves the constructor through InitMenu.
                var doc = XDocument.Load(filePath);
                var settingElement = doc.Root.Element("Columns");
                if (settingElement != null)
                {
                    // Collects the text of every Column element under Columns; each text is a menu
                    // item title written by SaveColumnsToFile.
                    IEnumerable<XElement> xElements = settingElement.Descendants(XName.Get("Column"));
                    List<string> cons = xElements.Select(w => w.Value).ToList();
                    // An empty Columns element changes nothing. This keeps a blank file from
                    // hiding every item.
                    if (cons != null && cons.Count != 0)
                    {
                        foreach (var item in ActionMenuItemList)
                        {
                            // Items are matched by exact title. Example: a file listing 教材资源 and
                            // 同步备课 hides the other four by clearing both their draft and saved
                            // selection flags.
                            if (!cons.Contains(item.Title))
                            {
                                item.IsSelected = false;
                                item.IsSelectedRecord = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// MainWindowViewModel的MenuItemNums属性。
        /// </summary>
        public int MenuItemNums
        {
            get
            {
                return this._MenuItemNums;
            }
            set
            {
                // The setter raises PropertyChanged even when the value is unchanged.
                this._MenuItemNums = value;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.MenuItemNums);
            }
        }

        /// <summary>
        /// InitColumnsShow.
        /// </summary>
        private void InitColumnsShow()
        {
            // The collection is reused when it exists, so views bound to it keep the same instance
            // and see the change as Clear plus Adds.
            if (ActionMenuItemColumns == null)
            {
                ActionMenuItemColumns = new ObservableCollection<ActionMenuItem>();
            }
            else
            {
                ActionMenuItemColumns.Clear();
            }

            // MenuItemNums is the total number of menu items, not the number of visible columns.
            this.MenuItemNums = ActionMenuItemList.Count;

            foreach (var item in ActionMenuItemList)
            {
                // Columns are built from IsSelectedRecord, the saved state, not from IsSelected,
                // which only tracks pending edits in the column editor.
                if (item.IsSelectedRecord)
                {
                    // The Contains guard keeps an item from being added twice if the list holds
                    // the same instance more than once.
                    if (!ActionMenuItemColumns.Contains(item))
                    {
                        ActionMenuItemColumns.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// EditColumnsOpened.
        /// </summary>
        private void EditColumnsOpened()
        {
            // Prepares the column editor each time it opens: any unsaved draft is discarded by
            // copying the saved flag into IsSelected, and each item gets an icon style.
            IsColumsChanged = false;
            foreach (var item in ActionMenuItemList)
            {
                item.IsSelected = item.IsSelectedRecord;
                // The default column always gets the checked style, whatever its selection flag.
                // It is also excluded from the IsColumsChanged test below.
                if (item.DefaultColumn)
                {
                    item.ColumnsType = ImageListInColumnsCustomization.ColumnsOfChecked;
                }
                else if (item.IsSelected)
                {
                    item.ColumnsType = ImageListInColumnsCustomization.ColumnsOfSelected;
                }
                else
                {
                    // Any non-default item that is currently hidden marks the layout as differing
                    // from the all-columns state. That state is what IsColumsChanged reports.
                    item.ColumnsType = ImageListInColumnsCustomization.ColumnsOfUnselected;
                    IsColumsChanged = true;
                }
            }

            // If assigning IsSelected above raises PropertyChanged, item_PropertyChanged sets
            // IsColumsChangedWithRecord to true. Clearing it after the loop means the editor opens
            // with no pending edits.
            IsColumsChangedWithRecord = false;
        }

        /// <summary>
        /// SaveColumnsToFile.
        /// </summary>
        private void SaveColumnsToFile()
        {
            // Creates a skeleton file the first time. File.AppendAllText does not create the
            // Users/<UserName> folder, so a missing folder makes it throw
            // DirectoryNotFoundException.
            var filePath = GetColumnsSettingFilePath();
            if (!File.Exists(filePath))
            {
                File.AppendAllText(filePath, GetFileContent(), Encoding.UTF8);
            }

            var doc = XDocument.Load(filePath);
            // The Columns element is created on first save, because the skeleton holds only the
            // root element.
            var settingElement = doc.Root.Element("Columns");
            if (settingElement == null)
            {
                settingElement = new XElement(XName.Get("Columns"));
                doc.Root.Add(settingElement);
            }

            // The list is rewritten wholesale, so the file always matches the current saved flags.
            // Example: only 教材资源 and 课后作业 saved gives exactly two Column elements with those
            // titles.
            settingElement.RemoveNodes();
            foreach (var item in ActionMenuItemList)
            {
                if (item.IsSelectedRecord)
                {
                    var subele = new XElement(XName.Get("Column"));
                    subele.Value = item.Title;
                    settingElement.Add(subele);
                }
            }

            doc.Save(filePath);
        }

        /// <summary>
        /// GetFileContent.
        /// </summary>
        /// <returns>RetrunValue.</returns>
        private string GetFileContent()
        {
            // Returns the skeleton: an XML declaration and an empty ColumsSetting root.
            // SaveColumnsToFile adds the Columns child afterwards.
            StringBuilder sbr = new StringBuilder();
            sbr.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            sbr.AppendLine("<ColumsSetting>");
            sbr.AppendLine("</ColumsSetting>");
            return sbr.ToString();
        }

        /// <summary>
        /// SetColumnsRecord.
        /// </summary>
        private void SetColumnsRecord()
        {
            // Commits the editor draft: every item's saved flag takes its draft value.
            foreach (var item in ActionMenuItemList)
            {
                item.IsSelectedRecord = item.IsSelected;
                //// 如果点击已选，则需取消功能项的Checked状态
                if (!item.DefaultColumn && !item.IsSelected && item.IsChecked)
                {
                    // Hiding the currently open item's column also checks the first default item.
                    // Checking it runs item_PropertyChanged, which switches the content to that
                    // item's view.
                    var firstDef = ActionMenuItemList.FirstOrDefault(w => w.DefaultColumn);
                    if (firstDef != null)
                    {
                        firstDef.IsChecked = true;
                    }
                }
            }
            // Columns are rebuilt before saving, so the screen updates even if the file write
            // below throws.
            InitColumnsShow();
            SaveColumnsToFile();
        }

        /// <summary>
        /// RevertColumns.
        /// </summary>
        private void RevertColumnsSetting()
        {
            // Restores every column by marking every item as saved-selected, then shows and
            // persists that state like SetColumnsRecord.
            foreach (var item in ActionMenuItemList)
            {
                item.IsSelectedRecord = true;
            }
            InitColumnsShow();
            SaveColumnsToFile();
        }

        /// <summary>
        /// GetColumnsSettingFilePath.
        /// </summary>
        /// <returns>RetrunValue.</returns>
        private string GetColumnsSettingFilePath()
        {
            // Path: <app base folder>/Users/<UserName>/ColumnsSetting.xml. App.User must be
            // non-null here, or the call throws.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users", App.User.UserName, "ColumnsSetting.xml");
        }

        /// <summary>
        /// item_PropertyChanged.
        /// </summary>
        /// <param name="sender">p0.</param>
        /// <param name="e">p1.</param>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Checking a menu item swaps the main content. Unchecking changes nothing here.
            if (e.PropertyName == "IsChecked")
            {
                // The handler is attached only to ActionMenuItem instances in InitMenu, so the
                // cast result is used without a null test.
                var item = sender as ActionMenuItem;
                if (item.IsChecked)
                {
                    // A content type with no dictionary entry, e.g. a module whose block failed in
                    // InitMenu, leaves ContentView unchanged.
                    if (NavViewItemsViewDict.ContainsKey(item.ContentViewType))
                    {
                        if (NavViewItemsViewDict[item.ContentViewType] is NavViewItemsCollection)
                        {
                            // Nav collections are shown inside the shared shell: the shell gets
                            // the item's collection and then becomes the content. shellObject must
                            // be assigned before any menu item is checked.
                            shellObject.NavItems = NavViewItemsViewDict[item.ContentViewType] as NavViewItemsCollection;
                            ContentView = shellObject;
                        }
                        else
                        {
                            // Non-collection entries (the HomeworkView instance) become the
                            // content directly.
                            ContentView = NavViewItemsViewDict[item.ContentViewType];
                        }
                    }

                    // Navigating closes the column editor without committing; its draft is
                    // discarded the next time it opens.
                    ShowEditColumns = false;
                }
            }
            else if (e.PropertyName == "IsSelected")
            {
                // Any draft selection change marks the editor as having pending edits relative to
                // the saved state.
                IsColumsChangedWithRecord = true;
                //// 如果选择的个数跟现在的模块数量一样，则表示没有改变，否则修改了
                if (ActionMenuItemList != null && ActionMenuItemColumns != null
                    && ActionMenuItemColumns.Count == ActionMenuItemList.Count)
                {
                    // IsColumsChanged is recomputed only while every item is shown as a column.
                    // Example: six items, six columns, user unticks 课后作业, so the flag becomes
                    // true. When fewer columns are shown, the value set by EditColumnsOpened
                    // stays.
                    IsColumsChanged = false;
                    foreach (var item in ActionMenuItemList)
                    {
                        if (!item.IsSelected)
                        {
                            IsColumsChanged = true;
                        }
                    }
                }
            }

            // This check runs after every property change, not just IsChecked, so any change
            // raised by a checked 在线检测 or 课后作业 item queues its message code again.
            var action = sender as ActionMenuItem;
            if (action != null && action.IsChecked)
            {
                switch (action.Title)
                {
                    case "在线检测":
                        MessageQueueManage.MessageQueue("STJC-PC001");
                        break;
                    case "课后作业":
                        MessageQueueManage.MessageQueue("KHZY-PC001");
                        break;
                }
            }
        }

        /// <summary>
        /// Brings up the classroom list and starts a new session. The menu item is addressed by
        /// position 3, which is 互动课堂 in the unfiltered menu; with a filtered menu it is whichever
        /// fourth item exists, and fewer than four items makes the index throw.
        /// </summary>
        public void ShowShouke()
        {
            // Checking the item runs item_PropertyChanged, which loads its nav collection into the
            // shell synchronously if the item raises PropertyChanged.
            if (!(ContentView is Controls.NavViewShellLayout))
            {
                this.ActionMenuItemList[3].IsChecked = true;
            }

            // Re-tested after the switch above so the first nav item of the now-shown collection
            // can be inspected. NavItems[0] throws if that collection is empty.
            if (ContentView is Controls.NavViewShellLayout)
            {
                if ((ContentView as Controls.NavViewShellLayout).NavItems[0] != null)
                {
                    // If the first nav item does not hold a classroom list view, the menu item is
                    // checked again. The cast below then decides whether a session starts.
                    if (!((ContentView as Controls.NavViewShellLayout).NavItems[0].View is MyClassroomViewList))
                    {
                        this.ActionMenuItemList[3].IsChecked = true;
                    }
                    // Only a View that is a MyClassroomViewList gets its nav item checked and
                    // StartNew called; a null or other view skips both.
                    MyClassroomViewList activeView = (ContentView as Controls.NavViewShellLayout).NavItems[0].View as MyClassroomViewList;
                    if (activeView != null)
                    {
                        (ContentView as Controls.NavViewShellLayout).NavItems[0].IsChecked = true;
                        activeView.StartNew();
                    }
                }
            }
        }

        /// <summary>
        /// ContentView.
        /// </summary>
        public object ContentView
        {
            get
            {
                return this._ContentView;
            }
            set
            {
                // The setter always notifies, so assigning the same shell again still refreshes
                // bindings after its NavItems were replaced.
                this._ContentView = value;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.ContentView);
            }
        }

        /// <summary>
        /// 客户端版本。
        /// </summary>
        public string Version
        {
            get
            {
                return Update.UpdateService.VersionText;
            }
        }

        /// <summary>
        /// 是否有新下载的课本.
        /// </summary>
        /// <exception cref="">涉及到小红点是否显示，是否有课本更新和是否有新下载的课本.</exception>
        public bool IsHasNewDownloadBook
        {
            get
            {
                return this._isHasNewDownloadBook;
            }

            set
            {
                // The red dot means "new download OR book update". Setting this flag true always
                // shows it. Setting it false hides it only when no update is pending. Example:
                // download=false, update=true, so the dot stays on.
                if (this._isHasNewDownloadBook != value)
                {
                    this._isHasNewDownloadBook = value;
                    if (this._isHasNewDownloadBook)
                    {
                        this.IsRedDotShow = true;
                    }
                    else
                    {
                        if (!this.IsHasNewUpdateBook)
                        {
                            this.IsRedDotShow = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否有课本更新.
        /// </summary>
        /// <exception cref="">涉及到小红点是否显示，是否有课本更新和是否有新下载的课本.</exception>
        public bool IsHasNewUpdateBook
        {
            get
            {
                return this._isHasNewUpdateBook;
            }

            set
            {
                if (this._isHasNewUpdateBook != value)
                {
                    // Mirror of IsHasNewDownloadBook: false hides the dot only when no new
                    // download is pending either.
                    this._isHasNewUpdateBook = value;
                    if (this._isHasNewUpdateBook)
                    {
                        this.IsRedDotShow = true;
                    }
                    else
                    {
                        if (!this.IsHasNewDownloadBook)
                        {
                            this.IsRedDotShow = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否显示小红点。
        /// </summary>
        public bool IsRedDotShow
        {
            set
            {
                // Notifies only on a real change, so repeated sets from both flags raise at most
                // one event.
                if (this._isRedDotShow != value)
                {
                    this._isRedDotShow = value;
                    NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsRedDotShow);
                }
            }

            get
            {
                return this._isRedDotShow;
            }
        }

        /// <summary>
        /// 检查是否有课本更新.
        /// </summary>
        public void InitBookStoreConfig()
        {
            // Looks up this user's bookshelf row in the local SQLite table, keyed by user id and
            // login platform. Both values are quoted through EscapeSqlValue.
            var user = PluginContext.Current.User;
            var bookShelf = OrmSys.Serialize<BookShelfConfig>(
                                SqlLiteHelper.ExecuteDataTable(
                                    string.Format("SElECT * FROM BOOKSHELFCONFIG WHERE USERID='{0}' AND LOGINPLATFORMCODE = '{1}'", EscapeSqlValue(user.UserId), EscapeSqlValue(user.LoginPlatformCode))))
                        .FirstOrDefault();

            var hasNewBook = false;
            string time = "";
            // With a stored row, the last store-update time is taken as a string for
            // CheckIsNewBookUpdate. With no row, the time stays empty.
            if (bookShelf != null)
            {
                hasNewBook = bookShelf.IsNewBookDownload;
                time = bookShelf.LastUpdateBookStoreTime.ToString();
            }
            else
            {
                if (this.GetBookCenterWindow(PluginContext.Current.User).CheckHasNoReadBook(user.UserId, user.LoginPlatformCode))
                {
                    hasNewBook = true;
                }

                time = "";
            }

            // The flag passed to IsHasNewDownloadBook is whatever CheckHasNoReadBook returns here;
            // the row contributes only the time string.
            hasNewBook = false;
            if (this.GetBookCenterWindow(PluginContext.Current.User).CheckHasNoReadBook(user.UserId, user.LoginPlatformCode))
            {
                hasNewBook = true;
            }

            this.IsHasNewDownloadBook = hasNewBook;
            // The book center compares against the time string and calls NewBookUpdateDo when it
            // finds an update, which turns on the update flag and the red dot.
            this.GetBookCenterWindow(PluginContext.Current.User).CheckIsNewBookUpdate(time, this.NewBookUpdateDo);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号.
        /// </summary>
        /// <param name="value">原始值.</param>
        /// <returns>可放入SQL单引号内的文本.</returns>
        private static string EscapeSqlValue(object value)
        {
            // Doubles each single quote so the value stays one literal inside SQL quotes. Example:
            // a'b becomes a''b.
            var text = Convert.ToString(value);
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// 新书籍更新之后操作.
        /// </summary>
        private void NewBookUpdateDo()
        {
            // Callback for CheckIsNewBookUpdate; it only raises the update flag, and opening the
            // store clears it again.
            this.IsHasNewUpdateBook = true;
        }

        /// <summary>
        /// 初始化插件的Action
        /// </summary>
        private void InitPluginsAction()
        {
            // A finished download lights the red dot, and opening a book clears the download flag.
            App.Current.EventFacade.AddAction("BookStorn_Action_DownloadOver", p =>
                                                                                        {
                                                                                            this.IsHasNewDownloadBook = true;
                                                                                        });
            App.Current.EventFacade.AddAction("BookStorn_Action_BookOpend", p =>
                                                                                        {
                                                                                            this.IsHasNewDownloadBook = false;
                                                                                        });
            App.Current.EventFacade.AddAction("BookStorn_Action_StoreOpend", p =>
                                                                                        {
                                                                                            // Opening the store clears the update flag both here
                                                                                            // and in the book center, so the next check starts
                                                                                            // from "no update".
                                                                                            this.IsHasNewUpdateBook = false;
                                                                                            this.GetBookCenterWindow(PluginContext.Current.User).SetIsNewBookUpdate(false);
                                                                                        });
        }

        /// <summary>
        /// InitCommand.
        /// </summary>
        private void InitCommand()
        {
            // Opening the bookshelf clears the download flag, records a usage code and notifies
            // the courseware plugin with this window before showing the shelf.
            this.BookCommand = new DelegateCommand(() =>
            {
                IsHasNewDownloadBook = false;
                MessageQueueManage.MessageQueue("GRZX-PC003");
                App.FirePluginEvent("CoursewareEditor", r => r.Action("Book_Func_Open", new mv<Quanevel.Common.Business.IWindow>(this.Window).ToDynamic()));

                #region 新书城启动
                // The shelf view shares the book center window's DataContext. GetBookStoreSW
                // creates and shows the shell on first use; later calls return the same window.
                UserControl stView = this.GetBookCenterWindow(PluginContext.Current.User).GetBookShelf() as UserControl;
                stView.DataContext = this.GetBookCenterWindow(PluginContext.Current.User).DataContext;
                this.GetBookStoreSW().Content = stView;
                this.GetBookStoreSW().Show();
                #endregion
            });

            this.ResourceCommand = new DelegateCommand(() =>
            {
            });

            // Opens the settings window modally after recording a usage code.
            this.SettingCommand = new DelegateCommand(() =>
                {
                    MessageQueueManage.MessageQueue("ZKJ-PC011");
                    var settingWindow = new SettingWindow();
                    settingWindow.ShowDialog(null, true);
                });

            this.OpenPersonalCenterCommand = new DelegateCommand(() =>
            {
                try
                {
                    // The personal space needs the network; offline, the standard offline notice
                    // is shown instead.
                    if (App.IsOnline)
                    {
                        MessageQueueManage.MessageQueue("GRZX-PC008");
                        // The heartbeat and the browser launch run on a worker, so the outer catch
                        // does not see exceptions thrown inside this task.
                        Task.Factory.StartNew(() =>
                        {
                            UserManager.Instance.UserHeartbeat();
                            // Country-platform logins open the user's workspace URL with the
                            // session id appended. Others use the client interface workspace URL,
                            // which GetPlatformUrl fills in at startup.
                            if (UserManager.Instance.IsCountryPlantLogin)
                                LoginViewModel.OpenBrowser(App.User.WorkspaceUrl + App.User.USessionId);
                            else
                                LoginViewModel.OpenBrowser(App.User.ClientCurrentInterfaceInfo.WorkspaceUrl);
                        });
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {
                    Msg.ShowPrompt("打开个人空间发生异常，请重试！", PromptEnum.Information);
                }
            });

            this.MyHistoryCommand = new DelegateCommand(() =>
            {
                try
                {
                    // The history window opens only online. Any exception while opening it is
                    // swallowed without a message.
                    if (App.IsOnline)
                    {
                        MyHistoryView window = new MyHistoryView();
                        window.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {
                }
            });

            this.ToolCenterCommand = new DelegateCommand(() =>
                {
                    // The tool center is not gated on connectivity, unlike most other commands
                    // here.
                    ToolCenterView toolCenterWindow = new ToolCenterView(App.User);
                    toolCenterWindow.ShowDialog();
                });

            this.RankingCommand = new DelegateCommand(() =>
            {
                // The ranking window needs the network, like the other online-only commands.
                if (App.IsOnline)
                {
                    RankingView rankingView = new RankingView();
                    rankingView.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });

            // 切换用户登录
            this.ChangeUserCommand = new DelegateCommand(() =>
            {
                try
                {
                    // Account switching is refused while the recorder process, the courseware
                    // editor or a PPTCourseStart window is open. Each check returns before any
                    // logout happens.
                    if (UserManager.Instance.GetRuntimeProcess("TRecorder"))
                    {
                        Msg.ShowInfo("请关闭制作微课窗口再进行账号切换！");
                        return;
                    }

                    if (PluginsBusiness.IsOpenCoursewareEditor())
                    {
                        Msg.ShowInfo("请关闭制作课件窗口再进行账号切换！");
                        return;
                    }

                    if (PPTCourseStart.IsWindowsOpen)
                    {
                        Msg.ShowInfo("请关闭PowerPoint课件窗口再进行账号切换！");
                        return;
                    }

                    // Logout happens first, then the flags that tell the login screen this is a
                    // switch rather than a fresh start.
                    UserManager.Instance.LoginOut();
                    UserManager.Instance.IsChangeLogin = true;
                    UserManager.Instance.IsMultiPlatForm = false;
                    if (NetCheckTokenSource != null)
                    {
                        // Stops the network watcher so it no longer re-establishes the old
                        // session's login state in the background.
                        NetCheckTokenSource.Cancel();
                    }

                    LoginView login = new LoginView(false);
                    // The login window becomes MainWindow before this window closes, so closing
                    // this one is not treated as closing the application's main window.
                    App.Current.MainWindow = login;
                    login.Show();
                    MessageQueueManage.MessageQueue("GRZX-PC002");
                    this.Window.Close();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    Msg.ShowError("软件操作遇到问题，暂不能进行切换账号，请稍候再试！", ex);
                }
            }); 

            this.HelpOnlineCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (App.IsOnline)
                    {
                        // Country-platform logins use the NationHelpUrl app setting instead of the
                        // configured help URL. A missing or empty URL shows a prompt instead of
                        // opening a browser.
                        string helpCenterUrl = CustomConfiguration.HelpCenterUrl;
                        if (UserManager.Instance.IsCountryPlantLogin)
                            helpCenterUrl = System.Configuration.ConfigurationManager.AppSettings["NationHelpUrl"];
                        if (!string.IsNullOrEmpty(helpCenterUrl))
                        {
                            MessageQueueManage.MessageQueue("ZKJ-PC010");
                            Task.Factory.StartNew(() =>
                            {
                                LoginViewModel.OpenBrowser(helpCenterUrl);
                            });
                        }
                        else
                        {
                            Msg.ShowPrompt("打开在线帮助发生异常，请稍候重试！", PromptEnum.Information);
                        }
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {
                    Msg.ShowPrompt("打开网页发生异常，请重试！", PromptEnum.Information);
                }
            });

            // QQ客服
            this.QQServiceCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (App.IsOnline)
                    {
                        // The customer-service URL comes from configuration; an empty value shows
                        // a prompt instead of opening a browser.
                        if (!string.IsNullOrEmpty(CustomConfiguration.QQCustomerUrl))
                        {
                            MessageQueueManage.MessageQueue("ZKJ-PC009");
                            Task.Factory.StartNew(() =>
                            {
                                LoginViewModel.OpenBrowser(CustomConfiguration.QQCustomerUrl);
                            });
                        }
                        else
                        {
                            Msg.ShowPrompt("打开QQ客服发生异常，请稍候重试！", PromptEnum.Information);
                        }
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {
                    Msg.ShowPrompt("打开网页发生异常，请重试！", PromptEnum.Information);
                }
            });

            // 导入列信息
            this.SetColumns = new DelegateCommand(SetColumnsRecord);

            // 恢复列信息
            this.RevertColumns = new DelegateCommand(RevertColumnsSetting);

            //点击消息通知信息显示消息列表
            this.Notice = new DelegateCommand<object>(args =>
            {
                // The notice list is online-only; OpenNotice creates it or refreshes it.
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                this.OpenNotice();
            });

            // 我的任务
            this.MyTaskCommand = new DelegateCommand(() =>
            {
                try
                {
                    if (!App.IsOnline)
                    {
                        App.ShowUnOnlineSb();
                        return;
                    }

                    // Tasks need associated teaching material: a null or empty chapter dictionary
                    // blocks the window with a warning.
                    if (UserManager.Instance.UserCacheData.ChapterDict == null || UserManager.Instance.UserCacheData.ChapterDict.Count <= 0)
                    {
                        Msg.ShowPrompt("请关联教材后，再操作！", PromptEnum.Warning);
                        return;
                    }

                    MyTaskView window = new MyTaskView();
                    window.Show();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            });

            // 去往积分商城
            this.GotoScoreShop = new DelegateCommand(() =>
            {
                try
                {
                    if (!App.IsOnline)
                    {
                        App.ShowUnOnlineSb();
                        return;
                    }

                    // PlatformUrlInfo is filled by GetPlatformUrl in the background. If it is
                    // still null, the NullReferenceException is caught below and the same failure
                    // prompt is shown.
                    if (!string.IsNullOrEmpty(UserManager.Instance.PlatformUrlInfo.ScoreShopping))
                    {
                        Task.Factory.StartNew(() =>
                        {
                            LoginViewModel.OpenBrowser(UserManager.Instance.PlatformUrlInfo.ScoreShopping);
                        });
                    }
                    else
                    {
                        Msg.ShowPrompt("打开积分商城发生异常，请稍候重试！", PromptEnum.Information);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);

                    Msg.ShowPrompt("打开积分商城发生异常，请稍候重试！", PromptEnum.Information);
                }
            });
        }
       
        /// <summary>
        /// 显示书架的操作.
        /// </summary>
        private void ShowBookShelfActionDo()
        {
                // Switches the shell window to the bookshelf, sharing the book center's
                // DataContext.
                UserControl bsView = this.GetBookCenterWindow(PluginContext.Current.User).GetBookShelf() as UserControl;
                bsView.DataContext = this.GetBookCenterWindow(PluginContext.Current.User).DataContext;
                // Every visit after the first records a last-check time in the book center; the
                // first visit only clears IsFirstInBookShelf.
                if (!this.IsFirstInBookShelf)
                {
                    this.GetBookCenterWindow(PluginContext.Current.User).SetLastCheckUpdateTime();
                }
                else
                {
                    this.IsFirstInBookShelf = false;
                }

                this.GetBookStoreSW().Content = bsView;
        }

        /// <summary>
        /// 显示书城的操作.
        /// </summary>
        private void ShowBookStoreActionDo()
        {
            // Switches the shell window's content to the book store view; the title bar stays the
            // same.
            UserControl sbsView = this.GetBookCenterWindow(PluginContext.Current.User).GetBookStore() as UserControl;
            sbsView.DataContext = this.GetBookCenterWindow(PluginContext.Current.User).DataContext;
            this.GetBookStoreSW().Content = sbsView;
        }
        #region 新书城添加的方法
        /// <summary>
        /// 获取到书城的窗体.
        /// </summary>
        public BookCenterWindow GetBookCenterWindow(IUser user)
        {
            // Created once and kept for the life of this view model. The user argument matters
            // only on the first call, and later calls return the same window for any user.
            // MainWindowDispose resets it to null.
            if (sBookCenterWindow == null)
            {
                sBookCenterWindow = new BookCenterWindow(new UserInfo
                {
                    UserId = user.UserId,
                    UserName = user.UserName,
                    PlatformCode = user.LoginPlatformCode
                });
            }

            return sBookCenterWindow;
        }

        /// <summary>
        /// 主窗口回收
        /// </summary>
        public void MainWindowDispose()
        {
            // Teardown order: stop the notice timer, close the book center, remove this object's
            // plugin actions, publish the closing event, then dispose the facade and the views.
            this.timer.Stop();
            if (this.sBookCenterWindow != null)
            {
                // The book center gets its own cleanup before Close, and the field is cleared so
                // GetBookCenterWindow would build a new one.
                this.sBookCenterWindow.BookCenterDispose();
                this.sBookCenterWindow.Close();
                this.sBookCenterWindow = null;
            }

            // These names must match the ones registered in InitPluginsAction.
            App.Current.EventFacade.Remove("BookStorn_Action_DownloadOver");
            App.Current.EventFacade.Remove("BookStorn_Action_BookOpend");
            App.Current.EventFacade.Remove("BookStorn_Action_StoreOpend");
            // the program ends with its main window: the editor and the screen recorder close their
            // windows and stop a recording
            App.GetEvent<TeacherAssistant.Plugins.Interface.Events.ApplicationClosedEvent>().Publish(null);
            // EventFacade is disposed only after the closed event has been published through it.
            App.Current.EventFacade.Dispose();

            // The notice window exists only if OpenNotice was ever called.
            if (_mesageNotice != null) _mesageNotice.Dispose();
            PluginsManager.Instance.PluginModuleDict.Clear();
            RefreshManager.Dispose();

            // shellObject must be non-null here, as in item_PropertyChanged.
            this.shellObject.Dispose();
            // Items are disposed and the list is set to null, so any later call that walks
            // ActionMenuItemList, such as item_PropertyChanged, would fail.
            ActionMenuItemList.ForEach(x => x.Dispose());
            this.ActionMenuItemList.Clear();
            this.ActionMenuItemList = null;

            // ToList takes a snapshot so the items are disposed before the collection is cleared.
            ActionMenuItemColumns.ToList().ForEach(x => x.Dispose());
            ActionMenuItemColumns.Clear();

            // Both dictionaries are cleared and then set to null, so this view model cannot be
            // used after disposal.
            this.NavViewItemsViewDict.Clear();
            this.ContentViewDict.Clear();
            ContentViewDict = null;
            NavViewItemsViewDict.Clear();
            NavViewItemsViewDict = null;

            // Cancel is harmless if ChangeUserCommand already cancelled the same source. The
            // watcher stops only at its next loop check.
            NetCheckTokenSource.Cancel();
            NetCheckTokenSource = null;
            
        }

        /// <summary>
        /// 获取到书城的shell窗口
        /// </summary>
        private ShellWindow GetBookStoreSW()
        {
            // Built on first use with the bookshelf/store title bar, whose two buttons call the
            // two switch methods above. The window is shown as soon as it is created.
            if (this.BookStoreSW == null)
            {
                this.BookStoreSW = new ShellWindow();
                // Closing the window updates the book center's check time and closed state through
                // BookStoreSW_Closed.
                this.BookStoreSW.Closed += this.BookStoreSW_Closed;
                BookShelfTitle bookShelfTitle = new BookShelfTitle();
                bookShelfTitle.DataContext = this.GetBookCenterWindow(PluginContext.Current.User).DataContext;
                bookShelfTitle.ShowBookShelfClickAction = this.ShowBookShelfActionDo;
                bookShelfTitle.ShowBookShoreClickAction = this.ShowBookStoreActionDo;
                this.BookStoreSW.TitleContent = bookShelfTitle;
                this.BookStoreSW.Show();
            }

            return this.BookStoreSW;
        }

        /// <summary>
        /// 书城的Closed命令.
        /// </summary>
        private void BookStoreSW_Closed(object sender, EventArgs e)
        {
            // Closing while the store rather than the shelf is shown records a last-check time.
            // Both cases then mark shelf and store as closed.
            if (!this.GetBookCenterWindow(PluginContext.Current.User).CheckIsInBookShelf())
            {
                this.GetBookCenterWindow(PluginContext.Current.User).SetLastCheckUpdateTime();
            }

            this.GetBookCenterWindow(PluginContext.Current.User).SetShelfAndStoreIsClose();
        }
        #endregion

        /// <summary>
        /// 打开消息通知。
        /// </summary>
        public void OpenNotice()
        {
            // The notice window is created once and reused; later opens refresh its data before
            // showing it.
            if (_mesageNotice == null)
            {
                _mesageNotice = new MessageNotice(this);
            }
            else
            {
                _mesageNotice.RefreshData();
            }
            _mesageNotice.Show();
            MessageQueueManage.MessageQueue("XXZX-PC001");
        }

        /// <summary>
        /// 当添加关联课本的时候，做新手引导.
        /// </summary>
        /// <param name="b">添加的Book.</param>
        public void SetLeadViewVisual(Book b)
        {
            // The first-use guide flag turns on only when both App.IsLoginFirst and App.IsOnlyOne
            // are set.
            if (App.IsLoginFirst && App.IsOnlyOne)
            {
                this.HasAddedBook = true;
            }
        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
            // The heartbeat timer exists only if Load ran for a non-third-party login, hence the
            // null test.
            if (Timer != null)
                Timer.Dispose();
            App.GetEvent<AssociateBookAddEvent>().Unsubscribe(SetLeadViewVisual);
        }

        protected override void Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // The base class runs its own Load before the startup work here.
                base.Load(sender, e);

                Task task =
                    new Task(
                        () =>
                            {
                                this.InitBookStoreConfig();
                            });

                // First heartbeat after 10 s, then every 10 minutes, unless the login is
                // third-party.
                StartHeartbeat();

                // Lets the UI react to the current connectivity if a handler is registered.
                if (App.ChangeUIState != null)
                {
                    App.ChangeUIState(App.IsOnline);
                }

                // These server refreshes run only online. The ones defined in this class
                // (UpdateUserImage, GetActivityList, GetTotalScore, GetTaskList) start background
                // work and return at once.
                if (App.IsOnline)
                {
                    AssociateBookManager.Instance.UpdateLocalTextBooksInfo();
                    UserManager.Instance.UpdateStudentInfo();
                    AssociateBookManager.Instance.UpdateAllLocalChapterInfo(new ObservableCollection<TeachingChapter>(AssociateBookManager.Instance.TeacherChapterList));
                    //// 更新头像
                    UpdateUserImage();
                    //// 获取学校平台服务器地址
                    UserManager.Instance.UpdatePlatformUrlInfo();
                    GetActivityList();
                    //// 积分与任务
                    GetTotalScore();
                    GetTaskList();
                }

                // User-info sync and level loading run online or offline; each handles being
                // offline itself.
                SynUserInfo();
                GetUserLevel();
            }
            catch
            {
            }
            // The flag is set even if anything above threw, because the empty catch swallows the
            // exception first.
            UserManager.Instance.HasEnterMainView = true;
        }

        /// <summary>
        /// HasAddedBook。用于判断已经添加过课本
        /// </summary>
        public bool HasAddedBook
        {
            get
            {
                return _hasAddedBook;
            }

            set
            {
                // Equal values return early, so bindings are notified only on a real change.
                if (value == _hasAddedBook)
                {
                    return;
                }

                _hasAddedBook = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.HasAddedBook);
            }
        }

        /// <summary>
        /// 是否显示EditColumnsView。
        /// </summary>
        public bool ShowEditColumns
        {
            get
            {
                return _ShowEditColumns;
            }

            set
            {
                if (value == _ShowEditColumns)
                {
                    return;
                }
                //// EditColumnsOpened
                if (value)
                {
                    // The editor state is prepared before the flag flips and notifies, so the
                    // editor opens with fresh values. Closing the editor does not revert anything.
                    EditColumnsOpened();
                }
                _ShowEditColumns = value;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.ShowEditColumns);
            }
        }

        /// <summary>
        /// IsColumsChanged。
        /// </summary>
        public bool IsColumsChanged
        {
            get
            {
                return _IsColumsChanged;
            }

            set
            {
                // Like the other simple properties below, it notifies only on a real change.
                if (value == _IsColumsChanged)
                {
                    return;
                }

                _IsColumsChanged = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsColumsChanged);
            }
        }

        /// <summary>
        /// IsColumsChangedWithRecord。
        /// </summary>
        public bool IsColumsChangedWithRecord
        {
            get
            {
                return _IsColumsChangedWithRecord;
            }

            set
            {
                if (value == _IsColumsChangedWithRecord)
                {
                    return;
                }

                _IsColumsChangedWithRecord = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsColumsChangedWithRecord);
            }
        }

        /// <summary>
        /// MainWinTitle。
        /// </summary>
        public string MainWinTitle
        {
            get
            {
                return _mainWinTitle;
            }

            set
            {
                if (value == _mainWinTitle)
                {
                    return;
                }

                _mainWinTitle = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.MainWinTitle);
            }
        }

        /// <summary>
        /// UserName。
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                if (value == _userName)
                {
                    return;
                }

                _userName = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.UserName);
            }
        }

        /// <summary>
        /// UserAcount。
        /// </summary>
        public string UserAcount
        {
            get
            {
                return _userAcount;
            }

            set
            {
                if (value == _userAcount)
                {
                    return;
                }

                _userAcount = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.UserAcount);
            }
        }

        /// <summary>
        /// SchoolName。
        /// </summary>
        public string SchoolName
        {
            get
            {
                return _schoolName;
            }

            set
            {
                if (value == _schoolName)
                {
                    return;
                }

                _schoolName = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.SchoolName);
            }
        }

        /// <summary>
        /// IsOfflineLogin。
        /// </summary>
        public bool IsOfflineLogin
        {
            get
            {
                return _isOfflineLogin;
            }

            set
            {
                if (value == _isOfflineLogin)
                {
                    return;
                }

                _isOfflineLogin = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsOfflineLogin);
            }
        }

        /// <summary>
        /// TotalScore。
        /// </summary>
        public string TotalScore
        {
            get
            {
                return _totalScore;
            }

            set
            {
                if (value == _totalScore)
                {
                    return;
                }

                _totalScore = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.TotalScore);
            }
        }

        /// <summary>
        /// 是否显示公布成绩按钮。
        /// </summary>
        public bool IsShowMarkButton
        {
            get
            {
                return _isShowMarkButton;
            }

            set
            {
                if (value == _isShowMarkButton)
                {
                    return;
                }

                _isShowMarkButton = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
            }
        }

        /// <summary>
        /// 制作课件命令.
        /// </summary>
        public DelegateCommand BookCommand { get; set; }

        /// <summary>
        /// 资源库命令.
        /// </summary>
        public DelegateCommand ResourceCommand { get; set; }

        /// <summary>
        /// 我的任务命令.
        /// </summary>
        public DelegateCommand MyTaskCommand { get; set; }

        /// <summary>
        /// 设置命令.
        /// </summary>
        public DelegateCommand SettingCommand { get; set; }

        /// <summary>
        /// 个人中心命令.
        /// </summary>
        public DelegateCommand OpenPersonalCenterCommand { get; set; }

        /// <summary>
        /// 切换账号.
        /// </summary>
        public DelegateCommand ChangeUserCommand { get; set; }

        /// <summary>
        /// HelpOnlineCommand。
        /// </summary>
        public DelegateCommand HelpOnlineCommand { get; set; }

        /// <summary>
        /// QQServiceCommand。
        /// </summary>
        public DelegateCommand QQServiceCommand { get; set; }

        /// <summary>
        /// SetColumns。
        /// </summary>
        public DelegateCommand SetColumns { get; set; }

        /// <summary>
        /// RevertColumns。
        /// </summary>
        public DelegateCommand RevertColumns { get; set; }

        /// <summary>
        /// 我的课件历史命令.
        /// </summary>
        public DelegateCommand MyHistoryCommand { get; set; }

        /// <summary>
        /// 工具中心命令.
        /// </summary>
        public DelegateCommand ToolCenterCommand { get; set; }

        /// <summary>
        /// 使用排行命令.
        /// </summary>
        public DelegateCommand RankingCommand { get; set; }

        /// <summary>
        /// 进入积分商城命令对象.
        /// </summary>
        public DelegateCommand GotoScoreShop { get; set; }

        /// <summary>
        /// 活动中心命令。
        /// </summary>
        public DelegateCommand ActivityCenterCmd
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                if (this._activityCenterCmd == null)
                {
                    this._activityCenterCmd = new DelegateCommand(() =>
                    {
                        var window = new ActivityCenterView();
                        window.ShowDialog();
                        // After the dialog closes, a pending new-activity flag saves the current
                        // list as the cached set and clears the flag. The next GetActivityList
                        // then treats those activities as seen.
                        if (this.HasNewActivity)
                        {
                            UserManager.Instance.SaveActivity(this.ClientActivityList);
                            this.HasNewActivity = false;
                        }
                    });
                }

                return _activityCenterCmd;
            }
        }

        /// <summary>
        /// 是否存在新活动。
        /// </summary>
        public bool HasNewActivity
        {
            get
            {
                return this._hasNewActivity;
            }

            set
            {
                // This setter notifies even when the value is unchanged.
                this._hasNewActivity = value;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.HasNewActivity);
            }
        }

        /// <summary>
        /// ClientActivityList。
        /// </summary>
        public List<ClientActivityInfo> ClientActivityList { get; set; }

        /// <summary>
        /// CachedActivityList。
        /// </summary>
        public List<ClientActivityInfo> CachedActivityList { get; set; }

        /// <summary>
        /// GetActivityList。
        /// </summary>
        public void GetActivityList()
        {
            try
            {
                // The first delegate loads the cached and current activity lists in the
                // background; the second compares them when that work ends.
                AsyncHelper.DoAsync(
                    () =>
                    {
                        this.CachedActivityList = UserManager.Instance.GetCachedActivity();
                        this.ClientActivityList = UserManager.Instance.GetNewActivities();
                    },
                    (e) =>
                    {
                        // A null or empty current list leaves HasNewActivity as it was; it is
                        // never cleared here.
                        if (this.ClientActivityList != null && this.ClientActivityList.Count > 0)
                        {
                            if (this.CachedActivityList == null)
                            {
                                this.HasNewActivity = true;
                            }
                            else
                            {
                                foreach (var info in this.ClientActivityList)
                                {
                                    // An activity counts as new when its Id is not cached or its
                                    // UpdateTime differs. The first such activity sets the flag
                                    // and stops the scan. Example: cache {A@t1}, current {A@t1,
                                    // B@t2}, so B is missing and the flag is set.
                                    var at = this.CachedActivityList.FirstOrDefault(r=>r.Id == info.Id);
                                    if (at != null)
                                    {
                                        if (at.UpdateTime != info.UpdateTime)
                                        {
                                            this.HasNewActivity = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        this.HasNewActivity = true;
                                        break;
                                    }
                                }
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 等级视图。
        /// </summary>
        public Rect UserLevelView
        {
            get
            {
                return this._userLevelView;
            }

            set
            {
                // Rect equality compares all four values, so the same region does not notify
                // twice.
                if (value == this._userLevelView)
                {
                    return;
                }

                this._userLevelView = value;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.UserLevelView);
            }
        }

        /// <summary>
        /// UserImage。
        /// </summary>
        public BitmapImage UserImage
        {
            get
            {
                return this._userImage;
            }
            set
            {
                if (value == this._userImage)
                {
                    return;
                }

                this._userImage = value;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.UserImage);
            }
        }

        /// <summary>
        /// 更新用户头像。
        /// </summary>
        public void UpdateUserImage()
        {
            try
            {
                AsyncHelper.DoAsync(() =>
                {
                    // The image bytes are fetched and stored on App.User, then saved locally in
                    // the background.
                    byte[] imgBytes = UserManager.Instance.GetUserImage(App.User);
                    App.User.ImageByte = imgBytes;
                    UserManager.Instance.SaveUserInfo(App.User);
                }, (e) =>
                {
                    // UpdateUserImageAction is called only when the background work finished
                    // without error.
                    if (e.Error == null)
                    {
                        if (UserManager.Instance.UpdateUserImageAction != null)
                        {
                            UserManager.Instance.UpdateUserImageAction();
                        }
                    }
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新用户等级。
        /// </summary>
        public void UpdateUserLevel()
        {
            try
            {
                // The level is only fetched online; offline, the current view region stays.
                if (App.IsOnline)
                {
                    UserLevel userLevel = UserManager.Instance.GetUserLevel(App.User);
                    if (userLevel != null)
                    {
                        // The level selects a 44x13 region whose top edge moves down 13 per level.
                        // Example: level 3 gives Rect(0, 26, 44, 13), and level 1 gives the
                        // initial Rect(0, 0, 44, 13).
                        UserLevelView = new Rect(0, (userLevel.Level - 1) * 13, 44, 13);
                        App.User.UserLevel = userLevel.Level;
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error("获取用户等级失败！", ex);
            }
        }

        /// <summary>
        /// 获取用户等级。
        /// </summary>
        public void GetUserLevel()
        {
            try
            {
                AsyncHelper.DoAsync(
                    () =>
                    {
                        try
                        {
                            // Country-platform logins skip the level fetch, but user info is saved
                            // either way.
                            if (!UserManager.Instance.IsCountryPlantLogin)
                            {
                                UpdateUserLevel();
                            }
                            UserManager.Instance.SaveUserInfo(App.User);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                    },
                    null);
            }
            catch (Exception ex)
            {
                Log.Debug(ex);
            }
        }

        /// <summary>
        /// 获取平台Url。
        /// </summary>
        private void GetPlatformUrl()
        {
            // Third-party logins skip the platform URL lookup entirely.
            if (UserManager.Instance.IsThirdPartLogin) return;
            try
            {
                AsyncHelper.DoAsync(
                    () =>
                    {
                        try
                        {
                            var urlInfo = UserManager.Instance.GetPlatformUrlInfo();
                            if (urlInfo != null)
                            {
                                UserManager.Instance.PlatformUrlInfo = urlInfo;
                                // The raw workspace URL is stored first. A non-blank value is then
                                // replaced by the URL that GetWorkspaceUrl builds for this user.
                                App.User.ClientCurrentInterfaceInfo.WorkspaceUrl = urlInfo.WorkspaceUrl;
                                if (!string.IsNullOrWhiteSpace(urlInfo.WorkspaceUrl))
                                {
                                    App.User.ClientCurrentInterfaceInfo.WorkspaceUrl = UserManager.Instance.GetWorkspaceUrl(urlInfo.WorkspaceUrl, App.User);
                                }
                                if (!string.IsNullOrWhiteSpace(urlInfo.SpaceVisitUrl))
                                {
                                    // Every occurrence of "111" in SpaceVisitUrl is replaced with
                                    // the user's id.
                                    App.User.ClientCurrentInterfaceInfo.SpaceVisitUrl = urlInfo.SpaceVisitUrl.Replace("111", App.User.UserId);
                                }
                                // The platform code is overwritten only when the server returned a
                                // non-blank one.
                                if (!string.IsNullOrWhiteSpace(urlInfo.PlatformCode))
                                {
                                    App.User.PlatformCode = urlInfo.PlatformCode;
                                }
                            }

                            // User info is saved even when no URL info came back.
                            UserManager.Instance.SaveUserInfo(App.User);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                    },
                    null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 同步用户信息。
        /// </summary>
        protected void SynUserInfo()
        {
            try
            {
                AsyncHelper.DoAsync(
                    () =>
                    {
                        // The sync time is saved locally first, then the upload is attempted only
                        // if online at that moment.
                        var sendUpload = false;
                        var synTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        UserManager.Instance.SaveSynUserInfo(App.User, synTime);
                        if (App.IsOnline)
                        {
                            // The upload is retried every 5 s until it returns true, with no
                            // attempt limit. An exception is logged and counts as a failed
                            // attempt.
                            while (!sendUpload)
                            {
                                try
                                {
                                    sendUpload = UserManager.Instance.SynUserInfo();
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex);
                                }

                                if (!sendUpload)
                                    Thread.Sleep(5000);
                            }
                        }
                    },
                    null);
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// IsNewNoticeVisibility。
        /// </summary>
        public Visibility IsNewNoticeVisibility
        {
            get
            {
                return _isNewNoticeVisibility;
            }

            set
            {
                if (_isNewNoticeVisibility == value)
                {
                    return;
                }

                _isNewNoticeVisibility = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsNewNoticeVisibility);
            }
        }

        /// <summary>
        /// MainWindowViewModel的Notice属性。
        /// </summary>
        public DelegateCommand<object> Notice { get; private set; }

        /// <summary>
        /// 消息通知窗口。
        /// </summary>
        public MessageNotice _mesageNotice { get; set; }

        /// <summary>
        /// ShowNotice。
        /// </summary>
        public Visibility ShowNotice
        {
            get
            {
                return _showNotice;
            }

            set
            {
                if (_showNotice == value)
                {
                    return;
                }

                _showNotice = value;

                NotifyBaseExtend.RaisePropertyChanged(this, r => r.ShowNotice);
            }
        }

        /// <summary>
        /// NoticeTheme。
        /// </summary>
        public string NoticeTheme
        {
            get
            {
                return _noticeTheme;
            }

            set
            {
                if (_noticeTheme != value)
                {
                    _noticeTheme = value;

                    NotifyBaseExtend.RaisePropertyChanged(this, r => r.NoticeTheme);
                }
            }
        }

        /// <summary>
        /// 插入新任务提示信息。
        /// </summary>
        public void InsertNewTaskInfo(MessageInfoModel message)
        {
            // Stop then Start restarts the 10 s countdown, so each new message gets the full
            // display time.
            this.timer.Stop();

            this.timer.Start();

            this.ShowNotice = Visibility.Visible;

            this.NoticeTheme = message.Theme;
            // The message is kept for PreviewNoticeCommand, which opens the notice list and
            // previews this same message.
            this._messageInfo = message;
        }

        /// <summary>
        /// 关闭通知窗口命令。
        /// </summary>
        public DelegateCommand CloseNoticeCommand
        {
            get
            {
                // A new command object is created on each property read.
                return  new DelegateCommand(() =>
                {
                    SetCollapsed();
                });
            }
        }

        /// <summary>
        /// 预览通知窗口命令。
        /// </summary>
        public DelegateCommand PreviewNoticeCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The banner is hidden before the list opens. OpenNotice ensures _mesageNotice
                    // exists before Preview is called on it.
                    SetCollapsed();
                    this.OpenNotice();
                    this._mesageNotice.Preview(this._messageInfo);
                });
            }
        }

        /// <summary>
        /// 定时器事件。
        /// </summary>
        /// <param name="sender">相关的对象。</param>
        /// <param name="e">事件参数.</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Auto-hides the banner 10 s after the last InsertNewTaskInfo.
            SetCollapsed();
        }

        /// <summary>
        /// 隐藏提示窗口。
        /// </summary>
        private void SetCollapsed()
        {
            // Stopping the timer keeps a hidden banner from ticking again.
            this.ShowNotice = Visibility.Hidden;
            this.timer.Stop();
        }

        /// <summary>
        /// 注册心跳。
        /// </summary>
        private void StartHeartbeat()
        {
            if (UserManager.Instance.IsThirdPartLogin) return;
            // System.Threading.Timer runs its callback on a thread-pool thread: first after 10 s,
            // then every 10 minutes. The instance is kept so UnLoad can dispose it.
            Timer = new Timer(o => InnerUserHeartbeat(), null, 10 * 1000, 10 * 60 * 1000);
        }

        /// <summary>
        /// 内置心跳日志方法。
        /// </summary>
        private void InnerUserHeartbeat()
        {
            try
            {
                // A failed heartbeat is retried by recursion after 5 s, up to five retries.
                // HeartbeatTryCount only grows, so those five retries are shared across all ticks.
                UserManager.Instance.UserHeartbeat();
            }
            catch
            {
                if (HeartbeatTryCount < 5)
                {
                    HeartbeatTryCount++;
                    Log.Warn("心跳接口失败!重试!");
                    Thread.Sleep(5 * 1000);
                    this.InnerUserHeartbeat();
                }
                else
                {
                    Log.Warn("心跳接口失败!停止重试!");
                    // Once the retries are used up, Change(-1, -1) disables the timer, so no
                    // further heartbeats run until a new timer is created.
                    this.Timer.Change(-1, -1);
                }
            }
        }

        /// <summary>
        /// 获取用户积分。
        /// </summary>
        public void GetTotalScore()
        {
            try
            {
                AsyncHelper.DoAsync(
                    () =>
                    {
                        try
                        {
                            // A non-null score is shown with a fixed suffix. Example: 120 becomes
                            // "120 积分". A null score keeps the previous text.
                            var score = ScoreTaskManager.Instance.GetScore();
                            if (score != null)
                            {
                                TotalScore = score + " 积分";
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                    },
                    null);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 更新用户积分。
        /// </summary>
        public void UpdateTotalScore(object o)
        {
            // The argument is ignored; a score change only triggers a synchronous level refresh.
            UpdateUserLevel();
        }

        /// <summary>
        /// 获取任务公布成绩
        /// </summary>
        private void GetTaskList()
        {
            try
            {
                AsyncHelper.DoAsync(
                    () =>
                    {
                        try
                        {
                            // Looks for the task whose id equals MarkTaskId and stops after the
                            // first match. Status "1" shows the button and needs a score fetch,
                            // "2" shows it without one, "3" hides it, and any other status leaves
                            // both unchanged.
                            var tasklist = ScoreTaskManager.Instance.GetTaskList();
                            if (tasklist != null)
                            {
                                foreach (var myTaskInfo in tasklist)
                                {
                                    if (myTaskInfo.TaskId == ScoreTaskManager.Instance.MarkTaskId)
                                    {
                                        if (myTaskInfo.Status == "1")
                                        {
                                            ScoreTaskManager.Instance.IsNeedToGetScore = true;
                                            ScoreTaskManager.Instance.IsShowMarkButton = true;
                                            this.IsShowMarkButton = true;
                                            // The setter notifies only on change, so this explicit
                                            // call makes bindings refresh even when the value was
                                            // already true.
                                            NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                                        }
                                        else if (myTaskInfo.Status == "2")
                                        {
                                            ScoreTaskManager.Instance.IsNeedToGetScore = false;
                                            ScoreTaskManager.Instance.IsShowMarkButton = true;
                                            this.IsShowMarkButton = true;
                                            NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                                        }
                                        else if (myTaskInfo.Status == "3")
                                        {
                                            ScoreTaskManager.Instance.IsNeedToGetScore = false;
                                            ScoreTaskManager.Instance.IsShowMarkButton = false;
                                            this.IsShowMarkButton = false;
                                            NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure hides the button and forces a notification, whatever
                            // state came before.
                            this.IsShowMarkButton = false;
                            NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                            Log.Error(ex);
                        }
                    },
                    null);
            }
            catch (Exception ex)
            {
                this.IsShowMarkButton = false;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                Log.Error(ex);
            }            
        }

        /// <summary>
        /// 获取任务公布成绩
        /// </summary>
        private void cut()
        {
            // Performs the same status-to-button mapping as GetTaskList, but on the calling thread
            // instead of through AsyncHelper.
            try
            {
                var tasklist = ScoreTaskManager.Instance.GetTaskList();
                if (tasklist != null)
                {
                    foreach (var myTaskInfo in tasklist)
                    {
                        if (myTaskInfo.TaskId == ScoreTaskManager.Instance.MarkTaskId)
                        {
                            if (myTaskInfo.Status == "1")
                            {
                                ScoreTaskManager.Instance.IsNeedToGetScore = true;
                                ScoreTaskManager.Instance.IsShowMarkButton = true;
                                this.IsShowMarkButton = true;
                                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                            }
                            else if (myTaskInfo.Status == "2")
                            {
                                ScoreTaskManager.Instance.IsNeedToGetScore = false;
                                ScoreTaskManager.Instance.IsShowMarkButton = true;
                                this.IsShowMarkButton = true;
                                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                            }
                            else if (myTaskInfo.Status == "3")
                            {
                                ScoreTaskManager.Instance.IsNeedToGetScore = false;
                                ScoreTaskManager.Instance.IsShowMarkButton = false;
                                this.IsShowMarkButton = false;
                                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in GetTaskList, an exception hides the button and forces a refresh of its
                // binding.
                this.IsShowMarkButton = false;
                NotifyBaseExtend.RaisePropertyChanged(this, r => r.IsShowMarkButton);
                Log.Error(ex);
            }
        }
    }
}
