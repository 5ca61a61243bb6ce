using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to Button and behaves exactly as the base control.
    /// </summary>
    public class TButton : Button
    {
    }
}
