using System;
using System.Web;
using System.Windows;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 精品习题的解析：平台给出的题目、答案、考点和解析，可评分收藏、纠错
    /// </summary>
    public partial class AnalysisForClassic : ShellWindow
    {
        public AnalysisForClassicViewModel model;

        public AnalysisForClassic(ClassicExercise exercise, TeachingChapter tc)
        {
            InitializeComponent();
            model = new AnalysisForClassicViewModel(exercise, tc);
            DataContext = model;
            correction.CurrentChapter = tc;
            correction.QuestionId = exercise.QuesId;
            correction.BusinessType = model.BusinessType;
            Loaded += (s, e) => ShowAnalysis();
        }

        private void ShowAnalysis()
        {
            tip.Text = "加载中，请稍候...";
            AsyncHelper.DoAsync(() => OnlineTestManager.Instance.GetAnalysisById(model.Exercise.QuesId), e =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Logger.Log.Error("获取精品习题解析失败！", e.Error);
                    tip.Text = "获取解析失败，请稍候再试";
                    return;
                }
                tip.Text = string.Empty;
                Browser.NavigateTo("data:text/html;charset=utf-8," + Uri.EscapeDataString(model.ToHtml(e.Result)));
            });
        }

        private void Collect_Click(object sender, RoutedEventArgs e)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            collectBt.IsEnabled = false;
            string quesScore = score.Score.ToString();
            AsyncHelper.DoAsync(() => OnlineTestManager.Instance.CollectClassicExercise(model.Exercise.QuesId, quesScore, model.Chapter), r =>
            {
                if (r.Error == null && r.Result != null && r.Result.IsSucceed)
                {
                    collectBt.Content = "已收藏";
                    FavInfo fav = r.Result.GetData<FavInfo>();
                    if (fav != null && model.CollectionAction != null)
                    {
                        model.CollectionAction(model.Exercise.QuesId, fav.FavNum, fav.Score);
                    }
                }
                else
                {
                    collectBt.IsEnabled = true;
                    tip.Text = r.Result != null && !string.IsNullOrEmpty(r.Result.ResultMsg) ? r.Result.ResultMsg : "收藏失败，请稍候再试";
                }
            });
        }

        private void Correction_Click(object sender, RoutedEventArgs e)
        {
            correction.Visibility = Visibility.Visible;
        }

        private void ShellWindow_Closed(object sender, EventArgs e)
        {
            Browser.Dispose();
        }
    }

    public class AnalysisForClassicViewModel : Quanevel.Common.Business.ViewModel.NotifyBase
    {
        public AnalysisForClassicViewModel(ClassicExercise exercise, TeachingChapter chapter)
        {
            Exercise = exercise;
            Chapter = chapter;
        }

        public ClassicExercise Exercise { get; private set; }

        public TeachingChapter Chapter { get; private set; }

        /// <summary>
        /// 纠错的业务类型：2 精品习题
        /// </summary>
        public string BusinessType
        {
            get { return "2"; }
        }

        /// <summary>
        /// 题目Id、收藏数、评分
        /// </summary>
        public Action<string, int, double> CollectionAction { get; set; }

        /// <summary>
        /// 解析的页面：题目、答案、考点、解析（平台给出的是 HTML）
        /// </summary>
        public string ToHtml(Analysis analysis)
        {
            string points = "";
            if (analysis.PointList != null)
            {
                foreach (var p in analysis.PointList)
                {
                    points += "<li>" + HttpUtility.HtmlEncode(p.PointName) + "</li>";
                }
            }
            return "<html><body><div>" + (analysis.Topic ?? Exercise.QuesContent) + "</div>"
                + "<h4>答案</h4><div>" + (analysis.QuesAnswer ?? analysis.Answer) + "</div>"
                + "<h4>考点</h4><ul>" + points + "</ul>"
                + "<h4>解析</h4><div>" + analysis.QuesComment + "</div></body></html>";
        }
    }
}
