using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to CheckBox and behaves exactly as the base control.
    /// </summary>
    public class TCheckBox : CheckBox
    {
    }
}
