using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 一个检测的历史推送
    /// </summary>
    public partial class HistoryPushView : TWindow
    {
        public HistoryPushView(PushedCheck check)
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                tip.Text = "加载中，请稍候...";
                AsyncHelper.DoAsync(() => OnlineTestManager.Instance.QueryHistoryPush(check.PaperId, 1, 100), r =>
                {
                    if (r.Error != null || r.Result == null)
                    {
                        Logger.Log.Error("获取历史推送失败！", r.Error);
                        tip.Text = "获取历史推送失败，请稍候再试";
                        return;
                    }
                    pushes.ItemsSource = r.Result.DataList;
                    tip.Text = r.Result.DataList.Count == 0 ? "还没有推送记录" : string.Empty;
                });
            };
        }
    }
}
