using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class FillTestTemplateControl : UserControl
    {
        public FillTestTemplateControl()
        {
            InitializeComponent();
        }
    }
}
