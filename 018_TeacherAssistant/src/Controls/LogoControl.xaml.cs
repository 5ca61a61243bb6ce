/*
 * Hosts the logo markup; the code only loads the XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// LogoControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogoControl : UserControl
    {
        public LogoControl()
        {
            InitializeComponent();
        }
    }
}
