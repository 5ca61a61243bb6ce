using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 页面背景填充与页面动画（DataContext为PageLayoutViewModel）
    /// </summary>
    public partial class PageAnimation : UserControl
    {
        public PageAnimation()
        {
            InitializeComponent();
        }
    }
}
