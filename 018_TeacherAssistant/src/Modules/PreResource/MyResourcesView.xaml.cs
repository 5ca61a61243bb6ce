/*
 * Code-behind for a resources view that creates its own view model as the DataContext and, when
 * the user picks a resource format, picks a resource type or presses the upload button, passes a
 * fixed code string to MessageQueueManage.MessageQueue. The two selection handlers read the
 * current choice from the view model rather than from the event arguments, and values they do not
 * match send nothing.
 */
using System.Windows.Input;
using Quanevel.Common.ManageUserBehavior;


namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// MyResourcesView.xaml 的交互逻辑
    /// </summary>
    public partial class MyResourcesView
    {
        private MyResourcesViewModel viewModel;
        public MyResourcesView()
        {
            // InitializeComponent runs before viewModel is assigned, so any selection event raised
            // while the XAML loads sees null and is skipped by the handlers' checks.
            InitializeComponent();
            viewModel = new MyResourcesViewModel();
            // Assigning DataContext after the view model exists lets the XAML bindings resolve
            // SelectedResFormat and SelectedResType against it.
            DataContext = viewModel;
        }

        private void ResFormatComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (viewModel != null && viewModel.SelectedResFormat != null)
            {
                // Matches on the option's Key string; for example, key "4" sends JCZY-PC030, and
                // any key other than "0" to "5" sends nothing.
                switch (viewModel.SelectedResFormat.Key)
                {
                    case "0": //全部
                        MessageQueueManage.MessageQueue("JCZY-PC026"); //上传附件教案，文件格式选择“全部格式”
                        break;
                    case "1": //*.doc
                        MessageQueueManage.MessageQueue("JCZY-PC027"); //上传附件教案，文件格式选择“Microsoft Word文件(doc)”
                        break;
                    case "2": //*.ppt
                        MessageQueueManage.MessageQueue("JCZY-PC028"); //上传附件教案，文件格式选择“Microsoft PowerPoint文件(ppt)”
                        break;
                    case "3": //*.rtf
                        MessageQueueManage.MessageQueue("JCZY-PC029"); //上传附件教案，文件格式选择“大白话文件(rtf)”
                        break;
                    case "4": //*.pdf
                        MessageQueueManage.MessageQueue("JCZY-PC030"); //上传附件教案，文件格式选择“Acrobat文件(pdf)”
                        break;
                    case "5": //*.zip
                        MessageQueueManage.MessageQueue("JCZY-PC031"); //上传附件教案，文件格式选择“压缩文件(zip)”
                        break;
                }
            }
        }

        private void Selector_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (viewModel != null && viewModel.SelectedResType != null)
            {
                // Matches on the type's name text, so a name outside these six makes no call.
                switch (viewModel.SelectedResType.ResTypeName)
                {
                    case "全部":
                        MessageQueueManage.MessageQueue("JCZY-PC033");
                        break;
                    case "教案":
                        MessageQueueManage.MessageQueue("JCZY-PC034");
                        break;
                    case "学案":
                        MessageQueueManage.MessageQueue("JCZY-PC035");
                        break;
                    case "课件":
                        MessageQueueManage.MessageQueue("JCZY-PC036");
                        break;
                    case "习题":
                        MessageQueueManage.MessageQueue("JCZY-PC037");
                        break;
                    case "其他":
                        MessageQueueManage.MessageQueue("JCZY-PC039");
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the code on the left mouse press itself, without consulting the view model.
        /// </summary>
        private void UploadBtn_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //备课-备课中心
            MessageQueueManage.MessageQueue("JCZY-PC119");
        }
    }
}
