using System.Collections.Generic;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 预览已创建的检测：它的题目、选项和分值
    /// </summary>
    public partial class PreviewPushedCheck : TWindow
    {
        public PreviewPushedCheck(string paperId)
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                tip.Text = "加载中，请稍候...";
                AsyncHelper.DoAsync(() => OnlineTestManager.Instance.EditExamPaper(paperId), r =>
                {
                    if (r.Error != null || r.Result == null)
                    {
                        Logger.Log.Error("获取检测失败！", r.Error);
                        tip.Text = "获取检测失败，请稍候再试";
                        return;
                    }
                    title.Text = r.Result.ExerciseName;
                    var questions = r.Result.ExerciseAnalysis ?? new List<Exercise>();
                    for (int i = 0; i < questions.Count; i++) questions[i].ExerciseIndex = i + 1;
                    exercises.ItemsSource = questions;
                    tip.Text = "共" + questions.Count + "题";
                });
            };
        }
    }
}
