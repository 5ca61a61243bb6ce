using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 对象动画面板：入场、强调、退场效果按钮集，预览和动画设置
    /// </summary>
    public partial class NewAnimationControl : UserControl
    {
        public NewAnimationControlViewModel VM { get; private set; }

        public NewAnimationControl()
        {
            InitializeComponent();
            VM = new NewAnimationControlViewModel(this);
            DataContext = VM;
        }
    }
}
