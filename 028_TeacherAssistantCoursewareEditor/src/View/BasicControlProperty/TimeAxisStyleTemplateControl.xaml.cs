using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class TimeAxisStyleTemplateControl : UserControl
    {
        public TimeAxisStyleTemplateControl()
        {
            InitializeComponent();
        }
    }
}
