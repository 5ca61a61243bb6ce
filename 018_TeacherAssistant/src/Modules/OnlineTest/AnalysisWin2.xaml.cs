/*
 * Shows an exercise's analysis in an embedded Chromium browser and lets the user add the exercise
 * to their favourites. The Exercise constructor either fetches the analysis from OnlineTestManager
 * (Favorite "2") and renders it with ShowInBrowser2, or renders the exercise's own fields with
 * ShowInBrowser. Both fill placeholders in a text template, write the result to analysis.html
 * under the base directory and navigate the browser to that file. Browser load events then check
 * once whether the question is already collected, and scale the browser container by App.Rate.
 * Collect_Click runs a chain of guards, a score dialog and an async collect request, and reports
 * the outcome through the collect button, a tip panel and CollectionAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using System.IO;
using Quanevel.Common.Utility;
using System.Configuration;
using TeacherAssistant.Controls;
using TeacherAssistant.Services;
using TeacherAssistant.Models.OnlineTest;
using Quanevel.Common.Model;
using TeacherAssistant.Models;
using TeacherAssistant.Core;
using System.Windows.Media.Animation;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using System.Windows.Controls.Primitives;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using System.IO;
using Quanevel.Common.Utility;
using System.Drawing.Imaging;
using System.Configuration;
using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Quanevel.Common.Model;
using Microsoft.Win32;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// AnalysisWin2.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisWin2 : ShellWindow
    {
        /// <summary>
        /// Invoked after a successful collect with the question id, the favourite count and the
        /// score returned by the server, so the caller can update its own list.
        /// </summary>
        public Action<String, int, double> CollectionAction { get; set; }

        /// <summary>
        /// 当前教材章节
        /// </summary>
        private TeachingChapter currentChapter;
        /// <summary>
        /// Passed to the classic-exercise collect request; nothing else shown here reads it.
        /// </summary>
        public TeachingChapter CurrentChapter
        {
            get
            {
                return this.currentChapter;
            }
            set
            {
                this.currentChapter = value;
            }
        }

        /// <summary>
        /// Classic exercise; when set, it takes priority over generalExercise in both the favourite
        /// check and the collect request.
        /// </summary>
        private ClassicExercise exercise = null;
        /// <summary>
        /// Exercise given to the Exercise constructor; it drives rendering, and it drives the
        /// favourite check when exercise is null.
        /// </summary>
        private Exercise generalExercise = null;
        /// <summary>
        /// Analysis fetched by QueryData2 and read by ShowInBrowser2; it stays null until that
        /// fetch returns.
        /// </summary>
        private Analysis analysis = null;
        /// <summary>
        /// Container size captured at the first load end that has a non-zero layout. It is kept as
        /// the unscaled base, so repeated loads scale from it and not from an already scaled size.
        /// </summary>
        private double baseHeight = 0;
        private double baseWidth = 0;
        /// <summary>
        /// Set only after a check has been started, so a generalExercise whose CollectPanel is
        /// hidden is examined again on each later load start.
        /// </summary>
        private Boolean isCollectedChecek = false;   //只检查一次是否已经收藏

        #region  精品习题使用的构造函数
        /// <summary>
        /// Wires the browser load events and the system display-change event; ShellWindow_Closed
        /// detaches this same set.
        /// </summary>
        public AnalysisWin2() : base()
        {
            InitializeComponent();
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            this.Browser.LoadStart += Browser_LoadStart;
            this.Browser.LoadEnd += Browser_LoadEnd;
        }

        /// <summary>
        /// Display changes may be reported off the UI thread, so the resize is posted to the
        /// dispatcher. The container width follows the main window's width, not this window's.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                BrowserContainer.Width = App.Current.MainWindow.Width;
            }));
        }

        /// <summary>
        /// Posted to the dispatcher because it touches WPF controls. The favourite query runs at
        /// most once per window: the flag is set as soon as a query starts, whatever its result.
        /// </summary>
        private void Browser_LoadStart(object sender, LoadStartEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (isCollectedChecek) return;
                if (this.exercise != null)
                {
                    this.QuestionHaveFav(this.exercise.QuesId);
                    isCollectedChecek = true;
                }
                else if (this.generalExercise != null)
                {
                    // A general exercise is only checked when the collect panel is shown;
                    // otherwise the flag stays false and the test repeats on the next load start.
                    if (CollectPanel.Visibility == Visibility.Visible)
                    {
                        this.QuestionHaveFav(this.generalExercise.QuestionId);
                        isCollectedChecek = true;
                    }
                }
            }));
        }
        #endregion
        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent and the event
        /// wiring are done before rendering starts.
        /// </summary>
        public AnalysisWin2(Exercise exe) : this()
        {
            this.generalExercise = exe;
            
            if (exe.Favorite == "2") //如果已收藏，动态获取解析
            {
                this.QueryData2(exe);
            }
            else //收藏者自己上传的
            {
                this.ShowInBrowser(exe);
            }
            this.Browser.LoadEnd += Browser_LoadEnd;
        }

        /// <summary>
        /// Example: a first load at 800×600 with App.Rate 1.25 records 800×600 and sets the
        /// container to 1000×750. A later load scales the same 800×600 again, so the size does not
        /// grow. If the container still measures zero, nothing is resized and the capture is tried
        /// again at the next load end.
        /// </summary>
        private void Browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (this.baseHeight == 0 || this.baseWidth == 0)
                {
                    this.baseHeight = this.BrowserContainer.ActualHeight;
                    this.baseWidth = this.BrowserContainer.ActualWidth;
                }
                if (this.baseHeight != 0 && this.baseWidth != 0)
                {
                    this.BrowserContainer.Width = this.baseWidth * App.Rate;
                    this.BrowserContainer.Height = this.baseHeight * App.Rate;
                }
            }));
        }

        /// <summary>
        /// Fetches the analysis and renders it inside the background work. The completion callback
        /// only logs a failure, which leaves the browser on whatever it last showed.
        /// </summary>
        public void QueryData2(Exercise exe)
        {
            AsyncHelperEx.DoAsyncWithBusy<Analysis>(
                () =>
                {
                    Analysis result = OnlineTestManager.Instance.GetQuesAnaly(exe.QuestionId);
                    this.analysis = result;
                    this.ShowInBrowser2(exe);
                    return result;
                },
                e =>
                {
                    if (e.Error != null)
                    {
                        Logger.Log.Warn("获取习题解析失败！", e.Error);
                        return;
                    }
                }, null, null);
        }

        /// <summary>
        /// Disables the collect button and shows 已收藏 only when the call succeeds with code 000000
        /// and data 1. A successful reply with any other value leaves the button as it is, and
        /// every other outcome is logged as a warning.
        /// </summary>
        public void QuestionHaveFav(string questionId)
        {
            AsyncHelper.DoAsync<JsonResultAgent>(
                () =>
                {
                    return OnlineTestManager.Instance.IsExerciseCollected(questionId);
                },
                e =>
                {
                    if (e.Error == null && e.Result != null && e.Result.Result == "000000")
                    {
                        if (e.Result.GetData<int>() == 1)
                        {
                            this.CollectBtn.IsEnabled = false;
                            this.CollectBtn.Content = "已收藏";
                        }
                    }
                    else
                    {
                        Logger.Log.Warn("获取习题是否已被当前用户收藏失败！", e.Error);
                        return;
                    }
                });
        }

        /// <summary>
        /// Renders from the fetched analysis: knowledge points, topic, explanation, answer and
        /// comment come from this.analysis, while title and options come from the exercise. If
        /// analysis is null, only the domain, title and options placeholders are filled.
        /// </summary>
        private void ShowInBrowser2(Exercise exercise)
        {
            try
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string templatePath = Path.Combine(baseDirectory, "data\\ExerciseTemplate\\template\\");
                string html = File.ReadAllText(templatePath + "analysis_template.txt");

                html = html.Replace("$EDUDOMAIN$", ConfigurationManager.AppSettings["EDUDomain"]);
                html = html.Replace("$TITLE$", exercise.Title);
                // Each non-null option becomes an <li> made of its number and content. Null
                // entries are skipped, and a null list leaves $OPTION_LIST$ empty.
                string options = "";
                if (exercise.Options != null)
                {
                    foreach (ChoiceItem item in exercise.Options)
                    {
                        if (item != null)
                        {
                            options += "<li>" + item.Number + ". " + item.Content + "</li>"; ;
                        }
                    }
                }
                html = html.Replace("$OPTION_LIST$", options);
                string point;
                if (this.analysis != null)
                {
                    point = "";
                    if (this.analysis.PointList != null)
                    {
                        // Point names are joined with full-width semicolons and the trailing one
                        // is trimmed; for example, names A and B give A；B.
                        foreach (TeacherAssistant.Models.OnlineTest.QuesPoint qPoint in this.analysis.PointList)
                        {
                            point = point + qPoint.PointName + "；";
                        }

                    }
                    point = point.TrimEnd('；');
                    html = html.Replace("$POINT$", point);
                    html = html.Replace("$SPECIAL$", this.analysis.Topic);
                    html = html.Replace("$ANALYSIS$", this.analysis.Content);
                    html = html.Replace("$EXPLAIN$", this.analysis.Answer);
                    // Choice questions show QuesAnswer unchanged; other questions keep all their
                    // gap answers in one string, which is split below.
                    if (exercise.HasOptions)
                    {
                        html = html.Replace("$ANSWER$", this.analysis.QuesAnswer);
                    }
                    else
                    {
                        string answer = "";
                        // Gaps are separated by @@ and alternatives within a gap by ##, and empty
                        // pieces are dropped. Example: a##b@@c gives <p class="gap">a或b</p><p
                        // class="gap">c</p>.
                        string[] questionAnswers = this.analysis.QuesAnswer.Split((new string[] { "@@" }), StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 1; i <= questionAnswers.Length; i++)
                        {

                            string curGapAnswer = string.Empty;
                            string[] everyGapAnswers = questionAnswers[i - 1].Split((new string[] { "##" }), StringSplitOptions.RemoveEmptyEntries);
                            for (int j = 0; j < everyGapAnswers.Length; j++)
                            {
                                curGapAnswer += everyGapAnswers[j];
                                if (j < everyGapAnswers.Length - 1)
                                {
                                    curGapAnswer += "或";
                                }
                            }
                            answer += "<p class=\"gap\">" + curGapAnswer + "</p>";
                        }
                        html = html.Replace("$ANSWER$", answer);
                    }
                    html = html.Replace("$COMMENT$", this.analysis.QuesComment);
                    html = html.Replace("$CLASSIC_VISIBILITY$", "none");
                    // The analysis row is hidden when there is no analysis text.
                    html = html.Replace("$ANALYSIS_VISIBILITY$", string.IsNullOrEmpty(this.analysis.Content) ? "none" : "table-row");
                    // Passes App.Rate to the template, the same factor that Browser_LoadEnd
                    // applies to the container.
                    html = html.Replace("$SCALE_RATE$", App.Rate.ToString());
                }
                // Every render overwrites this same file, so the browser always loads the latest
                // page.
                string strFile = Path.Combine(baseDirectory, "data\\ExerciseTemplate\\", "analysis.html");
                try
                {
                    FileStream fs = File.OpenWrite(strFile);                          //为写而打开文件
                    // OpenWrite does not truncate, so the length is reset to drop leftover bytes
                    // from a longer earlier page.
                    fs.SetLength(0);
                    StreamWriter Sw = new StreamWriter(fs);
                    Sw.WriteLine(html);
                    Sw.Close();
                    fs.Close();

                }
                catch (Exception ex)
                {
                    Logger.Log.Error("IO异常", ex);//日志记录                    
                    // On a write failure the method returns without navigating, so the browser
                    // keeps its previous page.
                    return;
                }
                this.Browser.NavigateTo("file:///" + strFile);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("我的习题列表查看收藏的精品习题解析界面展示出错", ex);//日志记录                    

            }
        }

        /// <summary>
        /// Renders from the exercise's own fields. Knowledge point, topic, explanation and comment
        /// are emptied, and the analysis text and answer come from the exercise. It builds the same
        /// page and file as ShowInBrowser2.
        /// </summary>
        private void ShowInBrowser(Exercise exe)
        {
            try
            {
                if (this.Browser == null)
                {
                    Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string templatePath = Path.Combine(baseDirectory, "data\\ExerciseTemplate\\template\\");
                string html = File.ReadAllText(templatePath + "analysis_template.txt");

                html = html.Replace("$EDUDOMAIN$", ConfigurationManager.AppSettings["EDUDomain"]);
                html = html.Replace("$TITLE$", exe.Title);
                string options = "";
                if (exe.Options != null)
                {
                    foreach (ChoiceItem item in exe.Options)
                    {
                        if (item != null)
                        {
                            options += "<li>" + item.Number + ". " + item.Content + "</li>"; ;
                        }
                    }
                }
                html = html.Replace("$OPTION_LIST$", options);
              
                html = html.Replace("$POINT$", "");
                html = html.Replace("$SPECIAL$", "");
                html = html.Replace("$ANALYSIS$", exe.Analysis);
                html = html.Replace("$EXPLAIN$", "");
                if (exe.HasOptions)
                {
                    html = html.Replace("$ANSWER$", exe.Answer);
                }
                else
                {
                    string answer = "";
                    // Uses the same gap format as ShowInBrowser2. A null exe.Answer throws here,
                    // and the outer catch logs it, so nothing is navigated.
                    string[] questionAnswers = exe.Answer.Split((new string[] { "@@" }), StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 1; i <= questionAnswers.Length; i++)
                    {

                        string curGapAnswer = string.Empty;
                        string[] everyGapAnswers = questionAnswers[i - 1].Split((new string[] { "##" }), StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < everyGapAnswers.Length; j++)
                        {
                            curGapAnswer += everyGapAnswers[j];
                            if (j < everyGapAnswers.Length - 1)
                            {
                                curGapAnswer += "或";
                            }
                        }
                        answer += "<p class=\"gap\">" + curGapAnswer + "</p>";
                    }
                    html = html.Replace("$ANSWER$", answer);
                }
                html = html.Replace("$COMMENT$", "");
                html = html.Replace("$CLASSIC_VISIBILITY$", "none");
                html = html.Replace("$ANALYSIS_VISIBILITY$", string.IsNullOrEmpty(exe.Analysis) ? "none" : "table-row");
                html = html.Replace("$SCALE_RATE$", App.Rate.ToString());
                string strFile = Path.Combine(baseDirectory, "data\\ExerciseTemplate\\", "analysis.html");
                try
                {
                    FileStream fs = File.OpenWrite(strFile);                          //为写而打开文件
                    fs.SetLength(0);
                    StreamWriter Sw = new StreamWriter(fs);
                    Sw.WriteLine(html);
                    Sw.Close();
                    fs.Close();

                }
                catch (Exception ex)
                {
                    Logger.Log.Error("IO异常", ex);//日志记录                    
                    return;
                }
                this.Browser.NavigateTo("file:///" + strFile);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("我的习题（非精品）、共享习题列表解析界面展示出错", ex);//日志记录                    
            }
        }

        /// <summary>
        /// Detaching the static SystemEvents handler matters because a static event keeps a
        /// reference to this window. The browser is disposed last, after its handlers are removed.
        /// </summary>
        private void ShellWindow_Closed(object sender, EventArgs e)
        {
            this.Browser.LoadStart -= Browser_LoadStart;
            this.Browser.LoadEnd -= Browser_LoadEnd;
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            this.Browser.Dispose();
        }

        /// <summary>
        /// Posted to the dispatcher. When offline, no request is made and App.ShowUnOnlineSb is
        /// shown instead.
        /// </summary>
        private void Collect_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (App.IsOnline)
                {
                    CollectExercsie();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }));
        }

        /// <summary>
        /// Guards run in order: a user cannot collect their own general exercise, and a user
        /// without an OrgId is told to bind a school. Only then does CollectView open. The request
        /// is sent from its ClosedSuccessEvent, so cancelling the dialog sends nothing.
        /// </summary>
        private void CollectExercsie()
        {
            if (this.generalExercise != null && this.generalExercise.UserId == App.User.UserId) //不能收藏自己的习题
            {
                this.TipPanel.Visibility = System.Windows.Visibility.Visible;
                this.TipContent.Text = "不能收藏自己分享的习题！";
                return;
            }
            if (string.IsNullOrEmpty(App.User.OrgId))
            {
                NoClassTipView tipView = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                tipView.ShowDialog(null, true);
                return;
            }
            CollectView view = new CollectView();
            view.ClosedSuccessEvent += () =>
            {
                var score = view.score.Score.ToString();
                Msg.ShowBusyPrompt("收藏中，请稍候...");
                AsyncHelperEx.DoAsyncWithBusy<JsonResultAgent>(() =>
                {
                    // A classic exercise is collected with the current chapter; otherwise the
                    // general exercise is collected with the fixed type "1". If neither is set,
                    // the result is null and the failure branch runs.
                    return this.exercise != null ? OnlineTestManager.Instance.CollectClassicExercise(this.exercise.QuesId, score, this.CurrentChapter) : this.generalExercise != null ? OnlineTestManager.Instance.CollectExercise(this.generalExercise.QuestionId, score,"1") : null;
                },
            ee =>
            {
                // Every branch closes the busy prompt opened above.
                if (ee.Error == null && ee.Result != null && ee.Result.Result == "000000")
                {
                    Msg.CloseBusyPrompt();
                    this.CollectBtn.IsEnabled = false;
                    this.CollectBtn.Content = "已收藏";
                    this.TipPanel.Visibility = System.Windows.Visibility.Hidden;

                    //用回掉方法把数据带回去
                    FavInfo fav = ee.Result.GetData<FavInfo>();
                    // The callback gets the same id the request used; nothing is reported when the
                    // server returns no FavInfo.
                    if (fav != null)
                    {
                        string questionID = this.exercise != null ? this.exercise.QuesId : this.generalExercise != null ? this.generalExercise.QuestionId : null;
                        if (this.CollectionAction != null)
                        {
                            this.CollectionAction(questionID, fav.FavNum,fav.Score);
                        }
                    }
                }
                else
                    if (ee.Result != null && ee.Result.Result == "000002")
                    {
                        // Code 000002 means the question is already collected; it is shown as a
                        // tip, and the button is not disabled.
                        Logger.Log.Error("您已经收藏该习题！", ee.Error);
                        Msg.CloseBusyPrompt();
                        this.TipPanel.Visibility = System.Windows.Visibility.Visible;
                        this.TipContent.Text = "您已经收藏该习题！";
                    }
                    else
                    {
                        Logger.Log.Error("收藏失败！", ee.Error);
                        Msg.CloseBusyPrompt();
                        this.TipPanel.Visibility = System.Windows.Visibility.Visible;
                        this.TipContent.Text = "收藏失败！";
                    }
            }, null, null);
                // Queued as soon as the request starts, not after it finishes, and whatever its
                // outcome.
                TeacherAssistant.Core.RefreshManager.AddToRefresh(typeof(TeacherAssistant.Modules.OnlineTest.MyExerciseViewModel));
            };
            view.ShowDialog(null, true);
        }
    }
}
