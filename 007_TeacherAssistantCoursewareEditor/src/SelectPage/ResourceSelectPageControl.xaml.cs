/*
 * Shows numbered pages in groups of ButtonCount radio buttons (three by default), with
 * previous/next arrows to move between groups and a text box plus confirm button to jump to a
 * typed page. Total and ButtonCount define the groups. InitButtons works out MaxIndex, resets
 * CurrentIndex to the first group and calls SetButton, which rebuilds the radio buttons for the
 * current group. Each page choice (a button click, a group move or a confirmed entry) ends in
 * RaiseButtonClickEvent. That bubbles ButtonClick with the page number string as the event source
 * and clears the text box. The remaining handlers keep the text box to digits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Controls;
using System.Text.RegularExpressions;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.SelectPage
{
    /// <summary>
    /// ResourceSelectPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceSelectPageControl : UserControl
    {
        /// <summary>
        /// Matches whole strings of ASCII digits 0–9, and also the empty string.
        /// </summary>
        private Regex re = new Regex(@"^[0-9]*$");

        /// <summary>
        /// 页面初始化
        /// </summary>
        public ResourceSelectPageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Optional callback run at the start of each confirm press, before the typed page is
        /// checked, so it runs even when the input is then rejected.
        /// </summary>
        public Action DoConfirmButton_UserDataLog;

        /// <summary>
        /// Builds the buttons once the control is loaded; later changes to Total rebuild them
        /// through TotalPropertyChangedCallback.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitButtons();
        }

        #region Props

        public System.Windows.Visibility NaviVisibility
        {
            get { return (System.Windows.Visibility)GetValue(NaviVisibilityProperty); }
            set { SetValue(NaviVisibilityProperty, value); }
        }

        public static readonly DependencyProperty NaviVisibilityProperty =
          DependencyProperty.Register("NaviVisibility", typeof(System.Windows.Visibility), typeof(ResourceSelectPageControl), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>标题按键点击路由事件</summary>
        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }
        /// <summary>
        /// Bubbling routed event, so an ancestor element can handle ButtonClick without subscribing
        /// to this control directly.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent =
            EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ResourceSelectPageControl));

        /// <summary>
        /// The page number travels as the Source of the RoutedEventArgs, so handlers read it there
        /// as a string. The text box is cleared after every raise, including raises from page
        /// buttons that never used it.
        /// </summary>
        private void RaiseButtonClickEvent(string str)
        {
            RoutedEventArgs args = new RoutedEventArgs(ResourceSelectPageControl.ButtonClickEvent, str);
            base.RaiseEvent(args);

            textBox.Clear();
        }


        /// <summary>
        /// Number of pages, defaulting to 1; each change re-runs InitButtons, which returns the
        /// view to the first group.
        /// </summary>
        public int Total
        {
            get { return (int)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }

        public static readonly DependencyProperty TotalProperty =
           DependencyProperty.Register("Total", typeof(int), typeof(ResourceSelectPageControl), new PropertyMetadata(1, TotalPropertyChangedCallback));

        /// <summary>
        /// Static callback shared by all instances; d is the control whose Total changed.
        /// </summary>
        public static void TotalPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ResourceSelectPageControl control = d as ResourceSelectPageControl;
            control.InitButtons();
        }

        /// <summary>
        /// Pages per group. It has no change callback, so a new value only shows up on the next
        /// InitButtons or SetButton.
        /// </summary>
        public int ButtonCount
        {
            get { return (int)GetValue(ButtonCountProperty); }
            set { SetValue(ButtonCountProperty, value); }
        }

        public static readonly DependencyProperty ButtonCountProperty =
           DependencyProperty.Register("ButtonCount", typeof(int), typeof(ResourceSelectPageControl), new PropertyMetadata(3));

        /// <summary>
        /// 当前下标
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// 最大下标
        /// </summary>
        public int MaxIndex { get; set; }


        #endregion


        /// <summary>
        /// 初始化按键
        /// </summary>
        public void InitButtons()
        {
            //当前按键组的下标  是从1开始计数
            if (Total <= 0)
            {
                // Clamps to at least one page. Assigning Total fires TotalPropertyChangedCallback,
                // which runs InitButtons again with the clamped value before this call carries on.
                Total = 1;
            }
            // CurrentIndex counts groups, not pages, so each rebuild starts at the group holding
            // pages 1..ButtonCount.
            CurrentIndex = 1;
            //最大的下标
            if (Total % ButtonCount == 0)
            {
                MaxIndex = Total / ButtonCount;
            }
            else
            {
                // MaxIndex is the group count rounded up: Total 10 with ButtonCount 3 gives 10 / 3
                // + 1 = 4 groups, the last holding page 10 alone.
                MaxIndex = Total / ButtonCount + 1;
            }

            // With a single group there is nothing to page through, so both arrows are hidden.
            if (Total <= ButtonCount)
            {
                pre.Visibility = Visibility.Collapsed;
                next.Visibility = Visibility.Collapsed;
            }
            else
            {
                pre.Visibility = Visibility.Visible;
                next.Visibility = Visibility.Visible;
            }
            
            SetButton(0);
            SetButtonChecked(0);
        }

        /// <summary>
        /// Checks the button at a zero-based position in the current group. The buttons share one
        /// panel and set no GroupName, so checking one clears the previous selection.
        /// </summary>
        private void SetButtonChecked(int index)
        {
            if (this.buttonCollection.Children == null)
            {
                return;
            }
            (this.buttonCollection.Children[index] as RadioButton).IsChecked = true;
        }

        /// <summary>
        /// 按键设置
        /// </summary>
        /// <param name="selectIndex"></param>
        public void SetButton(int selectIndex = 0)
        {

            // Both arrows start enabled, so each branch below only disables the one that applies.
            next.IsEnabled = true;
            pre.IsEnabled = true;
            //按键的数量
            int buttonNumber = ButtonCount;
            if (Total <= ButtonCount)//小于等于只显示一页
            {
                buttonNumber = Total;
                next.Visibility = System.Windows.Visibility.Collapsed;
                pre.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (CurrentIndex == MaxIndex)
            {
                // The last group holds the remainder: Total 10, ButtonCount 3 and CurrentIndex 4
                // give 10 - 3 × 3 = 1 button.
                buttonNumber = Total - ButtonCount * (CurrentIndex - 1);
                next.IsEnabled = false;
            }
            else if (CurrentIndex == 1)
            {
                pre.IsEnabled = false;
            }
            else
            {
                next.IsEnabled = true;
                pre.IsEnabled = true;
            }
            // Old buttons are dropped and new ones created on every call, each with its own Click
            // handler.
            buttonCollection.Children.Clear();
            for (int i = 1; i <= buttonNumber; i++)
            {
                RadioButton btn = new RadioButton();
                // TryFindResource yields null when the key is not in scope, which leaves the
                // default RadioButton look.
                btn.Style = this.TryFindResource("TYEditor_RadioButtonStyle") as System.Windows.Style;
                // Page number of the i-th button: group 2 with ButtonCount 3 shows 4, 5 and 6.
                // Content is an int, and ToString turns it into the event's string.
                btn.Content = (CurrentIndex - 1) * ButtonCount + i;
                btn.Margin = new Thickness(0, 0, 2, 0);
                btn.Click += new System.Windows.RoutedEventHandler(SelectButton_Click);
                this.buttonCollection.Children.Add(btn);
            }
            // selectIndex is a zero-based button position within the group, not a page number.
            SetButtonChecked(selectIndex);
        }

        /// <summary>
        /// Raises the clicked button's page number; the group shown and its selection stay as they
        /// are.
        /// </summary>
        private void SelectButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string str = (sender as RadioButton).Content.ToString();
            if (!string.IsNullOrWhiteSpace(str))
            {
                RaiseButtonClickEvent(str);
            }
        }


        /// <summary>
        /// 上一组页码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pre3PageButtonClick(object sender, RoutedEventArgs e)
        {
            // At the first group the index stays 1, yet the group is still rebuilt and page 1 is
            // raised again.
            if (CurrentIndex <= 1)
            {
                CurrentIndex = 1;
            }
            else
            {
                CurrentIndex -= 1;
            }

            this.SetButton(0);
            this.next.IsEnabled = true;
            if (CurrentIndex == 1)
            {
                this.pre.IsEnabled = false;
            }

            // After the rebuild the first button holds the first page of the new group, and that
            // page is raised as the selection.
            string str = "1";
            if (this.buttonCollection.Children != null)
            {
                str = (this.buttonCollection.Children[0] as RadioButton).Content.ToString();
            }
            if (!string.IsNullOrWhiteSpace(str))
            {
                RaiseButtonClickEvent(str);
            }
        }

        /// <summary>
        /// At the last group CurrentIndex stays where it is, but the rebuild still runs and the
        /// first page of that last group is raised.
        /// </summary>
        private void Next3PageButtonClick(object sender, RoutedEventArgs e)
        {
            //判断按钮在哪
            if (CurrentIndex >= MaxIndex)
            {
                next.IsEnabled = false;
            }
            else
            {
                CurrentIndex += 1;
            }

            this.SetButton(0);
            this.pre.IsEnabled = true;
            string str = "1";
            if (this.buttonCollection.Children != null)
            {
                str = (this.buttonCollection.Children[0] as RadioButton).Content.ToString();
            }
            if (!string.IsNullOrWhiteSpace(str))
            {
                RaiseButtonClickEvent(str);
            }
        }

        /// <summary>
        /// Checks the typed page, raises it, then moves the view to the group that contains it with
        /// that page's button checked.
        /// </summary>
        private void ConfirmButton_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.DoConfirmButton_UserDataLog != null)//记录用户操作日志
            {
                this.DoConfirmButton_UserDataLog();
            }

            int index = 0;
            // Text that fails to parse, such as an empty box or digits beyond int range, leaves
            // index 0 and is rejected below.
            int.TryParse(textBox.Text, out index);
            if (index <= 0 || index > Total)
            {
                textBox.Clear();
                LocalMessageBoxShow.Show("页码错误", "您输入的页码不在范围内，请重新输入！");
                return;
            }

            // Raising also clears the text box, before the view moves.
            RaiseButtonClickEvent(index.ToString());
            if (index % ButtonCount == 0)
            {
                CurrentIndex = index / ButtonCount;
            }
            else
            {
                // Group holding the page, counted from 1: page 7 with ButtonCount 3 gives 7 / 3 +
                // 1 = 3, and page 6 gives 6 / 3 = 2.
                CurrentIndex = (index / ButtonCount) + 1;
            }
            // Zero-based position inside that group: page 7 in group 3 gives 7 - 2 × 3 - 1 = 0,
            // the first button.
            int buttonIndex = index - (CurrentIndex - 1) * ButtonCount - 1;
            // Positions outside 0..3 fall back to checking the first button of the group.
            if (buttonIndex < 0 || buttonIndex > 3)
            {
                this.SetButton(0);
                return;
            }
            this.SetButton(buttonIndex);
        }

        //只输入数字
        private void txtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any non-digit in the composed text cancels the input.
            if (!re.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }



        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The confirm button is visible only while the text box holds focus.
            ConfirmButton.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ConfirmButton.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 屏蔽粘贴中的非数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste goes through only for string data made entirely of digits. Non-text data and
            // empty strings cancel it.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string text = (String)e.DataObject.GetData(typeof(String));
                if (!isNumberic(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }


        /// <summary>
        /// 屏蔽空格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space is blocked at the key level, apart from the text-input filters.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// 屏蔽非数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Unlike the regex filter, isNumberic rejects empty text and accepts any Unicode
            // decimal digit through Char.IsDigit, not only 0–9.
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// True only for a non-empty string in which every character is a decimal digit; null or
        /// empty gives false.
        /// </summary>
        private bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
