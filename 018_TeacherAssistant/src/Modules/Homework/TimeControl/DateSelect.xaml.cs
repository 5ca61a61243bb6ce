/*
 * Provides a month-labelled date picker. A button toggles a popup calendar, and a mouse-up while a
 * CalendarItem holds mouse capture closes it, copies the calendar's selection into SelectDateDay
 * and raises the bubbling DateTimeChange event with the date held when the popup opened. Assigning
 * CanSelectTimeList rebuilds the calendar's blackout ranges so that only the listed days stay
 * selectable, first moving the selection onto an allowed day. SelectDateDay and the calendar stay
 * in step through the property-changed callback, which also rewrites the button caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit.Core.Input;
using System.Windows.Controls;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.Homework.TimeControl
{
    #region 带remark选中天的控件
    public partial class DateSelect : UserControl
    {
        /// <summary>
        ///     当前选中的月份
        /// </summary>
        private int monthInt;
        /// <summary>
        /// Wraps the routed DateTimeChangeEvent as a CLR event; because the event bubbles, handlers
        /// can also be attached on ancestor elements.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<DateTime> DateTimeChange
        {
            add { this.AddHandler(DateTimeChangeEvent, value); }
            remove { this.RemoveHandler(DateTimeChangeEvent, value); }
        }
        /// <summary>
        ///     元素值变更事件(用于外部激活)
        /// </summary>
        public static readonly RoutedEvent DateTimeChangeEvent =
            EventManager.RegisterRoutedEvent("DateTimeChange", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<DateTime>), typeof(DateSelect));
        public DateTime SelectDateDay
        {
            get { return (DateTime)GetValue(SelectDateDayProperty); }
            set { SetValue(SelectDateDayProperty, value); }
        }
        public static readonly DependencyProperty SelectDateDayProperty =
            DependencyProperty.Register("SelectDateDay", typeof(DateTime), typeof(DateSelect),
                new PropertyMetadata(OnSelectDateDayPropertyChanged));
        /// <summary>
        ///     时间控件选中时间
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSelectDateDayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                DateSelect source = d as DateSelect;
                DateTime newValue = (DateTime)e.NewValue;
                // Copies the new date into the calendar and shows its year and month on the
                // button, so setting the property from code or a binding updates the visible
                // control.
                source.PART_Calendar.SelectedDate = newValue;
                source.PART_Button.Content = newValue.ToString("yyyy年MM月");
            }
            catch (Exception ex)
            {
                // Any failure is logged with the value being set instead of reaching the setter's
                // caller.
                Log.Error(e.NewValue);
                Log.Error("设置选中时间出错" + ex.Message);
            }
        }
        /// <summary>
        ///     弹出前的选中时间
        /// </summary>
        private DateTime oldDateDay;
        /// <summary>
        ///     数据源列表
        /// </summary>
        public List<DateTime> CanSelectTimeList
        {
            get { return (List<DateTime>)GetValue(CanSelectTimeListProperty); }
            set { SetValue(CanSelectTimeListProperty, value); }
        }
        /// <summary>
        /// Only assigning a new list instance triggers the blackout rebuild; changing the contents
        /// of the same list does not.
        /// </summary>
        public static readonly DependencyProperty CanSelectTimeListProperty = DependencyProperty.Register(
            "CanSelectTimeList", typeof(List<DateTime>), typeof(DateSelect),
            new PropertyMetadata(OnCanSelectTimeListPropertyChanged));
        /// <summary>
        ///     月份转换集合
        /// </summary>
        Dictionary<string, List<int>> dicMonthEnable = null;
        /// <summary>
        ///     数据转换(将某年某月特定日期范围设置为灰色禁用)
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnCanSelectTimeListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateSelect source = d as DateSelect;
            // InitDayBlackoutDates sorts the caller's list in place.
            source.InitDayBlackoutDates((List<DateTime>)e.NewValue);
        }
        public DateSelect()
        {
            InitializeComponent();
            // Clicks toggle the popup, Opened records the starting date, Closed re-enables the
            // button, and calendar mouse-ups decide when a pick is complete.
            PART_Button.Click += PART_Button_Click;
            PART_Popup.Closed += PART_Popup_Closed;
            PART_Popup.Opened += PART_Popup_Opened;
            this.PART_Calendar.PreviewMouseUp += PART_Calendar_PreviewMouseUp;
        }
        /// <summary>
        ///     日期单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Calendar_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a mouse-up while a CalendarItem holds capture counts as a finished pick; other
            // mouse-ups inside the calendar leave the popup open.
            if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                PART_PopupClose();
            }
        }
        private void PART_Popup_Opened(object sender, EventArgs e)
        {
            // Stored so the change event raised on close can report the date as it was before this
            // popup session.
            oldDateDay = this.SelectDateDay;
        }
        private void PART_PopupClose()
        {
            this.PART_Popup.IsOpen = false;
            // With no calendar selection the current time is used; assigning runs the change
            // callback only when the value differs, and the caption is then rewritten regardless.
            SelectDateDay = this.PART_Calendar.SelectedDate ?? DateTime.Now;
            PART_Button.Content = SelectDateDay.ToString("yyyy年MM月");
            // Raised on every close through this path, even when the old and new dates are equal.
            var args = new RoutedPropertyChangedEventArgs<DateTime>(oldDateDay, SelectDateDay) { RoutedEvent = DateTimeChangeEvent };
            this.RaiseEvent(args);
        }
        private void PART_Popup_Closed(object sender, EventArgs e)
        {
            PART_Button.IsHitTestVisible = true;
        }
        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("KHZY-PC008");
            if (PART_Popup != null)
            {
                PART_Popup.IsOpen = !PART_Popup.IsOpen;
                // The button takes no hits while the popup is open; PART_Popup_Closed turns hit
                // testing back on whichever way the popup closed.
                this.PART_Button.IsHitTestVisible = false;
            }
        }
        /// <summary>
        /// 初始化日历黑色时间段(注意 不包含选中时间的话 按钮文本框都会为空 )
        /// </summary>
        /// <param name="dateTimeList"></param>
        public void InitDayBlackoutDates(List<DateTime> dateTimeList)
        {

            // A null list leaves the existing blackout ranges untouched.
            if (dateTimeList == null) return;
            List<CalendarDateRange> range = new List<CalendarDateRange>();
            try
            {
                // Sorting is required because the loop below derives gaps from neighbouring
                // entries.
                dateTimeList.Sort();
                //如果选中时间不在组中则设置
                if (this.PART_Calendar.SelectedDate.HasValue)
                {
                    // Contains compares full DateTime values, including the time of day. A
                    // selection outside the list moves to the latest allowed date, so the new
                    // blackout ranges never cover the selected day, which Calendar refuses.
                    if (!dateTimeList.Contains(this.PART_Calendar.SelectedDate.Value))
                    {
                        PART_Calendar.SelectedDate = dateTimeList[dateTimeList.Count - 1];
                    }
                }
                if (dateTimeList != null && dateTimeList.Count > 0)
                {
                    List<DateTime> Datelist = new List<DateTime>();
                    if (dicMonthEnable == null)
                        dicMonthEnable = new Dictionary<string, List<int>>();
                    // Rebuilt from scratch on every call.
                    dicMonthEnable.Clear();
                    for (int i = 0; i <= dateTimeList.Count - 1; i++)
                    {
                        // Example: March 3, 4 and 7 give blackouts from 0001-01-01 to March 2,
                        // from March 5 to 6 and from March 8 to 3000-01-01, so only the three
                        // listed days stay clickable.
                        if (i == 0)
                        {
                            range.Add(new CalendarDateRange(Convert.ToDateTime("0001-01-01"), dateTimeList[0].AddDays(-1)));
                        }
                        else if ((dateTimeList[i].Date - dateTimeList[i - 1].Date).TotalDays > 1)
                        {
                            // A gap of more than one whole day between neighbours, with the time
                            // of day ignored, blacks out the days strictly between them;
                            // consecutive or duplicate dates add nothing.
                            range.Add(new CalendarDateRange(dateTimeList[i - 1].AddDays(1), dateTimeList[i].AddDays(-1)));
                        }
                        else if (dateTimeList[i].Year != dateTimeList[i - 1].Year && Math.Abs(dateTimeList[i].DayOfYear - dateTimeList[i - 1].DayOfYear) <= 1)
                        {
                            range.Add(new CalendarDateRange(dateTimeList[i - 1].AddDays(1), dateTimeList[i].AddDays(-1)));
                        }
                        // Maps each year, as a string, to the distinct months that hold a listed
                        // date; for example, 2023-12-30 and 2024-01-02 give "2023" with [12] and
                        // "2024" with [1].
                        if (dicMonthEnable.ContainsKey(dateTimeList[i].Year.ToString()))
                        {
                            if (!dicMonthEnable[dateTimeList[i].Year.ToString()].Contains(dateTimeList[i].Month))
                                dicMonthEnable[dateTimeList[i].Year.ToString()].Add(dateTimeList[i].Month);
                        }
                        else
                        {
                            dicMonthEnable.Add(dateTimeList[i].Year.ToString(), new List<int>() { dateTimeList[i].Month });
                        }
                    }
                    range.Add(new CalendarDateRange(dateTimeList[dateTimeList.Count - 1].AddDays(1), Convert.ToDateTime("3000-01-01")));
                }
                // With an empty list no ranges are built, so applying them clears every blackout.
                InitBlackoutDates(range);
            }
            catch (Exception e)
            {
                // On any exception, such as indexing an empty list while a date is selected, the
                // ranges built so far are still applied and the exception text is shown.
                InitBlackoutDates(range);
                MessageBox.Show(e.Message);
            }
        }
        public void InitBlackoutDates(List<CalendarDateRange> list)
        {
            // Clearing first makes each call replace the previous ranges rather than extend them;
            // a null or empty list leaves no blackouts.
            if (PART_Calendar != null)
                PART_Calendar.BlackoutDates.Clear();
            if (list != null && list.Count > 0 && PART_Calendar != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    PART_Calendar.BlackoutDates.Add(list[i]);
                }
            }
        }
    }
    #endregion
}
