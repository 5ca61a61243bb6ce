using Xceed.Wpf.Toolkit;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// The toolkit's drop-down button (Content, Click, DropDownContent, IsOpen) with its look.
    /// </summary>
    public class TDropDownButton : DropDownButton
    {
    }
}
