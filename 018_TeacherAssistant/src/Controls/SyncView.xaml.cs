/*
 * Modal dialog whose only action is Cancel, which closes it without setting DialogResult, so
 * ShowDialog returns false.
 */
using System.Windows;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// SyncView.xaml 的交互逻辑
    /// </summary>
    public partial class SyncView : TWindow
    {
        public SyncView()
        {
            InitializeComponent();
        }

        #region Event Handle

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion
    }
}
