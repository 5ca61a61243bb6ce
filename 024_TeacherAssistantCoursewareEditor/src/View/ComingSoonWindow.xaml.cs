/*
 * Window whose code-behind only loads its XAML layout and adds no logic.
 */
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// ComingSoonWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ComingSoonWindow
    {
        public ComingSoonWindow()
        {
            InitializeComponent();
        }
    }
}
