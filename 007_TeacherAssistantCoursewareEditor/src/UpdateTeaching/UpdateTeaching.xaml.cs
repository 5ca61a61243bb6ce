/*
 * Circular progress indicator with an update trigger. Value, a percentage, moves ast's Point along
 * a circle, and IsLoading toggles the visibility of the update element. Clicking either the button
 * or the update element clears IsPaused and raises the bubbling UpdateJiaoCai routed event. The
 * IsUpdateToLoading flag is set by the mouse handler and cleared when a storyboard completes, and
 * in between it suspends the IsLoading visibility switch.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.UpdateTeaching
{
    public partial class UpdateTeaching : UserControl
    {
        private bool IsUpdateToLoading = false;
        #region  依赖属性等
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(UpdateTeaching),
          new PropertyMetadata(0, new PropertyChangedCallback(ValuePropertyChangedCallback)));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        static void ValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int newValue = int.Parse(e.NewValue.ToString());
            var item = d as UpdateTeaching;
            item.ast.Point = item.getPoint(newValue);
        }

        public static readonly DependencyProperty IsPausedProperty = DependencyProperty.Register("IsPaused", typeof(bool), typeof(UpdateTeaching),
          new PropertyMetadata(false));

        public bool IsPaused
        {
            get { return (bool)GetValue(IsPausedProperty); }
            set { SetValue(IsPausedProperty, value); }
        }

        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(UpdateTeaching),
          new PropertyMetadata(false, new PropertyChangedCallback(IsLoadingPropertyChangedCallback)));

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        private static void IsLoadingPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as UpdateTeaching;
            if (!item.IsUpdateToLoading)
            {
                // Loading hides the update element and the end of loading shows it again.
                if ((bool)e.NewValue)
                {
                    item.update.Visibility = Visibility.Collapsed;
                }
                else
                {
                    item.update.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        #region 更新按钮点击事件
        /// <summary>
        /// 路由事件，用于接收事件
        /// </summary>         
        public static readonly RoutedEvent UpdateEvent =
            EventManager.RegisterRoutedEvent("UpdateJiaoCai", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UpdateTeaching));
        /// <summary>
        /// Registered as "UpdateJiaoCai" with bubbling routing, so ancestors can subscribe by that
        /// name.
        /// </summary>
        public event RoutedEventHandler UpdateJiaoCai
        {
            add { AddHandler(UpdateEvent, value); }
            remove { RemoveHandler(UpdateEvent, value); }
        }
        private void RaiseButtonClickEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(UpdateTeaching.UpdateEvent);
            RaiseEvent(args);
        }
        #endregion

        public UpdateTeaching()
        {
            this.InitializeComponent();
        }

        #region 功能函数
        private Point getPoint(double progress)
        {
            if (progress == 0)
            {
                return new Point(150.1, 0);
            }
            // Maps the percentage to a point on a circle of radius 150 centred at (150, 150),
            // starting at the top and running clockwise. 25 gives (300, 150), 50 gives (150, 300)
            // and 75 gives (0, 150). Zero is special-cased to (150.1, 0) instead of the exact top
            // point (150, 0).
            double dblAngle = progress / 100 * 360;
            double x = 150 * (1 + System.Math.Sin(dblAngle / 360 * System.Math.PI * 2));
            double y = 150 * (1 - System.Math.Cos(dblAngle / 360 * System.Math.PI * 2));
            return new Point(x, y);
        }
        #endregion

        #region 事件处理
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.IsPaused = false;
            this.RaiseButtonClickEvent();
        }

        private void update_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the flag before raising the event. Any IsLoading change made by handlers then
            // leaves visibility alone until Storyboard_Completed clears the flag.
            IsUpdateToLoading = true;
            this.IsPaused = false;
            this.RaiseButtonClickEvent();
        }

        private void Storyboard_Completed(object sender, System.EventArgs e)
        {
            IsUpdateToLoading = false;
        }

        #endregion
    }
}
