using System.Windows;
using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 可编辑的标题：Text is edited in the box of the template; every change raises TextChanged.
    /// </summary>
    public class TTittleEdit : Control
    {
        static TTittleEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TTittleEdit), new FrameworkPropertyMetadata(typeof(TTittleEdit)));
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TTittleEdit),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextPropertyChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Raised whenever Text changes, typed in the box or set from code.
        /// </summary>
        public static readonly RoutedEvent TextChangedEvent =
            EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(TextChangeRoutedEventHandler), typeof(TTittleEdit));

        public event TextChangeRoutedEventHandler TextChanged
        {
            add { this.AddHandler(TextChangedEvent, value); }
            remove { this.RemoveHandler(TextChangedEvent, value); }
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TTittleEdit edit = (TTittleEdit)d;
            edit.RaiseEvent(new TextChangeEventArgs(TextChangedEvent, edit));
        }
    }
}
