using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class KnowledgeTreeStyleTemplateControl : UserControl
    {
        public KnowledgeTreeStyleTemplateControl()
        {
            InitializeComponent();
        }
    }
}
