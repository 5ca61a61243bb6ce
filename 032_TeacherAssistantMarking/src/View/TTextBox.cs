using System.Windows.Controls;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// Base of the text notes on the paper.
    /// </summary>
    public class TTextBox : TextBox
    {
    }
}
