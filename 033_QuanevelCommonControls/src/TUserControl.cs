using System.Windows.Controls;
using Quanevel.Common.Business;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// A UserControl that is a view (IView), as the shells' navigation items create them;
    /// otherwise it behaves exactly as the base control.
    /// </summary>
    public class TUserControl : UserControl, IView
    {
    }
}
