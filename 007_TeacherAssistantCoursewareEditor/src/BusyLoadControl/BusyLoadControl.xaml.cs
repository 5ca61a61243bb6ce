using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl
{
    /// <summary>
    /// 加载中提示，由使用者切换 Visibility 显示或隐藏。
    /// </summary>
    public partial class BusyLoadControl : UserControl
    {
        public BusyLoadControl()
        {
            InitializeComponent();
        }
    }
}
