/*
 * Code-behind for the homework detail view: it loads the XAML and suppresses touch boundary
 * feedback from its ScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Core;

namespace TeacherAssistant.Modules.Homework.WorkComplexModule
{
    /// <summary>
    /// Interaction logic for WorkDetailView.xaml
    /// </summary>
    public partial class WorkDetailView : UserControl
    {
        public WorkDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marking the event handled stops WPF from moving the window when a touch scroll hits its
        /// end.
        /// </summary>
        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
