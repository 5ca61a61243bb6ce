/*
 * Window whose code-behind only loads its XAML layout and has no logic of its own.
 */
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// InvokeResourceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InvokeResourceWindow
    {
        public InvokeResourceWindow()
        {
            InitializeComponent();
        }
    }
}
