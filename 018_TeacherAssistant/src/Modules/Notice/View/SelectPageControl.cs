/*
 * Paging bar: shows page-number radio buttons in groups of ButtonCount pages, with first/last
 * buttons, previous/next-group buttons and a box for typing a page to jump to. Total and
 * ButtonCount are dependency properties. Changing Total, or flipping IsRefresh, rebuilds the bar
 * through InitButtons, which works out MaxIndex (the group count) and calls SetButton to draw the
 * group that CurrentIndex points at. CurrentIndex is a 1-based group number, not a page number,
 * and each navigation handler updates it before calling SetButton. Page changes are reported as
 * the bubbling ButtonClick routed event, which carries the chosen page number as a string; SetPage
 * moves the display without raising it.
 */
namespace TeacherAssistant.Modules.Notice.View
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Text.RegularExpressions;
    using Update;

    /// <summary>
    /// SelectPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPageControl : UserControl
    {
        /// <summary>
        /// 实例化控件并初始化
        /// </summary>
        public SelectPageControl()
        {
            InitializeComponent();
            // InitButtons runs right after InitializeComponent because it uses the named buttons
            // and buttonCollection that the XAML creates.
            InitButtons();
        }

        /// <summary>
        /// Matches strings made only of ASCII digits, including the empty string;
        /// txtValue_PreviewTextInput uses it to reject any other typed text.
        /// </summary>
        Regex re = new Regex("^[0-9]*$"); 

        #region fun

        /// <summary>
        /// 初始化按钮显示
        /// </summary>
        public void InitButtons()
        {
            // A Total below 1 is raised to 1, so there is always at least one page button.
            // Assigning Total here fires TotalPropertyChangedCallback, which re-enters InitButtons
            // once with Total already 1 before this run carries on.
            if (Total <= 0)
            {
                Total = 1;
            }

            CurrentIndex = 1; //初始第一页
 
            // MaxIndex is the number of groups, which is Total divided by ButtonCount and rounded
            // up: Total 23 with ButtonCount 10 gives 3, and Total 20 gives 2.
            if (Total % ButtonCount == 0)
            {
                MaxIndex = Total / ButtonCount;
            }
            else
            {
                MaxIndex = Total / ButtonCount + 1;
            }
           
            // When every page fits in one group, the first/last and group navigation buttons are
            // hidden; SetButton still sets their enabled state, but they stay out of sight.
            if (Total <= ButtonCount)
            {
                pre.Visibility = Visibility.Hidden;
                next.Visibility = Visibility.Hidden;
                first.Visibility = Visibility.Hidden;
                final.Visibility = Visibility.Hidden;
            }
            else
            {
                pre.Visibility = Visibility.Visible;
                next.Visibility = Visibility.Visible;
                first.Visibility = Visibility.Visible;
                final.Visibility = Visibility.Visible;
            }
            // Draws group 1 with its first button checked, because selectIndex defaults to 0.
            SetButton();
        }

        #region 选中按钮样式

        /// <summary>
        /// 选中按钮样式
        /// </summary>
        /// <param name="index"></param>
        private void SetButtonChecked(int index)
        {
            // Turns a page number into a slot within the current group: 0 maps to slot 0, page 23
            // with ButtonCount 10 maps to slot 2, and page 20 maps to slot 9. The slot indexes
            // buttonCollection, so the page must belong to the group SetButton has just drawn.
            int i = 0;
            if (index != 0)
            {
                if (index % ButtonCount == 0)
                {
                    i = ButtonCount - 1;
                }
                else
                {
                    i = index % ButtonCount - 1;
                }
            }
            if (buttonCollection.Children != null)
            {//给当前选择的面加回样式
                (buttonCollection.Children[i] as RadioButton).IsChecked = true;
            }
        }

        #endregion fun

        #endregion

        #region event

        /// <summary>
        /// 页码选择事件
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectPageControl));

        /// <summary>
        /// 页码选择事件
        /// </summary>
        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }

        /// <summary>
        /// 触发页面选择事件
        /// </summary>
        /// <param name="str">事件参数，当前跳转页</param>
        private void RaiseButtonClickEvent(string str)
        {
            // The page number string is passed as the source of the args, so that is where a
            // handler finds the target page. The jump box is cleared after every raise, whichever
            // control started it.
            RoutedEventArgs args = new RoutedEventArgs(ButtonClickEvent, str);
            RaiseEvent(args);
            textBox.Clear();
        }

        #endregion

        #region property

        /// <summary>
        /// 控件总页数
        /// </summary>
        public static readonly DependencyProperty TotalProperty = DependencyProperty.Register("Total", typeof(int), typeof(SelectPageControl), new PropertyMetadata(1, new PropertyChangedCallback(TotalPropertyChangedCallback)));

        /// <summary>
        /// 是否需要添加按钮子项
        /// </summary>
        public static readonly DependencyProperty IsRefreshProperty = DependencyProperty.Register("IsRefresh", typeof(bool), typeof(SelectPageControl), new PropertyMetadata(false, new PropertyChangedCallback(IsRefreshPropertyChangedCallback)));

        /// <summary>
        /// 控件条数
        /// </summary>
        public static readonly DependencyProperty ButtonCountProperty = DependencyProperty.Register("ButtonCount", typeof(int), typeof(SelectPageControl), new PropertyMetadata(10));

        /// <summary>
        /// 控件总页数
        /// </summary>
        public int Total
        {
            get { return (int)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }

        /// <summary>
        /// 控件总页数实现
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void TotalPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any change of Total rebuilds the bar from group 1, so the previous selection is
            // lost.
            SelectPageControl control = d as SelectPageControl;
            control.InitButtons();
        }


        /// <summary>
        /// 是否需要添加按钮子项
        /// </summary>
        public bool IsRefresh
        {
            get { return (bool)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }

        /// <summary>
        /// 是否需要添加按钮子项的实现
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IsRefreshPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change of value reaches this callback, so setting IsRefresh to the value it
            // already holds does nothing. Each flip rebuilds the bar and reports page 1 as
            // selected.
            SelectPageControl control = d as SelectPageControl;
            control.InitButtons();
            control.RaiseButtonClickEvent("1");
        }

        /// <summary>
        /// 控件条数
        /// </summary>
        public int ButtonCount
        {
            get { return (int)GetValue(ButtonCountProperty); }
            set { SetValue(ButtonCountProperty, value); }
        }

        /// <summary>
        /// 1-based number of the group currently drawn. It is a plain field, so assigning it
        /// redraws nothing until SetButton runs.
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// 控件当前显示的组别
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }

        /// <summary>
        /// Number of groups, set by InitButtons from Total and ButtonCount.
        /// </summary>
        private int _maxIndex;

        /// <summary>
        /// 控件当前显示的组别最大序号
        /// </summary>
        public int MaxIndex
        {
            get { return _maxIndex; }
            set { _maxIndex = value; }
        }

        #endregion
        #region event handler

        /// <summary>
        /// 设置页码显示
        /// </summary>
        /// <param name="selectIndex">选中的页码</param>
        /// <param name="setType">页码的计算方式</param>
        public void SetButton(int selectIndex = 0, int setType = 0)
        {
            // With setType 0 the page is derived from CurrentIndex, MaxIndex and selectIndex; the
            // defaults (selectIndex 0, group 1) give 0. With setType 1, selectIndex is taken as an
            // absolute page number.
            int tempSelectIndex;
            if (setType == 0)
            {
                tempSelectIndex = (CurrentIndex - 1) * MaxIndex + selectIndex;
            }
            else
            {
                tempSelectIndex = selectIndex;
            }
            // First is disabled at page 1 or below, and final is disabled at page Total; any other
            // page enables both.
            if (tempSelectIndex <= 1)
            {
                first.IsEnabled = false;
                final.IsEnabled = true;
            }
            else if (tempSelectIndex == Total)
            {
                final.IsEnabled = false;
                first.IsEnabled = true;
            }
            else
            {
                first.IsEnabled = true;
                final.IsEnabled = true;
            }
            next.IsEnabled = true;
            pre.IsEnabled = true;
            // secondCount is how many page buttons this group gets. It is all of Total when
            // everything fits in one group, otherwise ButtonCount, except for the last group,
            // which gets the remainder: Total 23, ButtonCount 10 and CurrentIndex 3 give 23 - 20 =
            // 3 buttons.
            int secondCount = ButtonCount;
            if (Total <= ButtonCount)
            {
                secondCount = Total;
            }
            else
            {
                if (CurrentIndex == MaxIndex)
                {//最后一行
                    // The last group disables next; the first group, tested next, disables pre.
                    secondCount = Total - ButtonCount * (CurrentIndex - 1);
                    next.IsEnabled = false;
                }
                else if (CurrentIndex == 1)
                {//第一行
                    pre.IsEnabled = false;
                }
                else
                {//中间行
                    next.IsEnabled = true;
                    pre.IsEnabled = true;
                }
            }
            //清空之前的按钮
            buttonCollection.Children.Clear();
            //添加新的按钮
            for (int j = 1; j <= secondCount; j++)
            {
                // Buttons are recreated on every call, and each new one gets its own Click
                // handler. Labels start at (CurrentIndex - 1) * ButtonCount + 1, so group 3 with
                // ButtonCount 10 shows 21, 22 and 23.
                RadioButton pageButton = new RadioButton();
                pageButton.Style = (Style)this.TryFindResource("RadioButtonStyle");
                pageButton.Content = (CurrentIndex - 1) * ButtonCount + j;
                pageButton.Margin = new Thickness(0, 0, 3, 0);
                pageButton.Click += new RoutedEventHandler(PageButton_Click);
                buttonCollection.Children.Add(pageButton);
            }
            // Checking comes after the rebuild because the old buttons have just been removed.
            SetButtonChecked(selectIndex);
        }
        
        /// <summary>
        /// 按钮组中子项按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageButton_Click(object sender, RoutedEventArgs e)
        {
            // Content holds the page number as an int, so ToString gives the text that is compared
            // with "1" and Total and then raised.
            string str = (sender as RadioButton).Content.ToString();
            if (str.Equals("1"))
            {
                first.IsEnabled = false;
                final.IsEnabled = true;
            }
            else if (str.Equals(Total.ToString()))
            {
                final.IsEnabled = false;
                first.IsEnabled = true;
            }
            else
            {
                first.IsEnabled = true;
                final.IsEnabled = true;
            }
            RaiseButtonClickEvent(str);
        }

      

        /// <summary>
        /// 跳转到首页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // SetButton(0, 1) treats 0 as an absolute page, which keeps first disabled and checks
            // slot 0, the button for page 1.
            first.IsEnabled = false;
            CurrentIndex = 1;
            RaiseButtonClickEvent("1");
            SetButton(0, 1);
        }

        /// <summary>
        /// 跳转到尾页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FinalButton_Click(object sender, RoutedEventArgs e)
        {
            // Raising Total to 1 here also reruns InitButtons, before CurrentIndex is moved to the
            // last group.
            if (Total <= 0)
            {
                Total = 1;
            }
            final.IsEnabled = false;
            CurrentIndex = MaxIndex;
            RaiseButtonClickEvent(Total.ToString());
            // Checks the slot of the last page; for example, page 23 with ButtonCount 10 is slot 2
            // of group 3.
            SetButton(Total, 1);
        }

        /// <summary>
        /// 跳转到指定页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int page = 0;
            // TryParse leaves page at 0 for empty, non-numeric or overflowing text, so such input
            // ends in the out-of-range message.
            Int32.TryParse(textBox.Text, out page);
            if (page <= 0 || page > Total)
            {
                textBox.Clear();
                LocalMessageBoxShow.Show("页码错误", "页码超出范围，请重新输入！",false);
            }
            else
            {
                if (page > Total)
                {
                    return;
                }
                else
                {
                    // The target group is page / ButtonCount rounded up: page 20 with ButtonCount
                    // 10 is group 2, and page 21 is group 3.
                    if (page % ButtonCount == 0)
                    {
                        CurrentIndex = page / ButtonCount;
                    }
                    else
                    {
                        CurrentIndex = page / ButtonCount + 1;
                    }
                    // The bar is redrawn on the new group first and the page is reported
                    // afterwards; RaiseButtonClickEvent also clears the typed text.
                    SetButton(page, 1);
                    RaiseButtonClickEvent(page.ToString());
                }
            }
        }

        /// <summary>
        /// 设置当前页
        /// </summary>
        /// <param name="page"></param>
        public void SetPage(int page)
        {
            // Uses the same range check and group calculation as the jump box, but raises no
            // ButtonClick, so the display moves without a page-change notification.
            if (page <= 0 || page > Total)
            {
                textBox.Clear();
                LocalMessageBoxShow.Show("页码错误","您输入的页码不在范围内，请重新输入！",false);
            }
            else
            {
                if (page > Total)
                {
                    return;
                }
                else
                {
                    if (page % ButtonCount == 0)
                    {
                        CurrentIndex = page / ButtonCount;
                    }
                    else
                    {
                        CurrentIndex = page / ButtonCount + 1;
                    }
                    SetButton(page, 1);
                }
            }
        }


        /// <summary>
        /// 前五页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pre5PageButtonClick(object sender, RoutedEventArgs e)
        {
            // Steps back one group, never below group 1, then reports the first page of the new
            // group; going back to group 2 with ButtonCount 10 reports 11.
            if (CurrentIndex <= 1)
            {
                CurrentIndex = 1;
            }
            else
            {
                CurrentIndex -= 1;
            }
            SetButton();
            next.IsEnabled = true;
            if (CurrentIndex == 1)
            {
                pre.IsEnabled = false;
            }
            string obj;
            if (buttonCollection.Children == null)
            {
                obj = "1";
            }
            else
            {
                obj = (buttonCollection.Children[0] as RadioButton).Content.ToString();
            }
            RaiseButtonClickEvent(obj);
        }

        /// <summary>
        /// 后五页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Next5PageButtonClick(object sender, RoutedEventArgs e)
        {
            // At the last group, CurrentIndex stays put and next is disabled, yet the group is
            // still redrawn and its first page reported again.
            if (CurrentIndex >= MaxIndex)
            {
                next.IsEnabled = false;
            }
            else
            {
                CurrentIndex += 1;
            }
            SetButton();
            string obj;
            if (buttonCollection.Children == null)
            {
                obj = "1";
            }
            else
            {
                // Reports the lowest page of the group now drawn, for example 21 after moving to
                // group 3 with ButtonCount 10.
                obj = (buttonCollection.Children[0] as RadioButton).Content.ToString();
            }
            pre.IsEnabled = true;
            RaiseButtonClickEvent(obj);
        }

        /// <summary>
        /// 控制用户只能输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any non-digit is swallowed by marking the event handled.
            if (!re.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The confirm button is visible only while the jump box has focus.
            ConfirmButton.Visibility = Visibility.Hidden;
        }

        private void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ConfirmButton.Visibility = Visibility.Visible;
        }
        #endregion

        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste without plain text, or with any non-digit character, is cancelled, so
            // pasting cannot get past the typing filters.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!isNumberic(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }

        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked at key-down, separately from the text-input filters.
            if (e.Key == Key.Space) e.Handled = true;
        }

        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Char.IsDigit accepts any Unicode decimal digit, unlike the ASCII-only regex above; a
            // page typed in non-ASCII digits then fails TryParse and gets the out-of-range
            // message.
            if (!isNumberic(e.Text)) {
                e.Handled = true;
            }else
            e.Handled = false;
        }

        private bool isNumberic(string _string)
        {
            // Null or empty text does not count as a number here; otherwise every character must
            // be a decimal digit.
            if (string.IsNullOrEmpty(_string)) return false;
            foreach (Char c in _string)
            {
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }
    }
}
