using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    /// <summary>
    /// AtomicStructureToolMainControl.xaml 的交互逻辑
    /// </summary>
    public partial class AtomicStructureToolMainControl : UserControl
    {
        public AtomicStructureToolMainControl()
        {
            InitializeComponent();
            // Each tool panel gets its own view model instance. None is shared between panels.
            this.DataContext = new AtomicStructureToolMainViewModel();
        }
    }
}
