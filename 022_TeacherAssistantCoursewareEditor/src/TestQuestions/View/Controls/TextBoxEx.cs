/*
 * A text box that shows a hint through a TextBlock named tbHint in its template whenever it is
 * empty and editable, and blanks it once text is present or the box is read-only. The hint is set
 * on Loaded, refreshed on losing keyboard focus, and recomputed when IsReadOnlyEx changes, which
 * also drives the built-in IsReadOnly. A command binding takes over Paste, so it can be disabled
 * for read-only, disabled or non-text clipboard states and logged through a message queue before
 * pasting. Mouse wheel input is kept from reaching outer containers unless the direct parent is a
 * ScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public class TextBoxEx : TextBox
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.Register("Hint", typeof(string), typeof(TextBoxEx), new PropertyMetadata());

        /// <summary>
        /// Registered under the name IsReadOnlyEx; its change callback copies the value onto
        /// IsReadOnly and recomputes the hint, so setting IsReadOnlyEx rather than IsReadOnly keeps
        /// the hint in step.
        /// </summary>
        public static readonly DependencyProperty ReadonlyProperty =
            DependencyProperty.Register("IsReadOnlyEx", typeof(bool), typeof(TextBoxEx), new PropertyMetadata(new PropertyChangedCallback(TextPropertyChangedCallback)));

        private bool isFromDirectInput = true;

        public TextBoxEx()
        {
            Style = Application.Current.Resources["TextBoxDotStyle"] as Style;
            this.Loaded += TextBoxEx_Loaded;

            // Binding on the control itself means paste requests routed to this instance reach
            // Paste_Executed and Paste_Enabled.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, Paste_Executed, Paste_Enabled));
        }

        void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            isFromDirectInput = false;
            // Logs the paste under a fixed behaviour code before the clipboard text is inserted.
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("CJST-BC008");
            this.Paste();
            isFromDirectInput = true;
        }

        void Paste_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read-only or disabled boxes never allow paste, whatever the clipboard holds.
            if (this.IsReadOnly || !IsEnabled)
            {
                e.CanExecute = false;
                return;
            }

            if (Clipboard.ContainsText())
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Empty override with no base call, so the TextChanged routed event is not raised for this
        /// control.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
        }

        void TextBoxEx_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsReadOnly)
            {
                // Read-only boxes skip hint setup entirely and hide their context menu.
                this.ContextMenu.Visibility = Visibility.Collapsed;
                return;
            }

            if (string.IsNullOrEmpty(this.Text))
            {
                TextBlock tb = this.Template.FindName("tbHint", this) as TextBlock;

                if (tb != null)
                {
                    tb.Text = this.Hint;

                    var obj = tb.DataContext;
                    // Extra styling applies only when the hint's data context is an Option or Item
                    // model and the hint is the fixed add-option prompt: a larger fixed font and
                    // an opaque dark gray foreground (ARGB 255, 85, 85, 85).
                    if (obj is Option || obj is Item)
                    {
                        if (tb.Text == "单击此处添加选项")
                        {
                            tb.FontSize = 20;
                            tb.FontFamily = new FontFamily("微软雅黑");
                            tb.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 85, 85, 85));
                        }
                    }
                }
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (IsReadOnly)
            {
                return;
            }

            // The hint comes back only when the box is left empty; any text blanks it.
            if (string.IsNullOrEmpty(this.Text))
            {
                TextBlock tb = this.Template.FindName("tbHint", this) as TextBlock;

                tb.Text = this.Hint;
            }
            else
            {
                TextBlock tb = this.Template.FindName("tbHint", this) as TextBlock;

                tb.Text = "";
            }

            base.OnLostKeyboardFocus(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // With a ScrollViewer as direct parent the wheel event is left unhandled so it can
            // bubble up and scroll that viewer; otherwise the box processes it and marks it
            // handled, stopping outer containers from scrolling.
            if (Parent is ScrollViewer)
            {
                return;
            }

            base.OnMouseWheel(e);
            e.Handled = true;
        }


        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        public bool IsReadOnlyEx
        {
            get { return (bool)GetValue(ReadonlyProperty); }
            set { SetValue(ReadonlyProperty, value); }
        }

        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tbox = d as TextBoxEx;
            tbox.SetReadOnly(tbox.IsReadOnlyEx);
        }

        private void SetReadOnly(bool readOnly)
        {
            this.IsReadOnly = readOnly;

            // tbHint is looked up in the applied template; when it is not found, IsReadOnly is
            // still updated but the hint text is left as it was.
            TextBlock tb = this.Template.FindName("tbHint", this) as TextBlock;

            if (tb == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Text))
            {
                // Example: empty text with readOnly true gives a blank hint; with readOnly false
                // it shows Hint.
                tb.Text = IsReadOnly ? "" : Hint;
            }
            else
            {
                tb.Text = "";
            }
        }
    }
}
