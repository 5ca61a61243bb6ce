using System.Windows;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 推送记录: the pushes of a guide, as PreLearningManager.QueryHistoryPush returns them.
    /// </summary>
    public partial class HistoryPushView : TWindow
    {
        private const int PageSize = 100;

        public HistoryPushView(PLearning learning)
        {
            InitializeComponent();
            string guidanceId = learning.GuidanceId;
            AsyncHelper.DoAsync(() => PreLearningManager.Instance.QueryHistoryPush(guidanceId, 1, PageSize), e =>
            {
                if (e.Error != null)
                    Log.Error("获取推送记录失败", e.Error);
                var list = e.Error == null && e.Result != null ? e.Result.DataList : null;
                HistoryList.ItemsSource = list;
                EmptyTip.Visibility = list == null || list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
