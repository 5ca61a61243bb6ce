using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest.Controls
{
    /// <summary>
    /// 习题纠错：错误类型和描述，提交给平台
    /// </summary>
    public partial class ErrorCorrection : UserControl
    {
        public ErrorCorrection()
        {
            InitializeComponent();
        }

        public TeachingChapter CurrentChapter { get; set; }

        public string QuestionId { get; set; }

        public string BusinessType { get; set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(description.Text))
            {
                tip.Text = "请填写错误描述";
                return;
            }
            var type = errorTypes.Children.OfType<RadioButton>().First(r => r.IsChecked == true);
            if (OnlineTestManager.Instance.SubmitExerciseErrInfo(QuestionId, CurrentChapter, BusinessType, (string)type.Tag, description.Text))
            {
                description.Text = string.Empty;
                tip.Text = string.Empty;
                Visibility = Visibility.Collapsed;
            }
            else
            {
                tip.Text = "提交失败";
            }
        }
    }
}
