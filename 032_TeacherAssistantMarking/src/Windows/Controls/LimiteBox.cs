using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.Marking.Windows.Controls
{
    /// <summary>
    /// A score box: pick a score or, when editable, type one; HasError is set while the typed text
    /// is no number between 0 and Maximum.
    /// </summary>
    internal sealed class LimiteBox : ComboBox
    {
        private static readonly DependencyPropertyKey HasErrorPropertyKey = DependencyProperty.RegisterReadOnly(
            "HasError", typeof(bool), typeof(LimiteBox), new PropertyMetadata(MireRa.BooleanBoxes.FalseBox));

        public static readonly DependencyProperty HasErrorProperty = HasErrorPropertyKey.DependencyProperty;

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(LimiteBox), new PropertyMetadata(double.MaxValue, OnTextChanged));

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            private set => SetValue(HasErrorPropertyKey, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        static LimiteBox()
        {
            TextProperty.OverrideMetadata(typeof(LimiteBox), new FrameworkPropertyMetadata(string.Empty, OnTextChanged));
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (LimiteBox)d;
            var text = box.Text;
            box.HasError = !string.IsNullOrWhiteSpace(text)
                && !(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) && value >= 0 && value <= box.Maximum);
        }
    }
}
