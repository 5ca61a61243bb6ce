using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to UserControl and behaves exactly as the base control.
    /// </summary>
    public class TUserControl : UserControl
    {
    }
}
