/*
 * Hosts the homework-completion view and marks manipulation boundary feedback as handled, so the
 * window is not shifted when a touch pan reaches the scroll limit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.Modules.Homework.WorkComplexModule
{
    /// <summary>
    /// WorkCompleteView.xaml 的交互逻辑
    /// </summary>
    public partial class WorkCompleteView : UserControl
    {

        public WorkCompleteView()
        {
            InitializeComponent();
        }

        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
