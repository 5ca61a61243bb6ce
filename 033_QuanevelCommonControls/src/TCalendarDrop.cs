/*
 * A drop-down date and time picker. A text block shows SelectTimeHM formatted with
 * TimeFormatString, and a button toggles a popup that hosts a TCalendar. SelectTimeHM is the
 * committed value: it flows into the calendar through InitSelectTimeHM and again whenever the
 * popup closes, and it comes back only when the calendar's OK event fires, where TimeType decides
 * whether the hour and minute are kept. Each popup close resets the calendar to the committed
 * value, redraws the text and copies it into SelectTimeString. BlackoutDateList feeds the
 * calendar's BlackoutDates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quanevel.Common.Controls
{
    public class TCalendarDrop : Control
    {
        #region 扩展属性，时间类型、选择的日期时间字符串
        /// <summary>
        /// 时间类型
        /// </summary>
        public static readonly DependencyProperty TimeTypeProperty = DependencyProperty.Register("TimeType", typeof(TTimeType), typeof(TCalendarDrop), new PropertyMetadata(TTimeType.Nomal));
        /// <summary>
        /// Read in OnApplyTemplate to choose which time panels are shown, and in the OK handler to
        /// choose which time parts are kept. Later changes affect only the OK handler.
        /// </summary>
        public TTimeType TimeType
        {
            get { return (TTimeType)GetValue(TimeTypeProperty); }
            set { SetValue(TimeTypeProperty, value); }
        }

        /// <summary>
        /// 选择的时间字符串依赖属性
        /// </summary>
        public static readonly DependencyProperty SelectTimeStringProperty = DependencyProperty.Register("SelectTimeString", typeof(string), typeof(TCalendarDrop));
        /// <summary>
        /// Has no default, so it stays null until PART_Popup_Closed first runs. It mirrors the
        /// displayed text, and writing it does not change SelectTimeHM.
        /// </summary>
        public string SelectTimeString
        {
            get { return (string)GetValue(SelectTimeStringProperty); }
            set { SetValue(SelectTimeStringProperty, value); }
        }

        /// <summary>
        /// 日期和时间格式化字符串
        /// </summary>
        public static readonly DependencyProperty TimeFormatStringProperty = DependencyProperty.Register("TimeFormatString", typeof(string), typeof(TCalendarDrop), new PropertyMetadata("yyyy-MM-dd HH:mm:ss"));
        /// <summary>
        /// Applied only when PART_Popup_Closed formats SelectTimeHM. With the default, hour 9 and
        /// minute 5 show as "09:05:00" after the date.
        /// </summary>
        public string TimeFormatString
        {
            get
            {
                return (string)GetValue(TimeFormatStringProperty);
            }
            set
            {
                SetValue(TimeFormatStringProperty, value);
            }
        }
        #endregion

        #region 选择的时间扩展属性
        /// <summary>
        /// The default DateTime.Now.Date is evaluated once, when the property is registered.
        /// Instances without a set value therefore share midnight of that day, not of the day each
        /// control is created.
        /// </summary>
        public static readonly DependencyProperty SelectTimeHMProperty = DependencyProperty.Register("SelectTimeHM", typeof(DateTime), typeof(TCalendarDrop), new PropertyMetadata(DateTime.Now.Date, SelectTimeHMPropertyChanged));
        public DateTime SelectTimeHM
        {
            get
            {
                return (DateTime)GetValue(SelectTimeHMProperty);
            }

            set
            {
                SetValue(SelectTimeHMProperty, value);
            }
        }

        /// <summary>
        /// 当选择的时间更改时   通知外部数据发生变化
        /// </summary>
        private static void SelectTimeHMPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only updates the hosted calendar, which is a no-op before the template is applied.
            // The text block is not redrawn until the popup next closes.
            TCalendarDrop tcalendar = d as TCalendarDrop;
            var datetime = (DateTime)e.NewValue;
            tcalendar.InitSelectTimeHM(datetime);
        }
        #endregion

        #region 扩展属性    不可选时间
        /// <summary>
        /// Only a non-null, non-empty new list reaches InitBlackoutDates. Setting null or an empty
        /// list keeps the ranges already applied. Changing the list's contents in place raises no
        /// change.
        /// </summary>
        public static readonly DependencyProperty BlackoutDateListProperty = DependencyProperty.Register("BlackoutDateList", typeof(List<CalendarDateRange>), typeof(TCalendarDrop), new PropertyMetadata(null, BlackoutDateListPropertyChanged));
        public List<CalendarDateRange> BlackoutDateList
        {
            get { return (List<CalendarDateRange>)GetValue(BlackoutDateListProperty); }
            set { SetValue(BlackoutDateListProperty, value); }
        }
        /// <summary>
        /// 当不可选时间更改时   
        /// </summary>
        private static void BlackoutDateListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TCalendarDrop tcalendar = d as TCalendarDrop;
            List<CalendarDateRange> tList = e.NewValue as List<CalendarDateRange>;
            if ((tList != null) && tList.Count > 0)
            {
                tcalendar.InitBlackoutDates(tList);
            }
        }
        #endregion
        static TCalendarDrop()
        {
            // Makes the theme style keyed on TCalendarDrop apply, supplying the PART_ elements
            // looked up in OnApplyTemplate.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TCalendarDrop),
                  new FrameworkPropertyMetadata(typeof(TCalendarDrop)));
        }

        public TCalendarDrop()
        {
        }

        #region PART_

        private TextBlock PART_TextBlock;
        private Button PART_Button;
        private Popup PART_Popup;
        /// <summary>
        /// Hosted calendar from the template; it is null until OnApplyTemplate finds it.
        /// </summary>
        public TCalendar PART_Calendar;
        #endregion

        #region 重写OnApplyTemplate
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.PART_TextBlock = this.GetTemplateChild("PART_TextBlock") as TextBlock;

            this.PART_Button = this.GetTemplateChild("PART_Button") as Button;
            if (this.PART_Button != null)
            {
                // Detached before being attached, so a reapplied template never subscribes the
                // handler twice.
                this.PART_Button.Click -= new RoutedEventHandler(this.PART_Button_Click);
                this.PART_Button.Click += new RoutedEventHandler(this.PART_Button_Click);
            }
            this.PART_Popup = this.GetTemplateChild("PART_Popup") as Popup;
            if (this.PART_Popup != null)
            {
                this.PART_Popup.Closed -= new EventHandler(this.PART_Popup_Closed);
                this.PART_Popup.Closed += new EventHandler(this.PART_Popup_Closed);
            }
            this.PART_Calendar = this.GetTemplateChild("PART_Calendar") as TCalendar;
            if (this.PART_Calendar != null)
            {
                // The method-group delegate and the explicit EventHandler delegate compare equal,
                // so the removal finds an earlier subscription.
                this.PART_Calendar.TCalendarCloseHandler -= this.PART_Calendar_TCalendarCloseHandler;
                this.PART_Calendar.TCalendarCloseHandler += new EventHandler(this.PART_Calendar_TCalendarCloseHandler);
                this.PART_Calendar.PreviewMouseUp -= new MouseButtonEventHandler(PART_Calendar_PreviewMouseUp);
                this.PART_Calendar.PreviewMouseUp += new MouseButtonEventHandler(PART_Calendar_PreviewMouseUp);

                // Value and blackouts are pushed here because change callbacks that ran before the
                // template existed had no calendar to update. The selection is set before the
                // blackouts.
                this.InitSelectTimeHM(this.SelectTimeHM);

                this.InitBlackoutDates(this.BlackoutDateList);

                // These set TCalendar's properties. TCalendar copies them onto its panels only in
                // its own OnApplyTemplate. With any other TimeType, both panels keep their
                // Collapsed default.
                if (this.TimeType == TTimeType.HourMinute)
                {
                    this.PART_Calendar.VisibilityPanelHour = Visibility.Visible;
                    this.PART_Calendar.VisibilityPaneMinute = Visibility.Visible;
                }
                else if (this.TimeType == TTimeType.Hour)
                {
                    this.PART_Calendar.VisibilityPanelHour = Visibility.Visible;
                }
            }

            // Runs the close logic once with placeholder arguments to draw the initial text and
            // sync the calendar. The handler never reads its arguments.
            this.PART_Popup_Closed(null, null);
        }

        /// <summary>
        /// Releases the mouse capture a CalendarItem keeps after a day is clicked, so the next
        /// click, such as on OK, reaches its target instead of only ending the capture.
        /// </summary>
        private void PART_Calendar_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }

        #region 初始化选择的时间
        /// <summary>
        /// Sets only the calendar's date and its stored hour and minute. The calendar's text boxes
        /// show the new numbers after UpdateHourMinute, which PART_Popup_Closed calls.
        /// </summary>
        public void InitSelectTimeHM(DateTime dt)
        {
            if (this.PART_Calendar != null)
            {
                this.PART_Calendar.SelectedDate = dt;
                this.PART_Calendar.OriginalHour = dt.Hour;
                this.PART_Calendar.OriginalMinute = dt.Minute;
            }
        }
        #endregion

        #region 初始化不可选的时间段
        public void InitBlackoutDates(List<CalendarDateRange> list)
        {
            if (this.PART_Calendar != null)
            {
                // Clearing first makes the list replace the earlier ranges rather than add to
                // them. A direct call with null or an empty list therefore clears all blackouts,
                // unlike the property callback, which skips such lists.
                this.PART_Calendar.BlackoutDates.Clear();
            }
            if ((list != null) && list.Count > 0 && this.PART_Calendar != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    this.PART_Calendar.BlackoutDates.Add(list[i]);
                }
            }
 
        }
        #endregion

        #region PART_Popup_Closed
        /// <summary>
        /// 在选择后关闭判断更改数据时间并触发
        /// </summary>
        private void PART_Popup_Closed(object sender, System.EventArgs e)
        {
            // PART_Button is used below without a check, so the template must supply it whenever
            // the text block and calendar exist.
            if (this.PART_TextBlock != null && this.PART_Calendar != null)
            {
                // Resetting the calendar from SelectTimeHM discards a date or time picked without
                // pressing OK.
                this.PART_Calendar.SelectedDate = this.SelectTimeHM.Date;
                this.PART_Calendar.OriginalHour = this.SelectTimeHM.Hour;
                this.PART_Calendar.OriginalMinute = this.SelectTimeHM.Minute;
                this.PART_Calendar.UpdateHourMinute();
                this.PART_TextBlock.Text = this.SelectTimeHM.ToString(TimeFormatString);
                this.SelectTimeString = this.PART_TextBlock.Text;
                // Turns the button back on after PART_Button_Click disabled it on opening.
                this.PART_Button.IsHitTestVisible = true;
            }
        }
        #endregion

        #region PART_Calendar_TCalendarCloseHandler
        /// <summary>
        /// Commits the calendar's choice to SelectTimeHM. If no date is selected, the committed
        /// date is reused. For Hour, hour 14 gives "14:00:00" after the date. For HourMinute, both
        /// fields are kept. For any other type, the time becomes midnight. The assignment also runs
        /// SelectTimeHMPropertyChanged.
        /// </summary>
        private void PART_Calendar_TCalendarCloseHandler(object sender, System.EventArgs e)
        {
            if (this.PART_Popup != null)
            {
                // Builds text such as "... 9:5:00" for hour 9 and minute 5, which
                // Convert.ToDateTime parses with the current culture. An empty SelectedDate
                // keeps the committed date.
                if (this.TimeType == TTimeType.HourMinute)
                {
                    this.SelectTimeHM = Convert.ToDateTime(PART_Calendar.SelectedDate.GetValueOrDefault(this.SelectTimeHM.Date).ToString("yyyy-MM-dd ") + PART_Calendar.OriginalHour + ":" + PART_Calendar.OriginalMinute + ":00");
                }
                else if (this.TimeType == TTimeType.Hour)
                {
                    this.SelectTimeHM = Convert.ToDateTime(PART_Calendar.SelectedDate.GetValueOrDefault(this.SelectTimeHM.Date).ToString("yyyy-MM-dd ") + PART_Calendar.OriginalHour + ":00:00");
                }
                else
                {
                    this.SelectTimeHM = Convert.ToDateTime(PART_Calendar.SelectedDate.GetValueOrDefault(this.SelectTimeHM.Date).ToString("yyyy-MM-dd ") + "00:00:00");
                }
                // Opening and then closing guarantees a real open-to-closed change, so Closed
                // fires and PART_Popup_Closed redraws the text whatever state the popup was in.
                this.PART_Popup.IsOpen = true;
                this.PART_Popup.IsOpen = false;
            }
        }
        #endregion

        /// <summary>
        /// Toggles the popup. While it is open, the button ignores hit testing, so it cannot toggle
        /// again until PART_Popup_Closed turns hit testing back on.
        /// </summary>
        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.PART_Popup != null)
            {
                this.PART_Popup.IsOpen = !this.PART_Popup.IsOpen;
                PART_Button.IsHitTestVisible = false;
            }
        }
        #endregion
    }
}
