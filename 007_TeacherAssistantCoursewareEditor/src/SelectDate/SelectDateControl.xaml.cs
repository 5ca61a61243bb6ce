/*
 * Year, month and day picker that is its own DataContext, so the XAML binds to the Years, Months
 * and Days lists and to the Year, Month and Day values here. InitDataViewModel fills the year and
 * month lists and four prebuilt day lists of 31, 30, 29 and 28 entries. On a selection change, the
 * handler swaps Days for the list that fits Month, using the leap-year rule for February, then
 * clamps Day to that list's last day.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.SelectDate
{
    /// <summary>
    /// SelectDateControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDateControl : UserControl, INotifyPropertyChanged
    {
        private ObservableCollection<DataModel> _years = new ObservableCollection<DataModel>();
        private ObservableCollection<DataModel> _months = new ObservableCollection<DataModel>();
        private ObservableCollection<DataModel> _days = new ObservableCollection<DataModel>();
        /// <summary>
        /// Index 0 holds 31 days, 1 holds 30, 2 holds 29 for a leap February and 3 holds 28. After
        /// construction, Days always points at one of these.
        /// </summary>
        private ObservableCollection<DataModel>[] _daysCollection = new ObservableCollection<DataModel>[4];
        private int _year = 1980;
        private int _month = 1;
        private int _day = 1;

        public SelectDateControl()
        {
            // Lists are filled and defaults set before InitializeComponent, so the bindings it
            // creates see populated data. Named elements such as DayBox are only assigned by
            // InitializeComponent, which is why the handler null-checks DayBox.
            var defaultYear = 1980;
            var defaultMonth = 1;
            var defaultDay = 1;
            DataContext = this;
            InitDataViewModel();
            Year = defaultYear;
            Month = defaultMonth;
            Day = defaultDay;
            InitializeComponent();
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A Month outside 1 to 12 returns early, leaving Days and Day unchanged.
            switch (Month)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    Days = _daysCollection[0];
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    Days = _daysCollection[1];
                    break;
                case 2:
                    // February's length depends on Year, so CalcluteDays chooses its list.
                    CalcluteDays();
                    break;
                default:
                    return;
            }
            // Day lists run from 1 without gaps, so the last item is the month's length and index
            // Day - 1 selects Day. For example, Day 31 followed by Month 4 gives a 30-item list,
            // Day becomes 30 and SelectedIndex 29. In a non-leap February it becomes 28.
            if (Days != null)
            {
                if (Day > Days[Days.Count - 1].Value)
                    Day = Days[Days.Count - 1].Value;
                if (DayBox != null)
                    DayBox.SelectedIndex = (Day - 1);
            }
        }

        /// <summary>
        /// 计算天数
        /// </summary>
        private void CalcluteDays()
        {
            // Gregorian rule: divisible by 4 but not by 100, or divisible by 400. 2000 and 2024
            // get 29 days, while 1900 and 2023 get 28.
            if ((Year % 4 == 0 && Year % 100 != 0) || Year % 400 == 0)
            {
                Days = _daysCollection[2];
            }
            else
            {
                Days = _daysCollection[3];
            }
        }

        public ObservableCollection<DataModel> Years
        {
            get
            {
                return _years;
            }
            set
            {
                _years = value;
                Notify("Years");
            }
        }

        public ObservableCollection<DataModel> Months
        {
            get
            {
                return _months;
            }
            set
            {
                _months = value;
                Notify("Months");
            }
        }

        public ObservableCollection<DataModel> Days
        {
            get
            {
                return _days;
            }
            set
            {
                // Days is swapped to another prebuilt collection rather than edited, and the
                // notification makes bound controls pick up the new list.
                _days = value;
                Notify("Days");
            }
        }

        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
                Notify("Year");
            }
        }

        public int Month
        {
            get
            {
                return _month;
            }
            set
            {
                _month = value;
                Notify("Month");
            }
        }

        public int Day
        {
            get
            {
                return _day;
            }
            set
            {
                _day = value;
                Notify("Day");
            }
        }

        private void InitDataViewModel()
        {
            Years.Clear();
            Months.Clear();
            // Years run from 1900 to the current year, read once when the control is built.
            for (var i = 1900; i <= DateTime.Now.Year; i++)
            {
                Years.Add(new DataModel() { Value = i, Show = i + "年" });
            }
            for (var i = 1; i <= 12; i++)
            {
                Months.Add(new DataModel() { Value = i, Show = i + "月" });
            }
            // Each list gets its own DataModel objects. Days 1 to 28 go into all four lists, then
            // 29, 30 and 31 are appended only to the lists long enough to hold them.
            _daysCollection[0] = new ObservableCollection<DataModel>();
            _daysCollection[1] = new ObservableCollection<DataModel>();
            _daysCollection[2] = new ObservableCollection<DataModel>();
            _daysCollection[3] = new ObservableCollection<DataModel>();
            for (var i = 1; i <= 28; i++)
            {
                _daysCollection[0].Add(new DataModel() { Value = i, Show = i + "日" });
                _daysCollection[1].Add(new DataModel() { Value = i, Show = i + "日" });
                _daysCollection[2].Add(new DataModel() { Value = i, Show = i + "日" });
                _daysCollection[3].Add(new DataModel() { Value = i, Show = i + "日" });
            }
            _daysCollection[0].Add(new DataModel() { Value = 29, Show = "29日" });
            _daysCollection[1].Add(new DataModel() { Value = 29, Show = "29日" });
            _daysCollection[2].Add(new DataModel() { Value = 29, Show = "29日" });
            _daysCollection[0].Add(new DataModel() { Value = 30, Show = "30日" });
            _daysCollection[1].Add(new DataModel() { Value = 30, Show = "30日" });
            _daysCollection[0].Add(new DataModel() { Value = 31, Show = "31日" });
            // Start on the 31-day list to match the default month of January.
            Days = _daysCollection[0];
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
