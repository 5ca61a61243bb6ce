/*
 * A help panel that, when constructed, shows UpdateService.VersionText in tbVer.
 */
using System.Windows;
using System.Windows.Controls;
using Update;

namespace TeacherAssistant.Modules.Setting
{
    /// <summary>
    /// UserHelpView.xaml 的交互逻辑
    /// </summary>
    public partial class UserHelpView : UserControl
    {
        public UserHelpView()
        {
            InitializeComponent();
            tbVer.Text = UpdateService.VersionText;
        }
    }
}
