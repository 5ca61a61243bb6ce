using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 对象动画（出现、强调、消失）与动画排序面板（DataContext为AnimationViewModel）
    /// </summary>
    public partial class AnimationControl : UserControl
    {
        public AnimationControl()
        {
            InitializeComponent();
        }
    }
}
