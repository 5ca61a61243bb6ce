using System;
using System.Windows.Threading;

namespace Quanevel.Common.Business
{
    /// <summary>
    /// 窗体，交给插件作为宿主窗体
    /// </summary>
    public interface IWindow : IWindowBase
    {
        Dispatcher Dispatcher { get; }

        event EventHandler Closed;
    }
}
