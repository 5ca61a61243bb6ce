using System.Windows;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl
{
    /// <summary>
    /// 覆盖在编辑器窗口上的等待窗口：位置和大小取自编辑器窗口，显示给定的提示文字。
    /// </summary>
    public partial class BusyLoadWindow : Window
    {
        public BusyLoadWindow(double top, double left, double width, double height, string message)
        {
            InitializeComponent();
            this.Top = top;
            this.Left = left;
            this.Width = width;
            this.Height = height;
            tbMessage.Text = message;
        }
    }
}
