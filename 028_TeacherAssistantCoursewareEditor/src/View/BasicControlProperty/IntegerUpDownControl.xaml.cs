using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 整数输入框：上下按钮或键入数字改变Value，超出范围时取边界值
    /// </summary>
    public partial class IntegerUpDownControl : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(IntegerUpDownControl),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(IntegerUpDownControl),
            new PropertyMetadata(0));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(IntegerUpDownControl),
            new PropertyMetadata(int.MaxValue));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<int>), typeof(IntegerUpDownControl));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// true：最近一次改变来自上下按钮；false：来自键入
        /// </summary>
        public bool ButtonState { get; set; }

        public Courseware Course { get; set; }

        public TextBox TxtValue
        {
            get { return txtValue; }
        }

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public IntegerUpDownControl()
        {
            InitializeComponent();
            txtValue.Text = Value.ToString();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerUpDownControl ctrl = (IntegerUpDownControl)d;
            ctrl.txtValue.Text = e.NewValue.ToString();
            ctrl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>((int)e.OldValue, (int)e.NewValue, ValueChangedEvent));
        }

        private void SetValueInRange(int value)
        {
            if (value < Minimum)
            {
                value = Minimum;
            }
            else if (value > Maximum)
            {
                value = Maximum;
            }
            Value = value;
            txtValue.Text = value.ToString();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            ButtonState = true;
            SetValueInRange(Value + 1);
        }

        private void Subtract_Click(object sender, RoutedEventArgs e)
        {
            ButtonState = true;
            SetValueInRange(Value - 1);
        }

        private void txtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c) && c != '-')
                {
                    e.Handled = true;
                }
            }
        }

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitText();
            }
        }

        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitText();
        }

        /// <summary>
        /// 键入的文字转为数值；空白（多选时清空的框）或非数字则不改变
        /// </summary>
        private void CommitText()
        {
            int value;
            if (int.TryParse(txtValue.Text, out value))
            {
                ButtonState = false;
                SetValueInRange(value);
            }
        }
    }
}
