using System.Windows;

namespace Quanevel.Common.Controls
{
    public delegate void TextChangeRoutedEventHandler(object sender, TextChangeEventArgs e);

    /// <summary>
    /// 文本（评分）改变的路由事件参数
    /// </summary>
    public class TextChangeEventArgs : RoutedEventArgs
    {
        public TextChangeEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
