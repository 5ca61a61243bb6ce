/*
 * A WPF Calendar subclass whose template adds Today and OK buttons and optional hour and minute
 * text boxes. OnApplyTemplate looks up the named template parts, wires their handlers, copies the
 * two visibility properties onto the hour and minute panels, and seeds the boxes from OriginalHour
 * and OriginalMinute. The box handlers accept only in-range whole numbers, store them back into
 * those public fields, and restore the last accepted value otherwise. The OK button raises
 * TCalendarCloseHandler so an owner can read the selected date and the two fields. An owner that
 * changes the fields calls UpdateHourMinute to refresh the boxes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Quanevel.Common.Controls
{
    public class TCalendar : System.Windows.Controls.Calendar
    {
        #region 事件
        /// <summary>
        /// Backing delegate for TCalendarCloseHandler; the accessors below update it with
        /// compare-and-swap instead of a lock.
        /// </summary>
        private EventHandler tCalendarClosed;
        /// <summary>
        /// 点击确认后响应
        /// </summary>
        public event EventHandler TCalendarCloseHandler
        {
            add
            {
                // Combines the handler into a snapshot and swaps it in only if the field still
                // holds that snapshot; if another thread changed it in between, the loop retries
                // with the new value, so no subscription is lost.
                EventHandler expected;
                EventHandler current = this.tCalendarClosed;
                do
                {
                    expected = current;
                    EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.tCalendarClosed, updated, expected);
                }
                while (current != expected);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the list unchanged.
            remove
            {
                EventHandler expected;
                EventHandler current = this.tCalendarClosed;
                do
                {
                    expected = current;
                    EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.tCalendarClosed, updated, expected);
                }
                while (current != expected);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Defaults to Collapsed. The value reaches the panel only when OnApplyTemplate runs,
        /// because there is no change callback.
        /// </summary>
        public static readonly DependencyProperty VisibilityPanelHourProperty = DependencyProperty.Register("VisibilityPanelHour", typeof(System.Windows.Visibility), typeof(TCalendar), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        /// <summary>
        /// 显示小时
        /// </summary>
        public System.Windows.Visibility VisibilityPanelHour
        {
            get { return (System.Windows.Visibility)GetValue(VisibilityPanelHourProperty); }
            set { SetValue(VisibilityPanelHourProperty, value); }
        }

        /// <summary>
        /// Same rules as the hour property: Collapsed by default and read only in OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty VisibilityPaneMinuteProperty = DependencyProperty.Register("VisibilityPaneMinute", typeof(System.Windows.Visibility), typeof(TCalendar), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        /// <summary>
        /// 显示分钟
        /// </summary>
        public System.Windows.Visibility VisibilityPaneMinute
        {
            get { return (System.Windows.Visibility)GetValue(VisibilityPaneMinuteProperty); }
            set { SetValue(VisibilityPaneMinuteProperty, value); }
        }
        /// <summary>
        /// 今天按钮
        /// </summary>
        public Button goToTodayButton;
        /// <summary>
        /// 确认按钮
        /// </summary>
        private Button goOkButton;

        private StackPanel panelHour;
        private StackPanel panelMinute;

        private TextBox tbxHour;
        private TextBox tbxMinute;

        /// <summary>
        /// 外部设置的原数据
        /// </summary>
        public int OriginalMinute = 0;
        /// <summary>
        /// Last accepted hour and minute. The text handlers fall back to them on bad input, and
        /// owners read them after OK to build the chosen time.
        /// </summary>
        public int OriginalHour = 0;
        #endregion

        public TCalendar()
        {
            // Rendering the current day highlighted lets the Today button's target be seen.
            this.IsTodayHighlighted = true;
        }

        static TCalendar()
        {
            // Makes the theme style keyed on TCalendar apply, which supplies the template with the
            // PART_ and panel names looked up below.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TCalendar),
                  new FrameworkPropertyMetadata(typeof(TCalendar)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.goToTodayButton = this.GetTemplateChild("PART_Today") as Button;
            this.goOkButton = this.GetTemplateChild("PART_OK") as Button;
            // Each handler is detached before it is attached, so applying the template again never
            // subscribes it twice.
            if (this.goToTodayButton != null)
            {
                this.goToTodayButton.Click -= new RoutedEventHandler(this.goToTodayButton_Click);
                this.goToTodayButton.Click += new RoutedEventHandler(this.goToTodayButton_Click);
            }
            if (this.goOkButton != null)
            {
                this.goOkButton.Click -= new RoutedEventHandler(this.goOkButton_Click);
                this.goOkButton.Click += new RoutedEventHandler(this.goOkButton_Click);
            }

            // Both panels are dereferenced without a null check, so the template must contain
            // elements with these names.
            this.panelHour = this.GetTemplateChild("panelHour") as StackPanel;
            this.panelHour.Visibility = this.VisibilityPanelHour;
            this.panelMinute = this.GetTemplateChild("panelMinute") as StackPanel;
            this.panelMinute.Visibility = this.VisibilityPaneMinute;

            this.tbxHour = this.GetTemplateChild("tbxHour") as TextBox;
            if (this.tbxHour != null)
            {
                // The text is set before the handler is attached, so this first assignment is not
                // validated.
                this.tbxHour.Text = this.OriginalHour.ToString();
                this.tbxHour.TextChanged -= new TextChangedEventHandler(tbxHour_TextChanged);
                this.tbxHour.TextChanged += new TextChangedEventHandler(tbxHour_TextChanged);
            }

            this.tbxMinute = this.GetTemplateChild("tbxMinute") as TextBox;
            if (this.tbxMinute != null)
            {
                this.tbxMinute.Text = this.OriginalMinute.ToString();
                this.tbxMinute.TextChanged -= new TextChangedEventHandler(tbxMinute_TextChanged);
                this.tbxMinute.TextChanged += new TextChangedEventHandler(tbxMinute_TextChanged);
            }
        }

        /// <summary>
        /// Parses the minute box. Example: "75" is 60 or more, so the box returns to
        /// OriginalMinute, say "30". "07" is accepted, stored as 7 and rewritten as "7". An empty
        /// or non-numeric text makes Convert.ToInt32 throw, and the catch restores the stored
        /// value. Setting Text here raises TextChanged again, but the rewritten text is already
        /// valid, so the second pass stores the same number.
        /// </summary>
        void tbxMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = e.Source as TextBox;
            try
            {
                int min = Convert.ToInt32(tbx.Text);
                if (min >= 60 || min < 0)
                {
                    this.tbxMinute.Text = this.OriginalMinute.ToString();
                }
                else
                {
                    this.OriginalMinute = min;
                    this.tbxMinute.Text = min.ToString();
                }
            }
            catch (Exception)
            {
                this.tbxMinute.Text = this.OriginalMinute.ToString();
            }
        }

        /// <summary>
        /// Same rules as the minute handler, with the accepted range 0 to 23. For example "24"
        /// reverts and "09" becomes 9.
        /// </summary>
        void tbxHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = e.Source as TextBox;
            try
            {
                int hour = Convert.ToInt32(tbx.Text);
                if (hour >= 24 || hour < 0)
                {
                    this.tbxHour.Text = this.OriginalHour.ToString();
                }
                else
                {
                    this.OriginalHour = hour;
                    this.tbxHour.Text = hour.ToString();
                }
            }
            catch (Exception)
            {
                this.tbxHour.Text = this.OriginalHour.ToString();
            }
        }

        /// <summary>
        /// Raises the close event with a null sender and null arguments, so subscribers cannot
        /// learn the source from them.
        /// </summary>
        private void goOkButton_Click(object sender, RoutedEventArgs e)
        {
            if (tCalendarClosed != null)
            {
                tCalendarClosed(null, null);
            }
        }

        /// <summary>
        /// Sets both the selection and the visible month to today. The WPF Calendar throws when the
        /// date is blacked out or outside the allowed display range, and that exception is turned
        /// into an info message.
        /// </summary>
        private void goToTodayButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SelectedDate = DateTime.Now.Date;
                this.DisplayDate = DateTime.Now.Date;
            }
            catch (Exception)
            {
                Msg.ShowInfo("今天不可选。");
            }
        }

        /// <summary>
        /// 点击打开时需要更新数据
        /// </summary>
        public void UpdateHourMinute()
        {
            // Pushes the stored values into the boxes. The null checks cover calls made before the
            // template is applied. Each assignment raises TextChanged, which validates the value
            // and stores it back unchanged.
            if (this.tbxHour != null)
            {
                this.tbxHour.Text = this.OriginalHour.ToString();
            }
            if (this.tbxMinute != null)
            {
                this.tbxMinute.Text = this.OriginalMinute.ToString();
            }
        }
    }
}
