using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Button of the preview windows (close, previous, next); it keeps the Button look.
    /// </summary>
    public class TOverButton : Button
    {
    }
}
