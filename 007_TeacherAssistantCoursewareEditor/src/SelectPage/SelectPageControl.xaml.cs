/*
 * Shows numbered pages in groups of ButtonCount radio buttons (ten by default), with previous/next
 * group arrows, first/final buttons that jump to page 1 and to Total, and a text box with a
 * confirm button for a typed page. CurrentIndex is the group shown, counted from 1, and MaxIndex
 * is the number of groups. InitButtons works these out; SetButton rebuilds the group's buttons,
 * enables or disables the arrows and end buttons, and checks one button. Each user navigation
 * raises the bubbling ButtonClick event with the page number string as its source, which also
 * clears the text box. SetPage moves the view without raising anything, while toggling IsRefresh
 * resets to page 1 and raises it.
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
    /// SelectPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPageControl : UserControl
    {
        /// <summary>
        /// Whole-string match for ASCII digits 0–9; the empty string also matches.
        /// </summary>
        private Regex re = new Regex(@"^[0-9]*$");

        /// <summary>
        /// 页面初始化
        /// </summary>
        public SelectPageControl()
        {
            InitializeComponent();
            // Runs with the defaults Total 1 and ButtonCount 10, so the control starts with a
            // single page-1 button. Later changes to Total rebuild it through
            // TotalPropertyChangedCallback.
            InitButtons();
        }

        /// <summary>
        /// 初始化按键
        /// </summary>
        public void InitButtons()
        {
            //当前按键组的下标  是从1开始计数
            if (Total <= 0)
            {
                // Assigning Total fires TotalPropertyChangedCallback, which re-enters InitButtons
                // with the clamped value before this call carries on.
                Total = 1;
            }
            // Groups are counted from 1; every reset returns to the group holding pages
            // 1..ButtonCount.
            CurrentIndex = 1;
            //最大的下标
            if (Total % ButtonCount == 0)
            {
                MaxIndex = Total / ButtonCount;
            }
            else
            {
                // Rounds the group count up: Total 23 with ButtonCount 10 gives 23 / 10 + 1 = 3
                // groups.
                MaxIndex = Total / ButtonCount + 1;
            }

            // With one group, the arrows and the first/final buttons are all hidden.
            if (Total <= ButtonCount)
            {
                pre.Visibility = Visibility.Collapsed;
                next.Visibility = Visibility.Collapsed;
                first.Visibility = Visibility.Collapsed;
                final.Visibility = Visibility.Collapsed;
            }
            else
            {
                pre.Visibility = Visibility.Visible;
                next.Visibility = Visibility.Visible;
                first.Visibility = Visibility.Visible;
                final.Visibility = Visibility.Visible;
            }
            //当没有选中按键时  默认选中第一页的第一个
            SetButton(0, 0);
        }

        /// <summary>
        /// Takes a page number, not a button position, and checks that page's button within the
        /// current group. Index 0 checks the first button.
        /// </summary>
        private void SetButtonChecked(int index)
        {
            int selectI = 0;
            //当没有选中按键时  默认选中第一页的第一个 就不走下面if里的代码
            if (index != 0)
            {
                // With ButtonCount 10, page 23 gives 23 % 10 - 1 = 2 (the third button, "23"), and
                // page 20 gives ButtonCount - 1 = 9 (the tenth button).
                selectI = index % ButtonCount == 0 ? ButtonCount-1 : index % ButtonCount - 1 ;
            }
            if (this.buttonCollection.Children == null)
            {
                return;
            }
            (this.buttonCollection.Children[selectI] as RadioButton).IsChecked = true;
        }


        #region Props

        /// <summary>标题按键点击路由事件</summary>
        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }
        /// <summary>
        /// Bubbling routed event, so an ancestor element can handle page changes without a direct
        /// subscription.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent =
            EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectPageControl));

        /// <summary>
        /// The page number is carried as the Source of the RoutedEventArgs. The text box is cleared
        /// on every raise.
        /// </summary>
        private void RaiseButtonClickEvent(string str)
        {
            RoutedEventArgs args = new RoutedEventArgs(SelectPageControl.ButtonClickEvent, str);
            base.RaiseEvent(args);

            textBox.Clear();
        }


        /// <summary>
        /// Page count, defaulting to 1; each change runs InitButtons and returns to the first
        /// group.
        /// </summary>
        public int Total
        {
            get { return (int)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }

        public static readonly DependencyProperty TotalProperty =
           DependencyProperty.Register("Total", typeof(int), typeof(SelectPageControl), new PropertyMetadata(1, TotalPropertyChangedCallback));

        public static void TotalPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectPageControl control = d as SelectPageControl;
            control.InitButtons();
        }

        /// <summary>
        /// Works as a trigger. WPF calls the change callback only when the value actually differs,
        /// so callers must flip it (in either direction) to force a reset.
        /// </summary>
        public bool IsRefresh
        {
            get { return (bool)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }

        public static readonly DependencyProperty IsRefreshProperty =
           DependencyProperty.Register("IsRefresh", typeof(bool), typeof(SelectPageControl), new PropertyMetadata(false, IsRefreshPropertyChangedCallback));

        private static void IsRefreshPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectPageControl control = d as SelectPageControl;
            control.InitButtons();
            // Raised after the rebuild, so listeners get page 1 with group 1 already shown.
            control.RaiseButtonClickEvent("1");
        }

        /// <summary>
        /// Pages per group; it has no change callback, so a new value takes effect at the next
        /// rebuild.
        /// </summary>
        public int ButtonCount
        {
            get { return (int)GetValue(ButtonCountProperty); }
            set { SetValue(ButtonCountProperty, value); }
        }

        public static readonly DependencyProperty ButtonCountProperty =
           DependencyProperty.Register("ButtonCount", typeof(int), typeof(SelectPageControl), new PropertyMetadata(10));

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
        /// 按键设置
        /// </summary>
        /// <param name="selectIndex">真的总数下标，不是按键下标</param>
        /// <param name="setType">0默认1从新设置</param>
        public void SetButton(int selectIndex = 0 ,int setType = 0 )
        {
            //实际的页数下表
            int realIndex ;
            // setType 0 works out the page for the first/final checks from the group position and
            // selectIndex; setType 1 takes selectIndex as that page directly. With CurrentIndex 1
            // and selectIndex 0, setType 0 gives page 0, which disables First.
            if (setType == 0)
            {
                realIndex = (CurrentIndex - 1) * MaxIndex + selectIndex;
            }
            else 
            {
                realIndex = selectIndex;
            }
          
            //起始按键设置
            if (realIndex <= 1)
            {
                // A page of 1 or less disables First and leaves Final usable.
                first.IsEnabled = false;
                final.IsEnabled = true;
            }
            else if (realIndex == Total)
            {
                // Only an exact match with Total disables Final.
                final.IsEnabled = false;
                first.IsEnabled = true;
            }
            else
            {
                first.IsEnabled = true;
                final.IsEnabled = true;
            }
            // Both arrows start enabled, so each branch below disables only what applies.
            next.IsEnabled = true;
            pre.IsEnabled = true;
            //按键的数量
            int buttonNumber = ButtonCount;
            if (Total <= ButtonCount)//小于等于只显示一页
            {
                // A single group shows exactly Total buttons.
                buttonNumber = Total;
            }
            else if (CurrentIndex == MaxIndex)
            {
                //如果页面下标等于最大下标那么  需要按最后一页的数量进行赋值
                buttonNumber = Total - ButtonCount * (CurrentIndex - 1);
                // Next is disabled on the last group, whose size comes from the remainder: Total
                // 23 with ButtonCount 10 leaves 23 - 10 × 2 = 3 buttons, pages 21–23.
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
            // All buttons are recreated on every call, each with a fresh Click handler.
            buttonCollection.Children.Clear();
            for (int i = 1; i <= buttonNumber; i++)
            {
                RadioButton btn = new RadioButton();
                // TryFindResource yields null when the key is not in scope, which leaves the
                // default RadioButton style.
                btn.Style = this.TryFindResource("TYEditor_RadioButtonStyle") as System.Windows.Style;
                // Button i shows page (group - 1) × ButtonCount + i: group 3 with ButtonCount 10
                // starts at 21.
                btn.Content = (CurrentIndex - 1) * ButtonCount + i;
                btn.Margin = new Thickness(0, 0, 3, 0);
                btn.Click += new System.Windows.RoutedEventHandler(PageButton_Click);
                this.buttonCollection.Children.Add(btn);
            }
            // selectIndex is passed as a page number; SetButtonChecked maps it to its position in
            // the group.
            SetButtonChecked(selectIndex);
        }

        /// <summary>
        /// Sets First/Final by comparing the clicked page's text with "1" and with Total, then
        /// raises it without rebuilding. With Total 1 the "1" test wins, so First is disabled and
        /// Final stays enabled.
        /// </summary>
        private void PageButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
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
        /// Jumps to page 1. The event is raised before the rebuild, and SetButton with setType 1
        /// and page 0 disables First and checks the first button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.first.IsEnabled = false;
            CurrentIndex = 1;
            RaiseButtonClickEvent("1");
            this.SetButton(0, 1);
        }

        private void FinalButton_Click(object sender, RoutedEventArgs e)
        {
            // Assigning Total here fires TotalPropertyChangedCallback, which re-runs InitButtons.
            if (Total <= 0)
            {
                Total = 1;
            }
            this.final.IsEnabled = false;
            CurrentIndex = MaxIndex;
            RaiseButtonClickEvent(Total.ToString());
            // With setType 1 and page Total, Final is disabled and the last page's button is
            // checked: Total 23 with ButtonCount 10 shows 21–23 and checks position 2.
            this.SetButton(Total, 1);
        }

        /// <summary>
        /// Text that fails to parse, including digits beyond int range, leaves index 0 and is
        /// rejected. Here the group is rebuilt around the page before the event is raised.
        /// </summary>
        private void ConfirmButton_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int index = 0;
            int.TryParse(textBox.Text, out index);
            if (index <= 0 || index > Total)
            {
                textBox.Clear();
                LocalMessageBoxShow.Show("页码错误", "您输入的页码不在范围内，请重新输入！");
                return;
            }
            if (index > Total)
            {
                return;
            }
            // Group holding the page: page 20 with ButtonCount 10 is in group 20 / 10 = 2, and
            // page 23 is in group 23 / 10 + 1 = 3.
            if (index % ButtonCount == 0)
            {
                CurrentIndex = index / ButtonCount;
            }
            else
            {
                CurrentIndex = (index / ButtonCount) + 1;
            }
            // setType 1 makes SetButton treat index as the page itself, for both the First/Final
            // checks and the checked button.
            this.SetButton(index, 1);
            RaiseButtonClickEvent(index.ToString());
        }

        /// <summary>
        /// 设置按键
        /// </summary>
        /// <param name="page"></param>
        public void SetPage(int page)
        {
            // Moves the display to the group holding page and checks its button without raising
            // the event; out-of-range values show the same message as typed input.
            if (page <= 0 || page > Total)
            {
                textBox.Clear();
                LocalMessageBoxShow.Show("页码错误", "您输入的页码不在范围内，请重新输入！");
                return;
            }
            if (page > Total)
            {
                return;
            }
            if (page % ButtonCount == 0)
            {
                CurrentIndex = page / ButtonCount;
            }
            else
            {
                CurrentIndex = (page / ButtonCount) + 1;
            }
            // Same page-to-group mapping as the confirm path, but no ButtonClick is raised and the
            // text box keeps its text.
            this.SetButton(page, 1);
        }

        /// <summary>
        /// 上一组页码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pre5PageButtonClick(object sender, RoutedEventArgs e)
        {
            // At group 1 the index stays 1, yet the group is rebuilt and page 1 is raised again.
            if (CurrentIndex <= 1)
            {
                CurrentIndex = 1;
            }
            else
            {
                CurrentIndex -= 1;
            }

            // setType 0 with index 0 checks the first button of the new group.
            this.SetButton(0, 0);
            this.next.IsEnabled = true;
            if (CurrentIndex == 1)
            {
                this.pre.IsEnabled = false;
            }

            // The first button's page, the first page of the new group, becomes the raised
            // selection.
            string str = "1";
            if (this.buttonCollection.Children != null)
            {
                 str = (this.buttonCollection.Children[0] as RadioButton).Content.ToString();
            }
            RaiseButtonClickEvent(str);

        }

        /// <summary>
        /// At the last group CurrentIndex stays put, yet the rebuild runs and the first page of
        /// that group is raised.
        /// </summary>
        private void Next5PageButtonClick(object sender, RoutedEventArgs e)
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

            this.SetButton(0,0);
            string str = "1";
            if (this.buttonCollection.Children != null)
            {
                 str = (this.buttonCollection.Children[0] as RadioButton).Content.ToString();
            }
            // Set after SetButton, which disables Previous only on group 1.
            this.pre.IsEnabled = true;
            RaiseButtonClickEvent(str);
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
            // Space is rejected at the key level.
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
            // Rejects empty text and accepts any Unicode decimal digit, which is wider than the
            // 0–9 regex.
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
        /// True only for a non-empty string in which every character is a decimal digit.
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
