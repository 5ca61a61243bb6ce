/*
 * Shows a filtered, paged list of shared exercises inside an embedded Chromium browser and handles
 * the page's requests to view or collect one. The view finds the browser inside its content grid,
 * hands it to the view-model and registers it with CefBrowserManager. The filter list boxes write
 * scope, type and level into the view-model and call QueryData. QueryData fetches a page in the
 * background, keeps it in CurrentObjectList, and renders it by filling HTML templates into a file
 * that the browser then opens. Clicks in the page come back through a CefXHRAgent: the view-model
 * parses the op code, then changes the page, opens an analysis dialog or collects the exercise,
 * and reports results back to the page through JavaScript calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Services;
using Quanevel.Common.Network;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using System.IO;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using System.Xml.Serialization;
using System.ServiceModel.Description;
using System.Windows.Threading;
using System.Net;
using System.Collections.ObjectModel;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// SharedExerciseView.xaml 的交互逻辑
    /// </summary>
    public partial class SharedExerciseView : TUserControl 
    {
        /// <summary>
        /// Created in the constructor after InitializeComponent. The filter handlers check it for
        /// null because they may run before it is assigned.
        /// </summary>
        private SharedExerciseViewModel Model;
        /// <summary>
        /// Unscaled size of the browser container, captured on a load end. Zero means it has not
        /// yet been measured, so the capture is tried again on the next load end.
        /// </summary>
        private double baseHeight = 0d;
        private double baseWidth = 0d;

        /// <summary>
        /// InitializeComponent must run first, because the Browser getter walks the content tree it
        /// builds. The view-model gets the same browser so it can navigate and run script.
        /// </summary>
        public SharedExerciseView()
        {
            InitializeComponent();
            Model = new SharedExerciseViewModel();
            this.DataContext = Model;
            Model.Browser = Browser;
            CefBrowserManager.CefBrowsers.Add(Model.Browser);
            Browser.LoadEnd += CefBrowser_LoadEnd;
            Browser.MouseLeftButtonDown += CefBrowser_MouseDown;
        }

        /// <summary>
        /// Stores the left-click position relative to the main window. CollectExercise later uses
        /// it as the start point of its fly animation.
        /// </summary>
        void CefBrowser_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(App.Current.MainWindow);
            Model.Position = new System.Windows.Point(p.X, p.Y);
        }

        void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // The work is queued on the application dispatcher, so the WPF layout sizes are read
            // and set on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (baseHeight == 0 || baseWidth == 0)
                    {
                        baseHeight = BrowserContainer.ActualHeight;
                        baseWidth = BrowserContainer.ActualWidth;
                    }
                    // The scaling uses the stored base size, not the current size, so later load
                    // ends do not compound it. For example, a base of 800x600 with App.Rate 1.25
                    // gives 1000x750 every time. When Rate is 1, the size is left alone.
                    if (baseHeight != 0 && baseWidth != 0 && App.Rate != 1)
                    {
                        BrowserContainer.Width = baseWidth * App.Rate;
                        BrowserContainer.Height = baseHeight * App.Rate;
                    }
                    Browser.Visibility = System.Windows.Visibility.Visible;
                }));
        }

        /// <summary>
        /// The selected item's Tag holds the scope number.
        /// </summary>
        private void ShareTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Convert.ToInt16 throws on a tag that is not numeric.
            var index = Convert.ToInt16(((ListBoxItem)((ListBox)sender).SelectedItem).Tag);
            // Comparing with the current value skips a query when the same scope is chosen again.
            if (Model != null && Model.QuesScope != index)
            {
                Model.QuesScope = index;
                // Scope 1 needs the user's OrgId and scope 2 needs AreaId. When one is missing, a
                // tip dialog is shown instead of a query. QuesScope has already been changed,
                // though, so later filter changes query with the new scope.
                if ((index == 1 && string.IsNullOrEmpty(App.User.OrgId)) || (index == 2 && string.IsNullOrEmpty(App.User.AreaId)))
                {
                    var tipView = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                    tipView.ShowDialog();
                }
                else {
                    Model.QueryData();
                }
            }
        }

        private void ExerciseTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The type tag stays a string and is passed to the service as-is, like the default
            // "0,1,2".
            var index = ((ListBoxItem)((ListBox)sender).SelectedItem).Tag.ToString();
            if (Model != null && Model.QuesType != index)
            {
                Model.QuesType = index;
                Model.QueryData();
            }
        }

        /// <summary>
        /// Level works like scope: its Tag is parsed to a number, and a query runs only when the
        /// value changes.
        /// </summary>
        private void Level_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = Convert.ToInt16(((ListBoxItem)((ListBox)sender).SelectedItem).Tag);
            if (Model != null && Model.QuesLevel != index)
            {
                
                Model.QuesLevel = index;
                Model.QueryData();
            }
        }

        /// <summary>
        /// Walks Content to the MainItemsControl, then to its CustomContent Grid, then to that
        /// grid's first child. It returns null if any step is missing or has another type, so the
        /// browser must stay the grid's first child.
        /// </summary>
        public WpfCefBrowser Browser
        {
            get
            {
                var mainItemsControl = Content as MainItemsControl;
                if (mainItemsControl == null) return null;
                var grid = mainItemsControl.CustomContent as Grid;
                if (grid == null) return null;
                if (grid.Children.Count < 1) return null;
                var child = grid.Children[0];
                if (child == null) return null;
                return child as WpfCefBrowser;
            }
        }

        /// <summary>
        /// The same grid that holds the browser. CefBrowser_LoadEnd measures and resizes it.
        /// </summary>
        private Grid BrowserContainer
        {
            get
            {
                var mainItemsControl = Content as MainItemsControl;
                if (mainItemsControl == null) return null;
                return mainItemsControl.CustomContent as Grid;
            }
        }

        /// <summary>
        /// When the pointer leaves the container, a synthetic mouse move at (0,0) is sent to the
        /// browser host. The page then sees the pointer at its top-left corner rather than at its
        /// last position.
        /// </summary>
        private void browserContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            var arg = new CefMouseEvent()
            {
                X = 0,
                Y = 0

            };

            Browser.Browser.GetHost().SendMouseMoveEvent(arg, false);
        }
    }
    /// <summary>
    /// Paged view-model whose list is drawn by a browser, not by WPF item controls, as
    /// MainItemsType.CEFBROWSER selects.
    /// </summary>
    public class SharedExerciseViewModel :NavPageVMBase<Exercise>
    {
        /// <summary>
        /// Receives messages tagged "1001" from the page. The same tag is written into the
        /// template's $QUESTION_SRC$ placeholder.
        /// </summary>
        private CefXHRAgent _sharedExerciseXhrAgent;
        public SharedExerciseViewModel()
            : base()
        {
            MainItemsType = MainItemsType.CEFBROWSER;
            _sharedExerciseXhrAgent = new CefXHRAgent("1001");
            // Each message's Data is read with GetParameter for question_id, op and, for paging,
            // pageNum.
            _sharedExerciseXhrAgent.OnDataChanged = () =>
            {
                var ques_id = CefBrowserHelper.GetParameter(_sharedExerciseXhrAgent.Data, "question_id");
                var operate = CefBrowserHelper.GetParameter(_sharedExerciseXhrAgent.Data, "op");
                // Op "0" only sets PageIndex from pageNum. Int32.Parse throws if pageNum is
                // missing or not a number.
                if (operate == "0")
                {//显示某一页的习题
                    var pageNum = CefBrowserHelper.GetParameter(_sharedExerciseXhrAgent.Data, "pageNum");
                    PageIndex = Int32.Parse(pageNum);
                }
                else
                {
                    // Every other op needs the exercise in the current list. If the id is not
                    // there, the list is rendered again so the page matches what the view-model
                    // holds, and the message is dropped.
                    var exercise = CurrentObjectList.FirstOrDefault(arg => arg.QuestionId == ques_id);
                    if (exercise == null)
                    {
                        Logger.Log.Error("共享习题列表中未找到该习题,习题ID: " + ques_id + ",准备重新加载html界面...");
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowExercisesInBrowser(CurrentObjectList.ToList());
                        }));
                        return;
                    }

                    switch (operate)
                    {
                        // Op "1" opens the analysis dialog when online. Its CollectionAction
                        // pushes new collect counts and score into the page through
                        // UpdateCollectInfo.
                        case "1":
                            // Dialogs and script calls are queued on the dispatcher, because they
                            // must run on the UI thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (App.IsOnline)
                                {
                                    var analysisWin = new AnalysisForShare(exercise, SelectedChapter);
                                    analysisWin.model.CollectionAction =
                                        (questionId, favNum, favScore) =>
                                        {
                                            Browser.ExecuteJavaScript("UpdateCollectInfo(\"" + questionId + "\",\"" + favNum + "\"," + favScore + ",\"1\")", null, 0);
                                        };
                                    analysisWin.ShowDialog();
                                }
                                else
                                {
                                    App.ShowUnOnlineSb();
                                }
                            }));
                            break;
                        // Op "2" collects the exercise. It is refused for the user's own exercise,
                        // and a tip is shown when the user has no OrgId. Otherwise the exercise is
                        // collected with no score and favorite "1", and MyExerciseViewModel is
                        // marked for refresh.
                        case "2":
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (App.IsOnline)
                                {
                                    if (exercise.UserId == App.User.UserId)
                                    {
                                        ShowCollectTip(exercise.QuestionId, "不能收藏自己分享的习题！", "1");
                                    }
                                    else if (string.IsNullOrEmpty(App.User.OrgId))
                                    {
                                        var tipView = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                                        tipView.ShowDialog();
                                    }
                                    else
                                    {
                                        //在这里收藏习题
                                        CollectExercise(exercise, null, "1");
                                        RefreshManager.AddToRefresh(typeof(MyExerciseViewModel));
                                    }
                                }
                                else
                                {
                                    App.ShowUnOnlineSb();
                                }
                            }));
                            break;
                        default:
                            Logger.Log.Error("CefBrowser交互的操作未定义,交互来源: 1001(随堂检测), 操作代码: " + operate);
                            break;
                    }
                }
            };
        }

        /// <summary>
        /// Assigned by the view right after construction. It is used for navigation and every
        /// JavaScript call.
        /// </summary>
        public WpfCefBrowser Browser { get; set; }
        /// <summary>
        /// Main-window coordinates of the last left click on the browser.
        /// </summary>
        public Point Position { get; set; }
        /// <summary>
        /// 试卷列表控制
        /// </summary>
        private ListContentType _ListContentType = ListContentType.ContentControl;
        public ListContentType ListContentType
        {
            get { return _ListContentType; }
            set
            {
                _ListContentType = value;
                this.RaisePropertyChanged(p => p.ListContentType);
            }
        }

        private MainContentType _mainContentType = MainContentType.ContentControl;
        public MainContentType MainContentType
        {
            get { return _mainContentType; }
            set
            {
                _mainContentType = value;
                this.RaisePropertyChanged(p => p.MainContentType);
            }
        }

        #region 双击列表选择

        /// <summary>
        /// The filter fields only feed QueryData. Their setters raise no change notification, and
        /// the view calls QueryData itself after setting one.
        /// </summary>
        private string quesType = "0,1,2";
        public string QuesType
        {
            get { return quesType; }
            set { quesType = value; }
        }

        /// <summary>
        /// Default scope 4, the value used until the scope list sets another.
        /// </summary>
        private int quesScope = 4;
        public int QuesScope
        {
            get { return quesScope; }
            set { quesScope = value; }
        }

        private int quesLevel = -1;//所有难度的习题
        public int QuesLevel
        {
            get { return quesLevel; }
            set { quesLevel = value; }
        }

        #endregion



        private DelegateCommand<Exercise> collect;
        public DelegateCommand<Exercise> Collect
        {
            get { return collect; }
            private set { collect = value; }
        }

        /// <summary>
        /// A new command is built on each get. It switches the shell to the PersonalSpace view at
        /// index 1.
        /// </summary>
        public DelegateCommand GoToMyExercise
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    App.Shell.Select(ShellViewEnum.PersonalSpace, 1);
                });
            }
        }

        /// <summary>
        /// IsCollectEnable blocks a second request for the same exercise while one is pending. The
        /// completion callback turns it back on, whatever the outcome.
        /// </summary>
        private void CollectExercise(Exercise exercise, string quesScore, string favorite)
        {
            if (!exercise.IsCollectEnable) return;
            exercise.IsCollectEnable = false;
            // The page tip goes through status "2" while waiting and "3" when the reply arrives,
            // then "4" on success or "1" on failure.
            ShowCollectTip(exercise.QuestionId, "收藏中，请稍候...", "2");

            AsyncHelper.DoAsync<JsonResultAgent>(() =>
            {
                return OnlineTestManager.Instance.CollectExercise(exercise.QuestionId, quesScore, favorite);
            }, e =>
            {
                ShowCollectTip(exercise.QuestionId, "", "3");
                // Success needs no error, a non-null result and the code "000000". The fly
                // animation then starts at Position, the local Favtimes is updated, and the page
                // gets the new count and score.
                if (e.Error == null && e.Result != null && e.Result.Result == "000000")
                {//收藏成功
                    ShowCollectTip(exercise.QuestionId, "收藏成功！", "4");
                    MainWindowSbUtility.Instance.StartSbByPoint(Position, new BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab2);
                    var favInfo = e.Result.GetData<FavInfo>();
                    if (favInfo != null)
                    {
                        exercise.Favtimes = favInfo.FavNum.ToString();
                        Browser.ExecuteJavaScript("UpdateCollectInfo(\"" + exercise.QuestionId + "\",\"" + favInfo.FavNum + "\"," + favInfo.Score + ",\"1\")", null, 0);
                    }
                }
                else
                {
                    // Code "000002" is reported as already collected. Any other failure, including
                    // a null result, shows the generic failure tip.
                    if (e.Result != null && e.Result.Result == "000002")
                    {
                        Logger.Log.Error("您已经收藏该习题！", e.Error);
                        ShowCollectTip(exercise.QuestionId, "该习题已收藏过！", "1");
                    }
                    else
                    {
                        Logger.Log.Error("收藏失败！", e.Error);
                        ShowCollectTip(exercise.QuestionId, "收藏失败！", "1");
                    }
                }
                exercise.IsCollectEnable = true;
            });
        }

        /// <summary>
        /// Resets the empty and timeout flags, then either queries the service or, when offline,
        /// clears the list and counts without a request. Only exceptions thrown while setting up
        /// are caught here. Exceptions from the background function arrive in the completion
        /// callback as e.Error.
        /// </summary>
        public override void QueryData()
        {
            try
            {
                IsEmpty = false;
                IsTimeout = false;

                if (App.IsOnline)
                {
                    Func<PageListAgent<Exercise>> func = () =>
                        {
                            // The request uses the selected chapter, the three filters, the sort
                            // key parsed as an int, and the current page and page size.
                            var GetshareQuesList = OnlineTestManager.Instance.GetshareQuesList(
                                this.SelectedChapter.ChapterId, quesType, quesScope,
                                Int32.Parse(OrderByItem.Key), quesLevel, PageIndex, PageSize);
                            TotalCount = GetshareQuesList.PageInfo.RecordCount;

                            // A non-empty page replaces CurrentObjectList and is rendered at once.
                            // An empty page leaves rendering alone, and the callback below clears
                            // the list.
                            if (GetshareQuesList != null && GetshareQuesList.DataList.Count > 0)
                            {
                                CurrentObjectList = new ObservableCollection<Exercise>(GetshareQuesList.DataList);

                                //展浏览器
                                ShowExercisesInBrowser(GetshareQuesList.DataList);
                            }
                            return GetshareQuesList;
                        };

                    // The completion callback only sets the content type and flags from the
                    // result. Rendering already happened inside the fetch.
                    Action<AsyncEventArgs<PageListAgent<Exercise>>> compAct = e =>
                    {
                        if (e.Error == null)
                        {
                            if ((e.Result != null) && (e.Result.DataList != null) && (e.Result.DataList.Count > 0))
                            {
                                MainContentType = MainContentType.ContentControl;
                            }
                            else
                            {
                                MainContentType = MainContentType.None;
                                IsEmpty = true;
                                CurrentObjectList.Clear();
                            }
                        }
                        else
                        {
                            CurrentObjectList.Clear();
                            MainContentType = MainContentType.None;
                            Logger.Log.Warn("获取共享习题失败！", e.Error);
                            // A WebException sets IsTimeout. Other errors only clear the list and
                            // hide the content.
                            if (e.Error is WebException)
                                IsTimeout = true;
                        }
                    };

                    //包含页码变化change事件
                    this.DoAsyncWithBusy<PageListAgent<Exercise>>(func, compAct);
                }
                else
                {
                    IsTimeout = false;
                    IsEmpty = true;
                    TotalCount = 0;
                    MainContentType = MainContentType.None;
                    CurrentObjectList.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Fills exercise_template.txt once per exercise, joins the results into
        /// mainPage_template.txt, writes the HTML to a file and navigates the browser to it. Both
        /// templates are read again on each call. A missing template ends up in the outer catch and
        /// is logged.
        /// </summary>
        private void ShowExercisesInBrowser(List<Exercise> exerciseList)
        {
            try
            {
                if (this.Browser == null)
                {
                    Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                var baseDic = AppDomain.CurrentDomain.BaseDirectory;
                var templateBasePath = Path.Combine(baseDic, "data\\ExerciseTemplate\\template\\");
                string mainTemplateString = File.ReadAllText(templateBasePath + "mainPage_template.txt");
                string exeTemplateString = File.ReadAllText(templateBasePath + "exercise_template.txt");
                // A null or empty list writes nothing, so the browser keeps its current page.
                if (exerciseList != null && exerciseList.Count > 0)
                {
                    string mainItems = "";
                    foreach (Exercise exercise in exerciseList)
                    {
                        string itemString = exeTemplateString;

                        #region 替换当前习题模板中的包含字段


                        //试题难度
                        switch (exercise.Level)
                        {
                            case ExerciseLevel.容易:
                                itemString = itemString.Replace("$HARD_LEVEL$", "<span class=\"exeHard l1\">容易</span>");
                                break;
                            case ExerciseLevel.较易:
                                itemString = itemString.Replace("$HARD_LEVEL$", "<span class=\"exeHard l2\">较易</span>");
                                break;
                            case ExerciseLevel.一般:
                                itemString = itemString.Replace("$HARD_LEVEL$", "<span class=\"exeHard l3\">一般</span>");
                                break;
                            case ExerciseLevel.较难:
                                itemString = itemString.Replace("$HARD_LEVEL$", "<span class=\"exeHard l4\">较难</span>");
                                break;
                            case ExerciseLevel.困难:
                                itemString = itemString.Replace("$HARD_LEVEL$", "<span class=\"exeHard l5\">困难</span>");
                                break;

                        }
                        /* 题目类型(0:单选;1:多选;2:判断;3:填空) */
                        switch (exercise.QuestionType)
                        {
                            case QuestionType.单选题: itemString = itemString.Replace("$QUESTION_TYPE$", @"单选"); break;
                            case QuestionType.多选题: itemString = itemString.Replace("$QUESTION_TYPE$", @"多选"); break;
                            case QuestionType.判断题: itemString = itemString.Replace("$QUESTION_TYPE$", @"判断"); break;
                            case QuestionType.填空题: itemString = itemString.Replace("$QUESTION_TYPE$", @"填空"); break;
                        }
                        //习题来源
                        if (string.IsNullOrEmpty(exercise.FromInfo))
                        {
                            // The placeholder takes a CSS display value, so the source element is
                            // hidden when FromInfo is empty.
                            itemString = itemString.Replace("$SOURCE_VISIBILITY$", "none");
                        }
                        else
                        {
                            itemString = itemString.Replace("$SOURCE_VISIBILITY$", "inline-block");
                        }



                        itemString = itemString.Replace("$ANSWER$", exercise.GetShowAnswer());//习题答案
                        itemString = itemString.Replace("$SOURCE$", exercise.FromInfo);//习题来源
                        // The score is shown with one decimal, so a score of 2 appears as "2.0".
                        itemString = itemString.Replace("$SCORE$", exercise.Score.ToString("0.0"));
                        itemString = itemString.Replace("$TITLE$", exercise.Title);//习题题目
                        itemString = itemString.Replace("$QUESTION_ID$", exercise.QuestionId);
                        itemString = itemString.Replace("$COLLECT_COUNT$", exercise.CombineFavtimes);
                        string options = "";
                        if (exercise.Options != null)
                        {
                            // Null options are skipped. Each other option becomes a div with its
                            // number and content.
                            foreach (var item in exercise.Options)
                            {
                                if (item != null)
                                    options += "<div class=\"optItem\"><var class=\"optNum\">"
                                        + item.Number
                                        + ". </var>"
                                        + item.Content
                                        + "</div>";
                            }
                        }

                        itemString = itemString.Replace("$OPTION_LIST$", options);//选项列表


                        #endregion
                        //通配符替换结果追加到mainItems中
                        mainItems += itemString;
                    }

                    #region 将各部分习题组合起来

                    mainTemplateString = mainTemplateString.Replace("$TOTALCOUNT$", this.TotalCount.ToString());
                    // Ceiling division. For example, TotalCount 45 with PageSize 20 leaves
                    // remainder 5, so 45/20 = 2 plus 1 gives 3 pages. TotalCount 40 gives exactly
                    // 2.
                    int pageTotal = (TotalCount % PageSize > 0) ? ((TotalCount / PageSize) + 1) : TotalCount / PageSize;
                    mainTemplateString = mainTemplateString.Replace("$PAGETOTAL$", pageTotal.ToString());
                    mainTemplateString = mainTemplateString.Replace("$PAGEINDEX$", PageIndex.ToString());
                    mainTemplateString = mainTemplateString.Replace("$ITEMS$", mainItems);
                    mainTemplateString = mainTemplateString.Replace("$QUESTION_SRC$", "1001"); //来源 （1001:随堂检测）
                    // The page gets App.Rate as its scale.
                    mainTemplateString = mainTemplateString.Replace("$SCALE_RATE$", App.Rate.ToString());

                    #endregion

                    var htmlStr = mainTemplateString;
                    // The same output file is overwritten on each render.
                    string resultPath = Path.Combine(baseDic, "data\\ExerciseTemplate\\", "sharedExercises.html");
                    try
                    {
                        var file = File.OpenWrite(resultPath);
                        // OpenWrite does not truncate an existing file, so SetLength(0) clears
                        // bytes left from a longer earlier page.
                        file.SetLength(0);
                        var sw = new StreamWriter(file);
                        sw.WriteLine(htmlStr);
                        sw.Close();
                        file.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("IO异常", ex);
                        // If writing fails, the method returns before navigating, so the browser
                        // keeps the previous page.
                        return;
                    }
                    // The browser opens the written file as a file URL.
                    Browser.NavigateTo("file:///" + resultPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("共享习题界面展示出错", ex);
            }

        }

        
        /// <summary>
        /// Nothing happens on load or unload.
        /// </summary>
        protected override void Load(object sender, RoutedEventArgs e)
        {
        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 分享回来的刷新
        /// </summary>
        /// <param name="o"></param>
        public void RefreshView(object o)
        {
            // Runs QueryData again with the current filters and page.
            QueryData();
        }

        private void ShowCollectTip(string questionId, string content, string status)
        {
            // Calls the page's ShowCollectTip function with the id, message and status. The values
            // go straight into the quoted script arguments.
            Browser.ExecuteJavaScript("ShowCollectTip(\"" + questionId + "\",\"" + content + "\",\"" + status + "\")",null, 0);
        }

        /// <summary>
        /// Nothing happens on page switch.
        /// </summary>
        public override void PageSwitch()
        {
        }
    }
}
