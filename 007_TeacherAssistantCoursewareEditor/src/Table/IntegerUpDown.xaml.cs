/*
 * Implements a numeric spin box: a text box plus add and subtract buttons that step an integer
 * between Minimum and Maximum by Addnum. Button clicks and the Up/Down keys go through Add or Sub.
 * Each starts from TextValue, clamps the result, raises the bubbling ValueChanged event and writes
 * the result back to TextValue. Typed digits are committed only by CheckValue, on Enter or when
 * focus is lost. CheckValue either copies TextValue into Value or restores the remembered value
 * held in the static freValue, which all instances share.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Quanevel.Common.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.Table
{
    public partial class IntegerUpDown : UserControl
    {
        /// <summary>
        /// The button handlers set this to true, and focus loss or any key press in the text box
        /// sets it back to false, so it tells whether the latest change came from a button.
        /// </summary>
        public static readonly DependencyProperty ButtonStateProperty = DependencyProperty.Register("ButtonState", typeof(Boolean), typeof(IntegerUpDown), new PropertyMetadata(false));

        public Boolean ButtonState
        {
            get { return (Boolean)GetValue(ButtonStateProperty); }
            set { SetValue(ButtonStateProperty, value); }
        }

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<int>), typeof(IntegerUpDown));
        /// <summary>
        /// Last known value, which CheckValue uses to undo out-of-range input. It is written
        /// whenever Value changes and whenever the text box gains focus. Because it is static,
        /// those events in one IntegerUpDown overwrite it for every other instance.
        /// </summary>
        private static int freValue = 0;

        //值改变事件处理
        private static void valueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            freValue = (int)e.NewValue;
        }

        /// <summary>
        /// 内容值
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(IntegerUpDown),
            new PropertyMetadata(0, new PropertyChangedCallback(valueChanged)));

        /// <summary>
        /// 输入框显示的值
        /// </summary>
        public static readonly DependencyProperty TextValueProperty = DependencyProperty.Register("TextValue", typeof(int), typeof(IntegerUpDown));

        /// <summary>
        /// 当前数值称
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// 输入框显示值属性
        /// </summary>
        public int TextValue
        {
            get { return (int)GetValue(TextValueProperty); }
            set { SetValue(TextValueProperty, value); }
        }

        /// <summary>
        ///最小数
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(IntegerUpDown),
            new PropertyMetadata(0));

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// 最大数
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(IntegerUpDown),
            new PropertyMetadata(99999999));

        /// <summary>
        /// Maximum defaults to 99999999 and Minimum to 0, so without explicit limits the box
        /// accepts non-negative numbers up to eight digits.
        /// </summary>
        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// 每次加几
        /// </summary>
        public static readonly DependencyProperty AddnumProperty = DependencyProperty.Register("Addnum", typeof(int), typeof(IntegerUpDown),
            new PropertyMetadata(1));

        public int Addnum
        {
            get { return (int)GetValue(AddnumProperty); }
            set { SetValue(AddnumProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// 判断文本输入数据格式
        /// </summary>
        Regex re = new Regex("^[0-9]*$");

        public IntegerUpDown()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 减按钮事件处理
        /// </summary>
        private void repBtnSub_Click(object sender, RoutedEventArgs e)
        {
            ButtonState = true;
            Sub();
        }

        /// <summary>
        /// 加按钮事件处理
        /// </summary>
        private void repBtnAdd_Click(object sender, RoutedEventArgs e)
        {
            ButtonState = true;
            Add();
        }

        /// <summary>
        ///  让 repBtnAdd 可用
        /// </summary>
        void SetAddRepButtonEnable(bool isEnable)
        {
            this.repBtnAdd.IsEnabled = isEnable;
        }

        /// <summary>
        /// 让 repBtnSub 可用
        /// </summary>
        void SetSubRepButtonEnable(bool isEnable)
        {
            this.repBtnSub.IsEnabled = isEnable;
        }

        //输入过滤,只能输入数字
        private void txtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern allows only digits. Any other character, such as a minus sign, space or
            // decimal point, clears the whole text box and is swallowed.
            if (!re.IsMatch(e.Text))
            {
                txtValue.Text = "";
                e.Handled = true;
            }
        }

        /// <summary>
        /// 检查数值是否在输入设定范围
        /// </summary>
        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the checks until both button fields are assigned, because they are null before
            // InitializeComponent connects them.
            if (repBtnAdd != null && repBtnSub != null)
            {
                // Compares TextValue, not the raw text. Out of range disables only the button on
                // the exceeded side and returns, leaving the other button as it was. For example,
                // with Maximum 10 and TextValue 12 the add button is disabled. Back in range, both
                // buttons are re-enabled.
                if (this.TextValue > Maximum)
                {
                    SetAddRepButtonEnable(false);
                    return;
                }
                else if (this.TextValue < Minimum)
                {
                    SetSubRepButtonEnable(false);
                    return;
                }

                if (!repBtnAdd.IsEnabled)
                {
                    SetAddRepButtonEnable(true);
                }
                if (!repBtnSub.IsEnabled)
                {
                    SetSubRepButtonEnable(true);
                }
            }
        }

        /// <summary>
        ///失去焦点事件处理
        /// </summary>
        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            ButtonState = false;
            CheckValue();
        }

        /// <summary>
        /// 弹出提示框
        /// </summary>
        private void ShowToolTip()
        {
            // Shows the control's own ToolTip content in a new popup below the text box. Nothing
            // happens when no tooltip is set or its text is blank.
            if (this.ToolTip != null && !string.IsNullOrWhiteSpace(this.ToolTip.ToString()))
            {
                ToolTip tip = new ToolTip();
                tip.Content = this.ToolTip;
                tip.PlacementTarget = this.txtValue;
                tip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                tip.IsOpen = true;
                tip.StaysOpen = false;
            }
        }

        /// <summary>
        /// 加法函数
        /// </summary>
        void Add()
        {
            // Starts from TextValue so a typed but uncommitted number becomes the base, and
            // re-enables subtract, which may have been disabled at Minimum. With Maximum 6 and
            // Addnum 1: TextValue 5 becomes 6 and raises ValueChanged(5, 6). The next step would
            // give 7, so Value stays at 6 and add is disabled.
            this.Value = TextValue;
            SetSubRepButtonEnable(true);
            // Clamps to Maximum and disables the add button. This path raises ValueChanged and
            // writes TextValue before returning.
            if (this.Value + Addnum > Maximum)
            {
                this.Value = Maximum;
                SetAddRepButtonEnable(false);
                RaiseValueEvent(TextValue, this.Value);
                this.TextValue = this.Value;
                return;
            }
            this.Value = this.Value + Addnum;
            // The event is raised before TextValue is overwritten, so its old value is the number
            // shown before the step.
            RaiseValueEvent(TextValue, this.Value);
            this.TextValue = this.Value;
        }

        /// <summary>
        /// 减法函数
        /// </summary>
        void Sub()
        {
            // With Minimum 0 and Addnum 1, TextValue 1 steps to 0. A further step clamps at 0 and
            // disables subtract.
            this.Value = TextValue;
            SetAddRepButtonEnable(true);
            // Mirrors Add: clamps to Minimum, disables the subtract button, raises ValueChanged,
            // writes TextValue and returns.
            if (this.Value - Addnum < Minimum)
            {
                this.Value = Minimum;
                SetSubRepButtonEnable(false);
                RaiseValueEvent(TextValue, this.Value);
                this.TextValue = this.Value;
                return;
            }
            this.Value = this.Value - Addnum;
            RaiseValueEvent(TextValue, this.Value);
            this.TextValue = this.Value;
        }
 
        /// <summary>
        /// 判断value值是否开始修改 被修改值赋给TextValue属性
        /// </summary>
        void CheckValue()
        {
            // In range, Value takes TextValue and ValueChanged is raised with old and new equal,
            // since Value was just assigned. Out of range, TextValue falls back to freValue and
            // the tooltip appears. For example, with Maximum 100, entering 250 restores the value
            // remembered on focus or at the last Value change.
            if (TextValue >= Minimum && TextValue <= Maximum)
            {
                Value = TextValue;
                RaiseValueEvent(Value, TextValue);
            }
            else
            {
                TextValue = freValue;
                ShowToolTip();
            }
        }

        /// <summary>
        /// 回车事件处理
        /// </summary>
        private void txtValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ButtonState = false;

            if (e.Key == Key.Return)
            {
                CheckValue();
                e.Handled = true;
            }

            //上下箭头的处理
            if (e.Key == Key.Up)
            {
                // Up and Down step like the buttons. The caret then moves to the end of the text,
                // but only when the sender is a TTextBox.
                Add();

                var textBox = sender as TTextBox;
                if (textBox != null)
                {
                    //需求： 添加一次光标后移一次
                    textBox.Select(textBox.Text.Length, 0);
                }

            }
            else if (e.Key == Key.Down)
            {
                Sub();
                var textBox = sender as TTextBox;
                if (textBox != null)
                {
                    textBox.Select(textBox.Text.Length, 0);
                }
            }
        }

        //文本获得焦点时触发
        private void txtValue_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the number on entry so CheckValue can fall back to it if the edit ends out
            // of range.
            freValue = this.TextValue;
        }

        //文本获得焦点时触发
        private void txtValue_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            freValue = this.TextValue;
        }

        /// <summary>
        /// 触发数值改变事件
        /// </summary>
        void RaiseValueEvent(int oldValue, int newValue)
        {
            // Builds bubbling ValueChanged arguments so parent elements can react. Each caller
            // decides which numbers count as old and new.
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(
                oldValue, newValue, IntegerUpDown.ValueChangedEvent);
            this.RaiseEvent(arg);
        }


    }
}
