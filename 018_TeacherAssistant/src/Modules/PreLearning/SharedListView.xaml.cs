/*
 * Code-behind that switches a shared guidance list between share scopes. The view model is taken
 * from DataContext once, in the constructor, so the handlers do nothing if DataContext was not a
 * SharedListViewModel by then. Picking an entry reads its Tag as the new ShareType and reloads
 * only when the value changed. It then sends a tracking code for tags "4", "1" and "0".
 */
using System;
using System.Windows.Controls;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Controls;


namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// SharedListView.xaml 的交互逻辑
    /// </summary>
    public partial class SharedListView : TUserControl, IView
    {
        private SharedListViewModel Model;

        public SharedListView()
        {
            InitializeComponent();

            Model = DataContext as SharedListViewModel;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Model != null)
            {
                // The selected item must be a ListBoxItem with a Tag, or the casts and ToString
                // fail.
                var tag = ((ListBoxItem)((ListBox)sender).SelectedItem).Tag.ToString();

                if (Model.ShareType != tag)
                {
                    Model.ShareType = tag;
                    // For tag "1" without an OrgId, or tag "2" without an AreaId, a tip is shown
                    // and the method returns before QueryData and tracking, with ShareType already
                    // updated.
                    if (tag == "1" && (string.IsNullOrEmpty(App.User.OrgId)) || (tag == "2" && string.IsNullOrEmpty(App.User.AreaId)))
                    {
                        var cw = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                        cw.ShowDialog();
                        return;
                    }
                    Model.QueryData();
                }

                // Tracking runs even when the tag did not change.
                switch (tag)
                {
                    case "4":
                        MessageQueueManage.MessageQueue("KQDX-PC139");//点击我分享的
                        break;
                    case "1":
                        MessageQueueManage.MessageQueue("KQDX-PC141");//点击校内共享的
                        break;
                    case "0":
                        MessageQueueManage.MessageQueue("KQDX-PC142");//点击系统分享的
                        break;
                    default:
                        break;
                }
            }
        }

        private void TComboBox_DropDownOpened_1(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("KQDX-PC138");//导学下拉
        }
    }
}
