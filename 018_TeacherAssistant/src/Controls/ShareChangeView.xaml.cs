using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// 修改分享范围: opens on the current range (0 all, 1 school, 2 region); ShareType is the chosen one.
    /// </summary>
    public partial class ShareChangeView : TWindow
    {
        public string ShareType { get; private set; }

        public ShareChangeView(int currentRange)
        {
            InitializeComponent();
            ShareType = currentRange.ToString();
            var current = currentRange == 1 ? School : currentRange == 2 ? Region : All;
            current.IsChecked = true;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            ShareType = ((RadioButton)sender).Tag.ToString();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
