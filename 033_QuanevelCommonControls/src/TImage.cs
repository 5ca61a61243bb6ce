using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Adds nothing to Image and behaves exactly as the base control.
    /// </summary>
    public class TImage : Image
    {
    }
}
