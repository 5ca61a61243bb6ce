using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class MakeSentenceStyleTemplateControl : UserControl
    {
        public MakeSentenceStyleTemplateControl()
        {
            InitializeComponent();
        }
    }
}
