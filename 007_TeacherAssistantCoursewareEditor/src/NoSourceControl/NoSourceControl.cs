/*
 * A user control with no code beyond loading its XAML content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.NoSourceControl
{
    /// <summary>
    /// NoSourceControl.xaml 的交互逻辑
    /// </summary>
    public partial class NoSourceControl : UserControl
    {
        public NoSourceControl()
        {
            InitializeComponent();
        }
    }
}
