using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 页切换动画面板
    /// </summary>
    public partial class NewPageAnimation : UserControl
    {
        public NewPageAnimationViewModel VM { get; private set; }

        public NewPageAnimation()
        {
            InitializeComponent();
            VM = new NewPageAnimationViewModel(this);
            DataContext = VM;
        }
    }
}
