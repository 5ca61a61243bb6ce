/*
 * Code-behind for the shared-courseware list. It creates a ShareCoursewareViewListModel as its
 * DataContext and turns user actions into view-model calls and behavior-tracking messages. Picking
 * a share scope in the list box sets the model's shareType and runs the query again, unless the
 * user lacks the school or area binding that scope needs. The share button and drop-down handlers
 * only queue tracking codes.
 */
using System.Windows.Input;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Controls;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// ShareCoursewareViewList.xaml 的交互逻辑
    /// </summary>
    public partial class ShareCoursewareViewList : TUserControl, IView
    {
        private ShareCoursewareViewListModel viewModel;

        public ShareCoursewareViewList()
        {
            this.InitializeComponent();
            this.viewModel = new ShareCoursewareViewListModel();
            this.DataContext = this.viewModel;
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListBoxItem item = (System.Windows.Controls.ListBoxItem)((System.Windows.Controls.ListBox)sender).SelectedItem;
            if (this.viewModel != null && item != null)
            {
                string shareType = item.Tag.ToString();
                // Only a real change of scope runs the query again. Reselecting the current scope
                // skips the query but still sends the tracking message below.
                if (this.viewModel.shareType != shareType)
                {
                    // Scope "1" needs OrgId and scope "2" needs AreaId. If the one needed is
                    // empty, a modal tip is shown and the handler returns with shareType
                    // unchanged, so the previous list stays and no tracking code is sent.
                    if ((shareType == "1" && string.IsNullOrEmpty(App.User.OrgId))
                        || (shareType == "2" && string.IsNullOrEmpty(App.User.AreaId)))
                    {

                        var view = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                        view.ShowDialog();
                        return;
                    }
                    this.viewModel.shareType = shareType;
                    viewModel.QueryData();
                }

                // Tracking codes are queued only for scopes "6", "1" and "4"; any other tag sends
                // nothing.
                switch (shareType)
                {
                    case "6":
                        MessageQueueManage.MessageQueue("TBBK-PC052");
                        break;
                    case "1":
                        MessageQueueManage.MessageQueue("TBBK-PC054");
                        break;
                    case "4":
                        MessageQueueManage.MessageQueue("TBBK-PC055");
                        break;
                }
            }
        }

        private void ShareBtn_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC072");
        }

        private void FanWeiComboBox_OnDropDownOpened(object sender, System.EventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC051");
        }
    }
}
