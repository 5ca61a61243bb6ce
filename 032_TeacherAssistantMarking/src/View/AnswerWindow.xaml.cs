using System.ComponentModel;
using System.Windows;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// Shows the answer and analysis of the question being marked, beside the main window.
    /// </summary>
    public sealed partial class AnswerWindow : Window
    {
        /// <summary>
        /// Whether the marker keeps the answer open: each newly loaded paper shows it again.
        /// </summary>
        public static bool IsExpandedStatic { get; set; }

        public AnswerWindow()
        {
            InitializeComponent();
        }

        public void ShowWindow(string content, string analysis)
        {
            contentText.Text = content;
            analysisText.Text = analysis;
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the window; with collapse, the answer also stays closed for the next papers.
        /// </summary>
        public void HideWindow(bool collapse)
        {
            if (collapse)
                IsExpandedStatic = false;
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Closing it while the main window is open only hides it, so it can be shown again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (Application.Current?.MainWindow is Window main && main != this && main.IsVisible)
            {
                e.Cancel = true;
                HideWindow(true);
            }
            base.OnClosing(e);
        }
    }
}
