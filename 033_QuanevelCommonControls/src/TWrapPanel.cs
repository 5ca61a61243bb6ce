using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to WrapPanel and behaves exactly as the base panel.
    /// </summary>
    public class TWrapPanel : WrapPanel
    {
    }
}
