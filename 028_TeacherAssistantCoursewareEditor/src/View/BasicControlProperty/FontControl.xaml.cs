/*
 * Code-behind for a font editing control that builds its own FontViewModel as DataContext. It sets
 * flags on that model's FontModelValueModel from user input. Pressing the mouse on the family
 * selector sets AutoChangeFamily. Pressing Enter in the size box, or leaving it, sets
 * AutoChangeFontSize.
 */
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Media.TextFormatting;



namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// FontControl.xaml 的交互逻辑
    /// </summary>
    public partial class FontControl : UserControl
    {
        public FontControl()
        {
            InitializeComponent();
            // Each control instance gets its own view model. If the DataContext is replaced with
            // another type, the casts below yield null.
            DataContext = new FontViewModel();
            var i = cmbSymble.Items.Count;
        }

        private void fontFamily_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as FontViewModel;
            vm.FontModelValueModel.AutoChangeFamily = true;
        }

        private void intergerUpdown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return sets the flag, so typing digits alone does not.
            if (e.Key == Key.Return)
            {
                var vm = this.DataContext as FontViewModel;
                if (vm != null)
                {
                    vm.FontModelValueModel.AutoChangeFontSize = true;
                }
            }
        }

        /// <summary>
        /// Covers a size entered without Enter, such as tabbing or clicking away.
        /// </summary>
        private void intergerUpdown_LostFocus(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as FontViewModel;
            if (vm != null)
            {
                vm.FontModelValueModel.AutoChangeFontSize = true;
            }
        }
    }

}
