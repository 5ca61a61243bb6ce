using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace BlackBoard
{
    /// <summary>
    /// Score input of the marking boards: a TextBox that takes only digits and one decimal point.
    /// </summary>
    public class TNumTextBox : TextBox
    {
        private static readonly Regex NumberRegex = new Regex(@"^\d*\.?\d*$");

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
            e.Handled = !NumberRegex.IsMatch(text);
            base.OnPreviewTextInput(e);
        }
    }
}
