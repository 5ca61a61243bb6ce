/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.DevExpress
{
    /// <summary>
    /// DevExpressPopupControl.xaml 的交互逻辑
    /// </summary>
    public partial class DevExpressPopupControl : UserControl
    {
        public DevExpressPopupControl()
        {
            // Loads the XAML-declared content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
