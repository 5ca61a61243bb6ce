using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to ComboBox and behaves exactly as the base control.
    /// </summary>
    public class TComboBox : ComboBox
    {
    }

    /// <summary>
    /// Item of a TComboBox; adds nothing to ComboBoxItem.
    /// </summary>
    public class TComboBoxItem : ComboBoxItem
    {
    }
}
