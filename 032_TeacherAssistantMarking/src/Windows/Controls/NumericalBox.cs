using System.Windows.Controls;

namespace TeacherAssistant.Marking.Windows.Controls
{
    /// <summary>
    /// The text box of a score entry; ScorePointBox focuses the first empty one.
    /// </summary>
    internal sealed class NumericalBox : TextBox
    {
    }
}
