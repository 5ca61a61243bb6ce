using System.Windows;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// Asks before a reviewed paper is submitted again; "不再提醒" is saved with the preferences.
    /// </summary>
    public sealed partial class ReviewDialog : Window
    {
        public ReviewDialog(Window owner)
        {
            InitializeComponent();
            Owner = owner;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Save();
            DialogResult = true;
        }
    }
}
