/*
 * Hosts the atomic structure tool as a WPF user control and hands the current courseware to the
 * view model on its embedded ucAtomicStructure element.
 */
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    /// <summary>
    /// AtomicStructureToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class AtomicStructureToolControl : UserControl
    {
        public AtomicStructureToolControl()
        {
            InitializeComponent();
        }

        public void LoadVM(Courseware Course)
        {
            AtomicStructureToolMainViewModel atomicStructVM = ucAtomicStructure.DataContext as AtomicStructureToolMainViewModel;
            // If that DataContext is null or another type, the courseware is silently not
            // assigned.
            if (atomicStructVM != null)
				atomicStructVM.Course = Course;
        }
    }
}
