/*
 * Shows the atom-structure tool palette and routes its left-button and mouse-move events to
 * commands on an AtomicStructureToolMainViewModel. The event data is passed on, so the view model
 * can read the mouse state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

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
            // The handlers below cast DataContext back to this type, so it must not be replaced; a
            // different type makes the cast null and the call throw.
            this.DataContext = new AtomicStructureToolMainViewModel();
        }

        // The palette's mouse events are handed, with their event data, to the view model's commands.
        private void OnPaletteMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as AtomicStructureToolMainViewModel).PreviewMouseLeftButtonDownCommand.Execute(e);
        }

        /// <summary>
        /// Release of the left button goes to PreviewMouseLeftButtonUpCommand.
        /// </summary>
        private void OnPaletteMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as AtomicStructureToolMainViewModel).PreviewMouseLeftButtonUpCommand.Execute(e);
        }

        /// <summary>
        /// Each mouse move goes to PreviewMouseMoveCommand.
        /// </summary>
        private void OnPaletteMouseMove(object sender, MouseEventArgs e)
        {
            (this.DataContext as AtomicStructureToolMainViewModel).PreviewMouseMoveCommand.Execute(e);
        }
    }
}
