/*
 * A user control that switches between its two child elements, net and server, by its NetError
 * property and offers a bubbling Retry routed event. Setting NetError to Collapsed or Hidden shows
 * server and hides net, and Visible shows net and hides server. A left click on the element wired
 * to Run_MouseLeftButtonDown raises Retry, which ancestors can handle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.OfflineControl
{
    /// <summary>
    /// OffineControl.xaml 的交互逻辑
    /// </summary>
    public partial class OffineControl : UserControl
    {
        /// <summary>
        /// The default is Visible, and the callback runs only on a change, so the XAML layout of
        /// net and server stands until NetError is first set to another value.
        /// </summary>
        public static readonly DependencyProperty NetErrorProperty = DependencyProperty.Register("NetError", typeof(Visibility), typeof(OffineControl), new PropertyMetadata(Visibility.Visible, NetErrorChanged));


        public event RoutedEventHandler Retry
        {
            add { this.AddHandler(RetryEvent, value); }
            remove { this.RemoveHandler(RetryEvent, value); }
        }

        public static readonly RoutedEvent RetryEvent = EventManager.RegisterRoutedEvent("Retry", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OffineControl));


        public OffineControl()
        {
            InitializeComponent();          
        }


        public Visibility NetError
        {
            get { return (Visibility)GetValue(NetErrorProperty); }
            set { SetValue(NetErrorProperty, value); }
        }


        private static void NetErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as OffineControl;
            // The enum is compared by its name, so every value but Collapsed and Hidden takes the
            // branch that shows net.
            string value = e.NewValue.ToString();
            if (value == "Collapsed" || value == "Hidden")
            {
                uc.net.Visibility = Visibility.Collapsed;
                uc.server.Visibility = Visibility.Visible;
            }
            else
            {
                uc.net.Visibility = Visibility.Visible;
                uc.server.Visibility = Visibility.Collapsed;
            }   

        }


        private void RaiseRetryEvent()
        {
            var newEventArgs = new RoutedEventArgs(RetryEvent);
            this.RaiseEvent(newEventArgs);
        }

        private void Run_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseRetryEvent();
        }

    }
}
