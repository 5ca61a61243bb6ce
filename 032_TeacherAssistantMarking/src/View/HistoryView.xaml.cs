using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Services;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// The papers already marked for this question (or examinee); picking one reviews it.
    /// </summary>
    public sealed partial class HistoryView : UserControl
    {
        public HistoryView()
        {
            InitializeComponent();
            IsVisibleChanged += HistoryView_IsVisibleChanged;
        }

        private async void HistoryView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
                return;
            statusText.Text = "加载中...";
            var response = await MarkingService.GetHistoryAsync(MarkService.GetExamType(this), MarkService.GetSheetID(this), MarkService.GetByPerson(this));
            if (response != null && response.IsSuccess)
            {
                papers.ItemsSource = response.Data;
                statusText.Text = response.Data == null || response.Data.Count == 0 ? "暂无已批试卷" : null;
            }
            else
            {
                papers.ItemsSource = null;
                statusText.Text = "加载失败：" + response?.Desc;
            }
        }

        private void papers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (papers.SelectedItem is Paper paper)
            {
                MarkService.Review.Execute(paper, this);
                papers.SelectedIndex = -1;
            }
        }
    }
}
