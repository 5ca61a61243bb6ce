/*
 * Code-behind for a user control that only loads its XAML in the constructor and adds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.ToolCenter;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// TreeUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeUserControl : TUserControl
    {
        public TreeUserControl()
        {
            InitializeComponent();
        }
    }
}
