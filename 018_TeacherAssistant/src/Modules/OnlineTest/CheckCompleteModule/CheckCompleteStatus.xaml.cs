using System.Linq;
using System.Windows;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 检测的完成情况：平台算出的各学生完成情况（完成的可看答题详情）和各题
    /// </summary>
    public partial class CheckCompleteStatus : TWindow
    {
        private readonly string paperId;

        public CheckCompleteStatus(string paperId)
        {
            InitializeComponent();
            this.paperId = paperId;
            Loaded += (s, e) => QueryAnalysis();
        }

        private void QueryAnalysis()
        {
            tip.Text = "加载中，请稍候...";
            AsyncHelper.DoAsync(() => OnlineTestManager.Instance.CompleteStatusAnalysis(paperId), e =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Logger.Log.Error("获取检测完成情况失败！", e.Error);
                    tip.Text = "获取完成情况失败，请稍候再试";
                    return;
                }
                PushedCheck check = e.Result;
                title.Text = check.ExerciseName;
                var list = check.StudentAnalysis ?? new System.Collections.Generic.List<StudentAnalysis>();
                students.ItemsSource = list;
                var questions = check.ExerciseAnalysis ?? new System.Collections.Generic.List<Exercise>();
                for (int i = 0; i < questions.Count; i++) questions[i].ExerciseIndex = i + 1;
                exercises.ItemsSource = questions;
                tip.Text = "已完成 " + list.Count(r => r.IsFinished) + " 人，未完成 " + list.Count(r => !r.IsFinished) + " 人";
            });
        }

        private void Student_Click(object sender, RoutedEventArgs e)
        {
            var student = ((FrameworkElement)sender).DataContext as StudentAnalysis;
            if (student == null) return;
            new LookDetailView(student.MemberId, student.StudentName) { Owner = this }.ShowDialog();
        }
    }
}
