/*
 * Modal dialog that reports a confirmation: OK sets DialogResult to true before closing, while
 * Cancel closes without it, so ShowDialog returns false to the caller.
 */
using System.Windows;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// CollectView.xaml 的交互逻辑
    /// </summary>
    public partial class CollectView : TWindow
    {
        public CollectView()
        {
            InitializeComponent();
        }

        #region Event Handle

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        #endregion
    }
}
