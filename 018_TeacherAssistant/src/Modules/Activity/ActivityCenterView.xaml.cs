using System.Threading.Tasks;
using System.Windows.Input;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Activity
{
    /// <summary>
    /// 活动中心: the platform's current activities (UserManager.GetNewActivities); a double click
    /// opens the activity's page in the browser.
    /// </summary>
    public partial class ActivityCenterView : TWindow
    {
        public ActivityCenterView()
        {
            InitializeComponent();
            AsyncHelper.DoAsync(() => UserManager.Instance.GetNewActivities(), e =>
            {
                if (e.Error == null) activityList.ItemsSource = e.Result;
            });
        }

        private void activityList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var activity = activityList.SelectedItem as ClientActivityInfo;
            if (activity == null || string.IsNullOrEmpty(activity.ActUrl)) return;
            Task.Factory.StartNew(() => LoginViewModel.OpenBrowser(activity.ActUrl));
        }
    }
}
