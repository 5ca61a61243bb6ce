using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class ClozeTestTemplateControl : UserControl
    {
        public ClozeTestTemplateControl()
        {
            InitializeComponent();
        }
    }
}
