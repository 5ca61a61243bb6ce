using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class ChoiceTestTemplateControl : UserControl
    {
        public ChoiceTestTemplateControl()
        {
            InitializeComponent();
        }
    }
}
