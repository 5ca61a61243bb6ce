using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Services;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// The marking tasks (questions) of the exam; picking one opens it for marking.
    /// </summary>
    internal sealed partial class DetailPage : Page
    {
        public DetailPage()
        {
            InitializeComponent();
            Loaded += DetailPage_Loaded;
        }

        private async void DetailPage_Loaded(object sender, RoutedEventArgs e)
        {
            statusText.Text = "加载中...";
            var response = await DetailService.GetQuestionsDetailAsync();
            if (response.IsSuccess)
            {
                questions.ItemsSource = response.Data;
                statusText.Text = null;
            }
            else
            {
                statusText.Text = "加载失败：" + response.Desc;
            }
        }

        private void questions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (questions.SelectedItem is QuestionsModel question)
            {
                questions.SelectedIndex = -1;
                NavigationService?.Navigate(new MarkPage(question.MarkWay, question.Name, question.AnswerSheetItemID, false, false));
            }
        }
    }
}
