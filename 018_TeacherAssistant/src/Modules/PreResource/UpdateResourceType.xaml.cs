/*
 * Dialog for changing a resource type, bound to an UpdateResourceTypeVM built from resType;
 * clicking the update button closes it with DialogResult true for the caller.
 */
using Quanevel.Common.Controls;
using TeacherAssistant.Modules.PreResource.InnerView;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// UpdateResourceType.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateResourceType : TWindow
    {
        public UpdateResourceType(string resType)
        {
            InitializeComponent();
            DataContext = new UpdateResourceTypeVM(resType);
        }

        private void UpdateType_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
