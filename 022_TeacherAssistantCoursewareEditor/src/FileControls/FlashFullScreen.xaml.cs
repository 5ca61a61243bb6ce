/*
 * A window that closes itself when the command wired to its single handler executes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// FlashFullScreen.xaml 的交互逻辑
    /// </summary>
    public partial class FlashFullScreen : Window
    {
        public FlashFullScreen()
        {
            InitializeComponent();
        }

        //关闭全屏窗口
        private void CommandBinding_Increase_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Closing is the only action; any command bound to this handler ends the full-screen
            // window.
            Close();
        }
    }
}
