using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Marking.Services;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// The questions (or, marking by person, the examinees) to switch to.
    /// </summary>
    public sealed partial class SwitchView : UserControl
    {
        public SwitchView()
        {
            InitializeComponent();
            IsVisibleChanged += SwitchView_IsVisibleChanged;
        }

        private async void SwitchView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
                return;
            statusText.Text = "加载中...";
            items.ItemsSource = null;
            if (MarkService.GetByPerson(this))
            {
                var response = await MarkingService.GetClassesAsync(Argument.Current.PlatformCode, Argument.Current.ExamID, 2);
                if (response != null && response.IsSuccess)
                    items.ItemsSource = response.Data.SelectMany(item => item.Examinees).ToList();
                statusText.Text = response != null && response.IsSuccess ? null : "加载失败：" + response?.Desc;
            }
            else
            {
                var response = await MarkingService.GetExaminationsAsync();
                if (response != null && response.IsSuccess)
                    items.ItemsSource = response.Data;
                statusText.Text = response != null && response.IsSuccess ? null : "加载失败：" + response?.Desc;
            }
        }

        private void items_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (items.SelectedItem != null)
            {
                MarkService.Switch.Execute(items.SelectedItem, this);
                items.SelectedIndex = -1;
            }
        }
    }
}
