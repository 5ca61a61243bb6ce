using System.Windows;
using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Password input whose password is the bindable Text.
    /// </summary>
    public class TPasswordBox : ContentControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TPasswordBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        private readonly PasswordBox passwordBox = new PasswordBox();

        public TPasswordBox()
        {
            Content = passwordBox;
            passwordBox.PasswordChanged += (s, e) =>
            {
                if (Text != passwordBox.Password) Text = passwordBox.Password;
            };
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = ((TPasswordBox)d).passwordBox;
            var text = (string)e.NewValue ?? string.Empty;
            if (box.Password != text) box.Password = text;
        }

        /// <summary>
        /// Moves the keyboard focus into the inner password box.
        /// </summary>
        public bool Focus2()
        {
            return passwordBox.Focus();
        }
    }
}
