using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class SortQuestionStyleTemplateControl : UserControl
    {
        public SortQuestionStyleTemplateControl()
        {
            InitializeComponent();
        }
    }
}
