/*
 * Hosts a shell of navigation items, and ShowShouke switches to the first item and starts a new
 * entry there.
 */
using System.Windows.Controls;
using TeacherAssistant.Models;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// ClassroomView.xaml 的交互逻辑
    /// </summary>
    public partial class ClassroomView : TUserControl
    {
        public ClassroomView()
        {
            InitializeComponent();
        }

        public void ShowShouke()
        {
            // The first nav item's View must be a MyClassroomViewList, or the as-cast yields null
            // and the call throws.
            shell.NavItems[0].IsChecked = true;
            (shell.NavItems[0].View as MyClassroomViewList).StartNew();
        }
    }
}
