/*
 * Code-behind for a property panel that edits a dial's item count within 2 to 10, using a
 * digits-only text box and two step buttons. The paste, text-input and key handlers filter input
 * to digits and block the space key. Enter or leaving the box parses the text, then either passes
 * the value to SetItemsCount on the DataContext view model or resets the text to its current
 * Count. The commit and both step handlers act only when the DataContext is that dial view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// DialStyleTemplateControl.xaml 的交互逻辑
    /// </summary>
    public partial class DialStyleTemplateControl : UserControl
    {
        /// <summary>
        /// These are inclusive bounds shared by the text commit and both step buttons.
        /// </summary>
        const int MinSize = 2;
        const int MaxSize = 10;

        public DialStyleTemplateControl()
        {
            InitializeComponent();
        }

        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste with no text is cancelled outright, and a text paste such as "12a" is
            // cancelled because it is not all digits.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                //获取格式字符串
                string dataString = e.DataObject.GetData(typeof(string)) as string;
                if (!this.IsNumberic(dataString))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                //禁用空格键
                e.Handled = true;
            }

            // 输入值定义
            if (e.Key == Key.Return)
            {
                // Enter reuses the lost-focus commit with null arguments, which that handler never
                // reads.
                this.TextBox_LostFocus(null, null);
            }
        }

        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed chunk must be all digits, so a minus sign or decimal point is rejected.
            e.Handled = !this.IsNumberic(e.Text);
        }

        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = this.DataContext as TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity.DialContentViewModel;
            if (vm != null)
            {
                int value = 0;
                // For example, "12" parses but exceeds 10, so the else branch puts the current
                // Count back into the box.
                if (int.TryParse(this.txtNum.Text.Trim(), out value) &&
                    value >= MinSize && value <= MaxSize)
                {
                    vm.SetItemsCount(value);
                }
                else
                {
                    this.txtNum.Text = vm.Count.ToString();
                }
            }
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = this.DataContext as TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity.DialContentViewModel;
            // At Count 3 this steps down to 2; at 2 the click does nothing, so the count never
            // drops below the minimum.
            if (vm != null && vm.Count > MinSize && vm.Count <= MaxSize)
            {
                vm.SetItemsCount(vm.Count - 1);
            }
        }
        private void Button_Click_2(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = this.DataContext as TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity.DialContentViewModel;
            // At Count 9 this steps up to 10; at 10 the click does nothing.
            if (vm != null && vm.Count >= MinSize &&  vm.Count < MaxSize)
            {
                vm.SetItemsCount(vm.Count + 1);
            }
        }

        private bool IsNumberic(string str)
        {
            // Null or empty input counts as non-numeric, so an empty paste is cancelled.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            foreach (char item in str)
            {
                if (!char.IsDigit(item))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
