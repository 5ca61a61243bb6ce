/*
 * A RadioButton that shows one of two packaged images according to its checked state. On every
 * Checked or Unchecked it swaps the Source image and then raises its own bubbling CheckedEx or
 * UnCheckedEx routed event, with itself as the source. Its style is looked up by key in the
 * application resources when it is constructed.
 */
using System; 
using System.Windows; 
using System.Windows.Media.Imaging; 

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public class RadioButtonEx : System.Windows.Controls.RadioButton
    {
        private static string checkedImagePath = "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/TestQuestions/Images/checked.png";
        private static string uncheckedImagePath = "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/TestQuestions/Images/unchecked.png";

        /// <summary>
        /// Bubble routing lets any ancestor subscribe to these events once, instead of attaching a
        /// handler to each button.
        /// </summary>
        public static readonly RoutedEvent CheckedExEvent = EventManager.RegisterRoutedEvent("CheckedEx", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonEx));
        public static readonly RoutedEvent UnCheckedExEvent = EventManager.RegisterRoutedEvent("UnCheckedEx", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonEx));
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(BitmapImage), typeof(RadioButtonEx), null);

        public RadioButtonEx()
        {
            // Every instance starts with the unchecked image. The image changes only when a
            // Checked or Unchecked event fires.
            this.Source = new BitmapImage(new Uri(uncheckedImagePath, UriKind.RelativeOrAbsolute));
            // If the resource key is missing or does not hold a Style, the as-cast yields null.
            this.Style = System.Windows.Application.Current.Resources["RadioButtonExStyle"] as Style;
            this.Checked += new RoutedEventHandler(RadioImageButton_Checked);
            this.Unchecked += new RoutedEventHandler(RadioImageButton_Unchecked);
        }

        private void RadioImageButton_Checked(object sender, RoutedEventArgs e)
        {
            // A new BitmapImage is built on every toggle, so Source always changes value.
            this.Source = new BitmapImage(new Uri(checkedImagePath, UriKind.RelativeOrAbsolute));
            RoutedEventArgs args = new RoutedEventArgs(RadioButtonEx.CheckedExEvent, this);
            RaiseEvent(args);
        }

        private void RadioImageButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Source = new BitmapImage(new Uri(uncheckedImagePath, UriKind.RelativeOrAbsolute));
            RoutedEventArgs args = new RoutedEventArgs(RadioButtonEx.UnCheckedExEvent, this);
            RaiseEvent(args);
        }

        public event RoutedEventHandler CheckedEx
        {
            add { AddHandler(CheckedExEvent, value); }
            remove { RemoveHandler(CheckedExEvent, value); }
        }

        public event RoutedEventHandler UnCheckedEx
        {
            add { AddHandler(UnCheckedExEvent, value); }
            remove { RemoveHandler(UnCheckedExEvent, value); }
        }

        /// <summary>
        /// The property is registered without metadata, so it has no default and no change
        /// callback. Templates see only what the handlers assign.
        /// </summary>
        public BitmapImage Source
        {
            get { return (BitmapImage)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
