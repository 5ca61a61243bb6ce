/*
 * Drives a page of classic exercises that is shown as generated HTML inside an embedded Chromium
 * browser, which sends requests back through an XHR agent. QueryData fetches one page of exercises
 * for the current question types, difficulty, chapter and knowledge point, and on page 1 it also
 * counts questions in three difficulty bands. ShowExercisesInBrowser fills text templates with
 * both results, writes classicExercises.html and points the browser at it. Requests from the page
 * arrive in the agent's OnDataChanged handler, which uses the op parameter to change page, open
 * analysis, collect a question, or start a direct or random-paper push of ten questions. Pushing
 * goes through a PushView2 class picker and then PushClassicExercise, and the isPushWindowShow
 * flag stops a second direct push from starting until that picker closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Xilium.CefGlue.WPF;
using TeacherAssistant.Controls;
using Quanevel.Common.Controls.Windows;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// The generic argument ClassicExercise is the item type of CurrentObjectList, which the
    /// browser handler searches by QuesId and which the renderer turns into HTML.
    /// </summary>
    public class ClassicExerciseViewModel : NavPageVMBase<ClassicExercise>
    {
        /// <summary>
        /// Receives requests from the rendered page. Its Data holds query-style parameters that are
        /// read with CefBrowserHelper.GetParameter, and every request is handled by the
        /// OnDataChanged delegate set in the constructor.
        /// </summary>
        CefXHRAgent _classicExerciseXhrAgent;
        public ClassicExerciseViewModel()
        {
            MainItemsType = MainItemsType.ClassicExercisePage;
            // The id matches the value written into the page as $QUESTION_SRC$ and the source
            // named in this handler's error log.
            _classicExerciseXhrAgent = new CefXHRAgent("1002");
            _classicExerciseXhrAgent.OnDataChanged = () =>
            {
                // question_id is read for every request, but only the branch for ops other than 0,
                // 3 and 4 uses it.
                var ques_id = CefBrowserHelper.GetParameter(_classicExerciseXhrAgent.Data, "question_id");
                var op = CefBrowserHelper.GetParameter(_classicExerciseXhrAgent.Data, "op");
                // op selects the action: 0 changes page, 3 pushes directly, 4 opens a random
                // paper, and 1 (analysis) and 2 (collect) need a question that is on the current
                // page.
                if (op == "0")
                {
                    var ps = CefBrowserHelper.GetParameter(_classicExerciseXhrAgent.Data, "pageNum");
                    // pageNum must parse as an integer; otherwise Int32.Parse throws inside this
                    // handler.
                    this.PageIndex = Int32.Parse(ps);
                }
                else if (op == "3")
                {
                    // The direct-push flow runs on the UI dispatcher, and the flag is checked and
                    // set there. A second op 3 queued while a push is open therefore returns at
                    // once.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        if (isPushWindowShow)
                            return;
                        isPushWindowShow = true;
                        // A direct push needs the app to be online; when offline, only the offline
                        // notice is shown.
                        if (App.IsOnline)
                        {
                            //直接推送
                            var elevel = CefBrowserHelper.GetParameter(_classicExerciseXhrAgent.Data, "level");
                            // Level 0 maps to the degree range 0.6–1, level 1 to 0.4–0.6 and level
                            // 2 to 0–0.4. Each case asks for ten questions of types t0,t1 at the
                            // selected point and excludes no ids.
                            switch (elevel)
                            {
                                case "0":
                                    var easyLevel = new Difficulty()
                                    {
                                        Diffic_name = "简",
                                        MaxDegree = 1,
                                        MinDegree = 0.6,
                                        Sort_num = 1
                                    };
                                    DirectPushClassicExercise("t0,t1", easyLevel, SelectedChapter, 10, SelectedPoint.PointId, "");
                                    break;
                                case "1":
                                    var centerLevel = new Difficulty()
                                    {
                                        Diffic_name = "易",
                                        MaxDegree = 0.6,
                                        MinDegree = 0.4,
                                        Sort_num = 2
                                    };
                                    DirectPushClassicExercise("t0,t1", centerLevel, SelectedChapter, 10, SelectedPoint.PointId, "");
                                    break;
                                case "2":
                                    var diffLevel = new Difficulty()
                                    {
                                        Diffic_name = "难",
                                        MaxDegree = 0.4,
                                        MinDegree = 0,
                                        Sort_num = 3
                                    };
                                    DirectPushClassicExercise("t0,t1", diffLevel, SelectedChapter, 10, SelectedPoint.PointId, "");
                                    break;
                                default:
                                    // An unknown level starts no fetch and opens no picker, so
                                    // nothing else would clear the flag; it is cleared here.
                                    isPushWindowShow = false;
                                    break;
                            }
                        }
                        else
                        {
                            // When offline, the flag is cleared at once, because no push dialog
                            // will open to clear it when it closes.
                            isPushWindowShow = false;
                            App.ShowUnOnlineSb();
                        }
                    }));
                }
                else if (op == "4")
                {
                    // The random-paper path neither checks nor sets isPushWindowShow, so each op 4
                    // request can open its own RandomCheckWin.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (App.IsOnline)
                        {
                            //随机组卷推送
                            var elevel = CefBrowserHelper.GetParameter(_classicExerciseXhrAgent.Data, "level");
                            // Uses the same level-to-range mapping as op 3. An unknown level here
                            // falls through and does nothing.
                            switch (elevel)
                            {
                                case "0":
                                    var easyLevel = new Difficulty()
                                    {
                                        Diffic_name = "简",
                                        MaxDegree = 1,
                                        MinDegree = 0.6,
                                        Sort_num = 1
                                    };
                                    // The dialog title is the chapter name plus a suffix. Its
                                    // PushEvent reuses PushExercise and its SaveEvent reuses
                                    // SaveCheck; both take the title, the list and an optional
                                    // callback.
                                    var checkWin1 = new RandomCheckWin(this.SelectedChapter.ObjectName + "-检测", "t0,t1", easyLevel, this.SelectedChapter, 10
                                          , SelectedPoint.PointId);
                                    checkWin1.PushEvent += PushExercise;
                                    checkWin1.SaveEvent += SaveCheck;
                                    checkWin1.ShowDialog();
                                    break;
                                case "1":
                                    var centerLevel = new Difficulty()
                                    {
                                        Diffic_name = "易",
                                        MaxDegree = 0.6,
                                        MinDegree = 0.4,
                                        Sort_num = 2
                                    };
                                    var checkWin2 = new RandomCheckWin(this.SelectedChapter.ObjectName + "-检测", "t0,t1", centerLevel, this.SelectedChapter, 10
                                          , SelectedPoint.PointId);
                                    checkWin2.PushEvent += PushExercise;
                                    checkWin2.SaveEvent += SaveCheck;
                                    checkWin2.ShowDialog();
                                    break;
                                case "2":
                                    var diffLevel = new Difficulty()
                                    {
                                        Diffic_name = "难",
                                        MaxDegree = 0.4,
                                        MinDegree = 0,
                                        Sort_num = 3
                                    };
                                    var checkWin3 = new RandomCheckWin(this.SelectedChapter.ObjectName + "-检测", "t0,t1", diffLevel, this.SelectedChapter, 10
                                          , SelectedPoint.PointId);
                                    checkWin3.PushEvent += PushExercise;
                                    checkWin3.SaveEvent += SaveCheck;
                                    checkWin3.ShowDialog();
                                    break;
                            }
                        }
                        else
                        {
                            App.ShowUnOnlineSb();
                        }
                    }));
                }
                else
                {
                    // The remaining ops need the question on the current page, matched by QuesId
                    // against CurrentObjectList.
                    var exercise = this.CurrentObjectList.FirstOrDefault(arg => arg.QuesId == ques_id);
                    if (exercise == null)
                    {
                        Logger.Log.Error("精品习题列表中未找到该习题,习题ID: " + ques_id + ",准备重新加载html界面...");
                        // If the page asks about a question that is not in the list, the page is
                        // rebuilt from the cached band counts and the current list, which brings
                        // the HTML back in step with CurrentObjectList.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowExercisesInBrowser(dList, CurrentObjectList.ToList());
                        }));
                    }
                    else
                    {
                        switch (op)
                        {
                            //分析
                            case "1":
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (App.IsOnline)
                                    {
                                        AnalysisForClassic analysisWin = new AnalysisForClassic(exercise, SelectedChapter);
                                        // When the analysis window reports a collect, its question
                                        // id, count and score go into the page's UpdateCollectInfo
                                        // script with the trailing status "2". CollectExercise
                                        // makes the same call.
                                        analysisWin.model.CollectionAction = (questionId, favNum,favScore) =>
                                        {
                                            Browser.ExecuteJavaScript("UpdateCollectInfo(\"" + questionId + "\",\"" + favNum + "\"," + favScore + ",\"2\")");
                                        };
                                        analysisWin.ShowDialog();
                                    }
                                    else
                                    {
                                        App.ShowUnOnlineSb();
                                    }
                                }));
                                break;
                            //收藏
                            case "2":
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (App.IsOnline)
                                    {
                                        // Collecting needs a non-empty OrgId on the signed-in
                                        // user; otherwise only the NoClassTipView dialog is shown.
                                        if (string.IsNullOrEmpty(App.User.OrgId))
                                        {
                                            NoClassTipView view = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                                            view.ShowDialog();
                                        }
                                        else
                                        {
                                            // quesScore is null on this path. The
                                            // MyExerciseViewModel refresh below is queued as soon
                                            // as the request starts, not when it finishes.
                                            CollectExercise(exercise, null);
                                            //添加到我的精品习题列表刷新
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
                                Logger.Log.Error("CefBrowser交互的操作未定义,交互来源: 1002(随堂检测), 操作代码: " + op);
                                break;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Set from outside. ShowExercisesInBrowser checks it for null, but ShowCollectTip and the
        /// collect callbacks call it directly.
        /// </summary>
        public WpfCefBrowser Browser { get; set; }

        /// <summary>
        /// Start point for the rating fly animation that plays after a successful push, save or
        /// collect.
        /// </summary>
        public Point Position { get; set; }

        #region 属性
        /// <summary>
        /// Changing the difficulty filter re-runs QueryData straight away; assigning a value equal
        /// to the current one is ignored.
        /// </summary>
        public Difficulty Level
        {
            get
            {
                return this.level;
            }
            set
            {
                if (this.level != value)
                {
                    this.level = value;
                    this.QueryData();
                }
            }
        }
        /// <summary>
        /// The setter always raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public ListContentType ListContentType
        {
            get
            {
                return _ListContentType;
            }
            set
            {
                this._ListContentType = value;
                //通知绑定的View属性发生更改
                this.RaisePropertyChanged(p => p.ListContentType);
            }
        }

        /// <summary>
        /// QueryData sets this to ContentControl when the last query returned rows, and to None
        /// when it returned none, failed or ran offline.
        /// </summary>
        public MainContentType MainContentType
        {
            get { return _mainContentType; }
            set
            {
                _mainContentType = value;
                //通知绑定的View属性发生更改
                this.RaisePropertyChanged(p => p.MainContentType);
            }
        }
        /// <summary>
        /// Holds six fixed entries. The xd bands are also used to label each question's difficulty
        /// in the generated HTML.
        /// </summary>
        public ObservableCollection<Difficulty> DifficultyList
        {
            get
            {
                return difficultyList;
            }
        }
        /// <summary>
        /// Comma-separated question types passed to GetClassicQuesList. Setting it raises no
        /// notification and does not re-query.
        /// </summary>
        public string QuesType
        {
            get { return quesType; }
            set { quesType = value; }
        }
        public DelegateCommand<Exercise> Collect
        {
            get;
            private set;
        }
        /// <summary>
        /// Changes raise PropertyChanged but do not re-query. QueryData and the push paths read
        /// PointId at the time they run.
        /// </summary>
        public QuesPoint SelectedPoint
        {
            get { return this.selectedPoint; }
            set
            {
                if (this.selectedPoint != value)
                {
                    this.selectedPoint = value;
                    this.RaisePropertyChanged(r => r.SelectedPoint);
                }
            }
        }
        public ObservableCollection<QuesPoint> PointList
        {
            get { return pointList; }
            set
            {
                pointList = value;
                this.RaisePropertyChanged(r => r.PointList);
            }
        }
        #endregion
        #region 方法

        /// <summary>
        /// True while a direct push is in progress: from the op 3 handler until the PushView2
        /// dialog closes or the fetch fails or returns nothing. It keeps repeated op 3 requests
        /// from opening more pickers.
        /// </summary>
        private bool isPushWindowShow = false;
        /// <summary>
        /// 随堂检测直接推送
        /// </summary>
        /// <param name="questypeId"></param>
        /// <param name="level"></param>
        /// <param name="tc"></param>
        /// <param name="pageSize"></param>
        /// <param name="examPointId"></param>
        /// <param name="notIncludeQuesIds"></param>
        public void DirectPushClassicExercise(string questypeId, Difficulty level, TeachingChapter tc, int pageSize, string examPointId, string notIncludeQuesIds)
        {
            // Fetches a random set in the background with the busy indicator, then continues in
            // the completion callback.
            AsyncHelperEx.DoAsyncWithBusyNew<PageListAgent<ClassicExercise>>(() =>
            {
                return OnlineTestManager.Instance.RandomQueryQuesList(questypeId, level, tc, pageSize, examPointId, notIncludeQuesIds);
            }, (e) =>
            {
                // An error or an empty list clears the flag below, since no picker will open.
                if (e.Error == null && e.Result.DataList.Count > 0)
                {
                    var pageList = new ObservableCollection<ClassicExercise>(e.Result.DataList);
                    foreach (var r in pageList)
                    {
                        // Weights share 100 points by integer division. With 3 questions each gets
                        // 100 / 3 = 33; with 10 questions each gets exactly 10.
                        r.Weight = 100 / pageList.Count;
                    }
                    // The last question takes the remainder. With 3 questions the sum is 99, so
                    // the last weight becomes 33 + 1 = 34; with 10 questions nothing is added.
                    if (pageList.Sum(r => r.Weight) < 100)
                    {
                        pageList[pageList.Count - 1].Weight += 100 - pageList.Sum(r => r.Weight);
                    }
                    // No callback is passed; the flag is cleared when PushView2 closes.
                    this.PushExercise(SelectedChapter.ObjectName + "-检测", pageList, null);
                }
                else
                {
                    isPushWindowShow = false;
                    Logger.Log.Warn("获取随机检测习题失败！", e.Error);

                }
            });
        }
        /// <summary>
        /// Shows the class picker. Only a successful close pushes, using the classes chosen in the
        /// picker and the ids and weights in list order.
        /// </summary>
        protected void PushExercise(string pushTitle, ObservableCollection<ClassicExercise> exerciseList, Action action = null)
        {

            PushView2 view2 = new PushView2();
            // Both handlers are attached before ShowDialog is called.
            view2.ClosedSuccessEvent += () =>
            {
                // Both lists are taken from exerciseList in the same order, so the id at each
                // position pairs with the weight at that position.
                PushClassicExercise(SelectedChapter, exerciseList.Select(r => r.QuesId).ToList(), exerciseList.Select(r => r.Weight).ToList(), pushTitle, view2.SelectedClassStudent);
                //添加到已推送历史的刷新列表
                RefreshManager.AddToRefresh(typeof(PushedExerciseViewModel));
                // The optional callback runs after the push request has been started, not after it
                // completes.
                if (action != null)
                {
                    action.Invoke();
                }
            };

            // Any close, successful or not, releases the direct-push guard.
            view2.Closed += (s, d) =>
            {
                isPushWindowShow = false;
            };

            view2.ShowDialog();
        }
        /// <summary>
        /// Saves the list as a paper with type 1, using the same ids and weights that a push would
        /// send.
        /// </summary>
        private void SaveCheck(string pushTitle, ObservableCollection<ClassicExercise> exerciseList, Action action = null)
        {
            // The busy prompt stays up until the completion callback closes it.
            Msg.ShowBusyPrompt("保存中，请稍候...", 0);
            AsyncHelper.DoAsync<bool>(() =>
            {
                return OnlineTestManager.Instance.SaveExamPaper(1, this.SelectedChapter, pushTitle, exerciseList.Select(r => r.QuesId).ToList(), exerciseList.Select(r => r.Weight).ToList());
            }, (e) =>
            {
                // Success needs both no error and a true result; anything else is logged and shown
                // as a failed save.
                if (e.Error == null && e.Result)
                {
                    Msg.CloseBusyPrompt(string.Empty);
                    /*修改积分*/
                    MainWindowSbUtility.Instance.StartSbByPoint(this.Position, new BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab1);
                }
                else
                {
                    Logger.Log.Error("保存失败！", e.Error);
                    Msg.CloseBusyPrompt("保存失败", PromptEnum.Error);
                }
            });
            // These two steps run right after the save is started, before its result is known.
            RefreshManager.AddToRefresh(typeof(PushedExerciseViewModel));
            if (action != null)
            {
                action.Invoke();
            }
        }
        private void PushClassicExercise(TeachingChapter tc, List<string> questionIdList, List<int> questionScoreList, string pushTitle, List<Class> classList)
        {
            // The busy prompt stays up until the completion callback closes it, either silently
            // with the rating animation or with an error prompt.
            Msg.ShowBusyPrompt("推送中，请稍候...", 0);
            AsyncHelper.DoAsync<bool>(() =>
            {
                return OnlineTestManager.Instance.PushExercise(tc, questionIdList, questionScoreList, pushTitle, classList, 1);
            }, (e) =>
            {
                if (e.Error == null && e.Result)
                {
                    // Success closes the prompt without text and starts the rating animation at
                    // Position.
                    Msg.CloseBusyPrompt(string.Empty);
                    /*修改积分*/
                    MainWindowSbUtility.Instance.StartSbByPoint(this.Position, new BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab1);
                }
                else
                {
                    Logger.Log.Error("推送失败！", e.Error);
                    Msg.CloseBusyPrompt("推送失败", PromptEnum.Error);
                }
            });
        }
        /// <summary>
        /// 根据教材章节获取精品习题考点列表
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="childNodesFlag"></param>
        private void GetExamPointByChapterId(string chapterId, string childNodesFlag)
        {
            // Loads the knowledge points of a chapter in the background. Both outcomes leave
            // PointList and SelectedPoint set.
            AsyncHelper.DoAsync<PageListAgent<QuesPoint>>(() =>
            {
                return OnlineTestManager.Instance.GetExamPointByChapterId(chapterId, childNodesFlag);
            }, (e) =>
            {
                if (e.Error == null)
                {
                    // A root entry with an empty PointId is inserted at index 0 and selected, so
                    // after every load the point filter covers the whole chapter.
                    this.pointList = new ObservableCollection<QuesPoint>(e.Result.DataList);
                    var rootNode = new QuesPoint()
                    {
                        PointId = "",
                        PointName = "本章节全部知识点",
                        PointShowname = ""
                    };

                    this.pointList.Insert(0, rootNode);
                    this.PointList = this.pointList;
                    this.SelectedPoint = this.pointList[0];
                }
                else
                {
                    // On failure the list holds only the root entry, so SelectedPoint still has a
                    // value for later queries.
                    var rootNode = new QuesPoint()
                    {
                        PointId = "",
                        PointName = "本章节全部知识点",
                        PointShowname = ""
                    };
                    this.pointList = new ObservableCollection<QuesPoint>() { rootNode };
                    this.PointList = this.pointList;
                    this.SelectedPoint = this.pointList[0];
                    Logger.Log.Error("根据教材章节获取精品习题考点列表失败！", e.Error);
                }

            });
        }
        /// <summary>
        /// 收藏习题
        /// </summary>
        /// <param name="exercise"></param>
        private void CollectExercise(ClassicExercise exercise, string quesScore)
        {
            // IsCollectEnable guards each question: a second request for the same question is
            // dropped while one is in flight, and the flag is re-enabled after any outcome.
            if (!exercise.IsCollectEnable)
                return;
            exercise.IsCollectEnable = false;
            // The page tip goes through status 2 before the request and 3 when it returns, then 4
            // on success or 1 on every other outcome.
            ShowCollectTip(exercise.QuesId, "收藏中，请稍候...", "2");

            AsyncHelper.DoAsync<JsonResultAgent>(() =>
            {
                return OnlineTestManager.Instance.CollectClassicExercise(exercise.QuesId, quesScore, this.SelectedChapter);
            }, (e) =>
            {
                ShowCollectTip(exercise.QuesId, "", "3");
                // Success needs no error and a Result code of "000000". The code "000002" is
                // handled as already collected, and anything else as a failure.
                if (e.Error == null && e.Result != null && e.Result.Result == "000000")
                {
                    ShowCollectTip(exercise.QuesId, "收藏成功！", "4");
                    //修改积分
                    MainWindowSbUtility.Instance.StartSbByPoint(this.Position, new BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab2);
                    // When FavInfo data comes back, both the local count and the page's collect
                    // info are updated; without data only the success tip is shown.
                    var data = e.Result.GetData<FavInfo>();
                    if (data != null)
                    {
                        exercise.CollectCount = data.FavNum;
                        Browser.ExecuteJavaScript("UpdateCollectInfo(\"" + exercise.QuesId + "\",\"" + data.FavNum + "\"," + data.Score + ",\"2\")");
                    }
                }
                else if (e.Result != null && e.Result.Result == "000002")
                {
                    Logger.Log.Error("您已经收藏该习题！", e.Error);
                    Msg.CloseBusyPrompt(string.Empty);
                    ShowCollectTip(exercise.QuesId, "该习题已收藏过！", "1");
                }
                else
                {
                    Logger.Log.Error("收藏失败！", e.Error);
                    Msg.CloseBusyPrompt(string.Empty);
                    ShowCollectTip(exercise.QuesId, "收藏失败！", "1");
                }
                exercise.IsCollectEnable = true;
            });
        }
        #endregion
        #region NavPageVMBase抽象方法实现
        /// <summary>
        /// Queries the current page with the active filters. The outer try catches synchronous
        /// errors, such as a null SelectedChapter reference, and logs them.
        /// </summary>
        public override void QueryData()
        {
            try
            {
                // The flags are reset first, so an earlier empty or timeout state is not shown
                // over new results.
                IsEmpty = false;
                IsTimeout = false;
                if (App.IsOnline)
                {
                    #region 获取精品习题
                    this.DoAsyncWithBusy<PageListAgent<ClassicExercise>>(() =>
                    {
                        // TotalCount is set inside the background delegate, before the completion
                        // callback renders the paging text from it.
                        var agent = OnlineTestManager.Instance.GetClassicQuesList(this.QuesType, this.Level, OrderByItem.Key, this.SelectedChapter, PageIndex, base.PageSize, this.SelectedPoint.PointId);
                        TotalCount = agent.Total;
                        return agent;
                    }, (e) =>
                    {
                        if (e.Error == null)
                        {
                            if (e.Result != null && e.Result.DataList != null && e.Result.DataList.Count > 0)
                            {
                                this.MainContentType = MainContentType.ContentControl;
                                this.CurrentObjectList = new ObservableCollection<ClassicExercise>(e.Result.DataList);
                                // Starts as an empty agent, so later pages, where the count query
                                // is skipped, still have an agent whose DataList can be passed on.
                                PageListAgent<Difficulty> retDifficList = new PageListAgent<Difficulty>(); ;
                                try
                                {
                                    // Band counts are fetched only on page 1. They feed the
                                    // classicPage template choice and the three count badges.
                                    if (PageIndex == 1)
                                    {

                                        //查询各难度题目总量
                                        var diffList = new List<Difficulty>()
                                        {
                                                new Difficulty(){ Id ="1", MinDegree=0, MaxDegree =0.4},
                                                new Difficulty(){ Id ="2", MinDegree=0.4, MaxDegree =0.6},
                                                new Difficulty(){ Id ="3", MinDegree=0.6, MaxDegree =1}
                                        };
                                        // The bands are requested from lowest degree (Id 1, 0–0.4)
                                        // to highest (Id 3, 0.6–1). The renderer reads them by
                                        // position, so the result must keep this order.
                                        retDifficList = OnlineTestManager.Instance.QueryCount("t0,t1", diffList, this.SelectedChapter, this.SelectedPoint.PointId);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed count query is only logged, and rendering continues
                                    // with the empty agent.
                                    Logger.Log.Error(ex);
                                }
                                // Cached so the browser handler can rebuild the page with the same
                                // counts.
                                this.dList = retDifficList.DataList;
                                this.ShowExercisesInBrowser(retDifficList.DataList, e.Result.DataList);
                            }
                            else
                            {
                                // With no rows, the content is hidden and the list cleared, and
                                // the browser page is not re-rendered.
                                this.MainContentType = MainContentType.None;
                                this.CurrentObjectList.Clear();
                            }
                        }
                        else
                        {
                            this.MainContentType = MainContentType.None;
                            this.CurrentObjectList.Clear();
                            Logger.Log.Warn("获取经典习题失败！", e.Error);
                        }
                    });
                    #endregion
                }
                else
                {
                    // When offline, the page shows as empty with a zero total and no network call
                    // is made.
                    IsTimeout = false;
                    IsEmpty = true;
                    TotalCount = 0;
                    this.MainContentType = MainContentType.None;
                    this.CurrentObjectList.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }


        #endregion
        #region protected
        ObservableCollection<QuesPoint> pointList;
        /// <summary>
        /// The first entry, with an empty Id, means no difficulty filter. The xd1–xd5 bands each
        /// span 0.2, from 1 down to 0.
        /// </summary>
        ObservableCollection<Difficulty> difficultyList = new ObservableCollection<Difficulty>()
        {
            new Difficulty()
            {
                Diffic_name="全部",
                Id =""
            },
            new Difficulty()
            {
                Diffic_name="容易",
                Id="xd1",
                MaxDegree=1,
                MinDegree=0.8,
                Sort_num=1
            },
            new Difficulty()
            {
                Diffic_name="较易",
                Id="xd2",
                MaxDegree=0.8,
                MinDegree=0.6,
                Sort_num=2
            },
            new Difficulty()
            {
                Diffic_name="一般",
                Id="xd3",
                MaxDegree=0.6,
                MinDegree=0.4,
                Sort_num=3
            },
            new Difficulty()
            {
                Diffic_name="较难",
                Id="xd4",
                MaxDegree=0.4,
                MinDegree=0.2,
                Sort_num=4
            },
            new Difficulty()
            {
                Diffic_name="困难",
                Id="xd5",
                MaxDegree=0.2,
                MinDegree=0,
                Sort_num=5
            }
        };
        /// <summary>
        /// Starts as an unfiltered entry with an empty Id, like the first DifficultyList item.
        /// </summary>
        Difficulty level = new Difficulty()
        {
            Diffic_name = "全部",
            Id = ""
        };
        ListContentType _ListContentType = ListContentType.ContentControl;
        MainContentType _mainContentType = MainContentType.ContentControl;
        /// <summary>
        /// The default covers the types labelled 单选 and 多选 in the HTML, matching the types used by
        /// both push paths.
        /// </summary>
        string quesType = "t0,t1";
        /// <summary>
        /// Has the same shape as the root entry that GetExamPointByChapterId inserts: an empty
        /// PointId standing for the whole chapter until the points load.
        /// </summary>
        QuesPoint selectedPoint = new QuesPoint()
        {
            PointId = "",
            PointName = "本章节全部知识点",
            PointShowname = ""
        };
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Load(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 页面卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        /// <param name="o"></param>
        public void RefreshView(object o)
        {
            // Ignores its argument and re-runs the query with the current filters and page.
            this.QueryData();
        }

        /// <summary>
        /// 显示收藏提示
        /// </summary>
        private void ShowCollectTip(string questionId, string content, string status)
        {
            // Calls the page's ShowCollectTip function with the question id, message and status
            // code as three double-quoted string arguments.
            Browser.ExecuteJavaScript("ShowCollectTip(\"" + questionId + "\",\"" + content + "\",\"" + status + "\")");
        }

        /// <summary>
        /// Band counts from the last QueryData. On pages after the first, it holds the DataList of
        /// an empty agent, which the renderer treats as having no counts.
        /// </summary>
        List<Difficulty> dList;
        /// <summary>
        /// Builds the page from three templates in data\ExerciseTemplate\template, writes it to one
        /// fixed HTML file and navigates the browser there. Any exception inside is logged, and the
        /// previous page stays shown.
        /// </summary>
        private void ShowExercisesInBrowser(List<Difficulty> dList, List<ClassicExercise> exerciseList)
        {
            try
            {
                // Without a browser nothing is rendered, and the method returns after logging.
                if (Browser == null)
                {
                    Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                var root = AppDomain.CurrentDomain.BaseDirectory;
                var templatesRoot = Path.Combine(root, "data\\ExerciseTemplate\\template\\");
                var mainPageHtmlStr = "";

                // The classicPage template is used only on page 1, when all three counts came back
                // and at least one band has questions; otherwise the mainPage template is used.
                if (PageIndex == 1 && dList != null && dList.Count > 2 && dList.Sum(r => r.Total) > 0)
                {
                    mainPageHtmlStr = File.ReadAllText(templatesRoot + "classicPage_template.txt");
                }
                else
                {
                    mainPageHtmlStr = File.ReadAllText(templatesRoot + "mainPage_template.txt");
                }

                // The exercise template is copied and filled once per question, and the results
                // are joined in list order.
                var eStr = File.ReadAllText(templatesRoot + "exercise_template.txt");
                // With no exercises nothing is written, and the browser keeps its current page.
                if (exerciseList != null && exerciseList.Count > 0)
                {
                    var inTemplateStr = "";
                    foreach (var exe in exerciseList)
                    {
                        var exeStr = eStr;

                        // Degree must parse as a double. A value that does not parse throws, the
                        // outer catch logs it, and the old page stays shown.
                        var exeDifficulty = double.Parse(exe.Degree);
                        // A band matches when MaxDegree >= degree > MinDegree, so a boundary value
                        // goes to the lower band. For example, 0.7 falls in xd2 (0.8 >= 0.7 >
                        // 0.6), while 0.6 falls in xd3 (0.6 >= 0.6 > 0.4).
                        var hardBand = DifficultyList.Where(r => r.MaxDegree >= exeDifficulty && r.MinDegree < exeDifficulty).FirstOrDefault();
                        string hardLevel = hardBand == null ? "" : hardBand.Id;
                        // No match, or a match on the Id-less first entry, leaves the difficulty
                        // label empty.
                        switch (hardLevel)
                        {
                            case "xd1":
                                exeStr = exeStr.Replace("$HARD_LEVEL$", "<span class=\"exeHard l1\">容易</span>");
                                break;
                            case "xd2":
                                exeStr = exeStr.Replace("$HARD_LEVEL$", "<span class=\"exeHard l2\">较易</span>");
                                break;
                            case "xd3":
                                exeStr = exeStr.Replace("$HARD_LEVEL$", "<span class=\"exeHard l3\">一般</span>");
                                break;
                            case "xd4":
                                exeStr = exeStr.Replace("$HARD_LEVEL$", "<span class=\"exeHard l4\">较难</span>");
                                break;
                            case "xd5":
                                exeStr = exeStr.Replace("$HARD_LEVEL$", "<span class=\"exeHard l5\">困难</span>");
                                break;
                            default:
                                exeStr = exeStr.Replace("$HARD_LEVEL$", "");
                                break;
                        }

                        // Types other than t0–t3 leave the $QUESTION_TYPE$ placeholder text in the
                        // output.
                        switch (exe.QuestypeId)
                        {
                            case "t0":
                                exeStr = exeStr.Replace("$QUESTION_TYPE$", "单选");
                                break;
                            case "t1":
                                exeStr = exeStr.Replace("$QUESTION_TYPE$", "多选");
                                break;
                            case "t2":
                                exeStr = exeStr.Replace("$QUESTION_TYPE$", "填空");
                                break;
                            case "t3":
                                exeStr = exeStr.Replace("$QUESTION_TYPE$", "简答");
                                break;
                        }
                        // The source label is hidden when PaperName is null or empty.
                        exeStr = exeStr.Replace("$SOURCE_VISIBILITY$", string.IsNullOrEmpty(exe.PaperName) ? "none" : "inline-block");
                        exeStr = exeStr.Replace("$SOURCE$", exe.PaperName);
                        // Commas and spaces are removed, so "A, C" becomes "AC". A null answer
                        // passes null, which String.Replace treats as removing the placeholder.
                        exeStr = exeStr.Replace("$ANSWER$", (exe.Answer == null ? exe.Answer : exe.Answer.Replace(",", "").Replace(" ", "")));
                        // Formats the score with one decimal place; for example, 5 becomes "5.0".
                        exeStr = exeStr.Replace("$SCORE$", exe.Score.ToString("0.0"));
                        exeStr = exeStr.Replace("$TITLE$", exe.QuesContent);
                        exeStr = exeStr.Replace("$QUESTION_ID$", exe.QuesId);
                        exeStr = exeStr.Replace("$COLLECT_COUNT$", exe.CombineFavtimes);
                        var optStr = "";
                        // Null options are skipped. Each remaining option becomes a div holding
                        // its tag, a dot and its text.
                        if (exe.OptList != null)
                        {
                            foreach (var o in exe.OptList)
                            {
                                if (o != null)
                                {
                                    optStr += "<div class=\"optItem\"><var class=\"optNum\">" + o.OptTag + ". </var>" + o.Opt + "</div>";
                                }
                            }
                        }
                        exeStr = exeStr.Replace("$OPTION_LIST$", optStr);
                        inTemplateStr += exeStr;
                    }

                    //显示难度下方的各难度题目总量
                    if (dList != null && dList.Count > 2)
                    {
                        // dList is read by position: index 2 is the 0.6–1 band, index 1 is 0.4–0.6
                        // and index 0 is 0–0.4, in the order QueryData requested them.
                        var easyCount = dList[2].Total;
                        var generalCount = dList[1].Total;
                        var difficultyCount = dList[0].Total;

                        // Each count is capped at 10 for display, the number a push asks for; for
                        // example, 14 shows as 10. A count of zero or less marks the band empty.
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$EASY_COUNT$", easyCount > 10 ? "10" : easyCount.ToString());
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$GENERAL_COUNT$", generalCount > 10 ? "10" : generalCount.ToString());
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$DIFFICULTY_COUNT$", difficultyCount > 10 ? "10" : difficultyCount.ToString());
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$IS_EASY_EMPTY$", easyCount <= 0 ? "empty" : "");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$IS_GENERAL_EMPTY$", generalCount <= 0 ? "empty" : "");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$IS_DIFFICULTY_EMPTY$", difficultyCount <= 0 ? "empty" : "");
                    }
                    else
                    {
                        // Without counts, every band shows 0 and is marked empty.
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$EASY_COUNT$", "0");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$GENERAL_COUNT$", "0");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$DIFFICULTY_COUNT$", "0");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$IS_EASY_EMPTY$", "empty");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$IS_GENERAL_EMPTY$", "empty");
                        mainPageHtmlStr = mainPageHtmlStr.Replace("$IS_DIFFICULTY_EMPTY$", "empty");
                    }
                    mainPageHtmlStr = mainPageHtmlStr.Replace("$TOTALCOUNT$", this.TotalCount.ToString());
                    // This is ceiling division. For 25 items with PageSize 10, 25 % 10 = 5 > 0, so
                    // there are 25 / 10 + 1 = 3 pages; 20 items give exactly 2.
                    var pageCount = TotalCount % PageSize > 0 ? TotalCount / PageSize + 1 : TotalCount / PageSize;
                    mainPageHtmlStr = mainPageHtmlStr.Replace("$PAGETOTAL$", pageCount.ToString());
                    mainPageHtmlStr = mainPageHtmlStr.Replace("$PAGEINDEX$", this.PageIndex.ToString());
                    mainPageHtmlStr = mainPageHtmlStr.Replace("$ITEMS$", inTemplateStr);

                    //通知浏览器当前的交互来源
                    mainPageHtmlStr = mainPageHtmlStr.Replace("$QUESTION_SRC$", "1002");
                    //屏幕缩放比例注入
                    mainPageHtmlStr = mainPageHtmlStr.Replace("$SCALE_RATE$", App.Rate.ToString());
                    var tempNhtml = mainPageHtmlStr;

                    // Every render overwrites this same file.
                    var fullPath = Path.Combine(root, "data\\ExerciseTemplate\\", "classicExercises.html");

                    //用于IO读写控制
                    try
                    {
                        // OpenWrite does not truncate an existing file, so SetLength(0) clears it
                        // first. Without it, a shorter page would keep the tail of the previous
                        // one.
                        var fs = File.OpenWrite(fullPath);
                        //清空文件
                        fs.SetLength(0);
                        //FileStream参数只能写入字节（Byte[]），StreamWriter添加string类型写入的参数
                        StreamWriter sw = new StreamWriter(fs);
                        //写文件
                        sw.WriteLine(tempNhtml);
                        //关闭写入流
                        sw.Close();
                        //关闭文件流
                        fs.Close();
                    }
                    catch (Exception ex)
                    {
                        // On a write failure the browser is not navigated, so it keeps the
                        // previous page.
                        Logger.Log.Error("IO异常", ex);
                        return;
                    }

                    Browser.NavigateTo("file:///" + fullPath);
                }

            }
            catch (Exception ex)
            {
                Logger.Log.Error("精品习题界面展示出错", ex);
            }
        }
        #endregion
        /// <summary>
        /// 用于刷新分页文本的显示
        /// </summary>
        public override void PageSwitch()
        {

        }
    }
}
