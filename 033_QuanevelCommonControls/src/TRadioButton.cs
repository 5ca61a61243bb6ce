using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to RadioButton and behaves exactly as the base control.
    /// </summary>
    public class TRadioButton : RadioButton
    {
    }
}
