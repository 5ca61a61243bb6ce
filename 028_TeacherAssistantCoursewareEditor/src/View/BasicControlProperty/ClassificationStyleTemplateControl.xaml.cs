using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class ClassificationStyleTemplateControl : UserControl
    {
        public ClassificationStyleTemplateControl()
        {
            InitializeComponent();
        }
    }
}
