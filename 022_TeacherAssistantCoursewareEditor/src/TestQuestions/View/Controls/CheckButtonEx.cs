/*
 * Check box that shows its state through an image. Each Checked or Unchecked transition swaps
 * Source between two pack-URI pictures, then raises a bubbling CheckedEx or UnCheckedEx routed
 * event with this control as source. Its look comes from the application-level CheckButtonExStyle
 * resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System;
using System.ComponentModel;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public class CheckButtonEx : CheckBox
    {
        private static string checkedImagePath = "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/TestQuestions/Images/复选checked.png";
        private static string uncheckedImagePath = "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/TestQuestions/Images/复选unchecked.png";
        /// <summary>
        /// Both events bubble, so a container can handle a check change from any button inside it
        /// with a single handler.
        /// </summary>
        public static readonly RoutedEvent CheckedExEvent = EventManager.RegisterRoutedEvent("CheckedEx", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckButtonEx));
        public static readonly RoutedEvent UnCheckedExEvent = EventManager.RegisterRoutedEvent("UnCheckedEx", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckButtonEx));
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(BitmapImage), typeof(CheckButtonEx), null);

        public CheckButtonEx()
        {
            // Starts with the unchecked picture regardless of IsChecked; setting IsChecked to true
            // later raises Checked, which switches the picture.
            this.Source = new BitmapImage(new Uri(uncheckedImagePath, UriKind.RelativeOrAbsolute));
            // The as cast yields null if the resource is missing or is not a Style, which leaves
            // the control with no style set.
            this.Style = Application.Current.Resources["CheckButtonExStyle"] as Style;
            this.Checked += new RoutedEventHandler(CheckImageButton_Checked);
            this.Unchecked += new RoutedEventHandler(CheckImageButton_Unchecked);
        }

        private void CheckImageButton_Checked(object sender, RoutedEventArgs e)
        {
            // The picture is swapped before CheckedEx is raised, so handlers of that event already
            // see the new Source.
            this.Source = new BitmapImage(new Uri(checkedImagePath, UriKind.RelativeOrAbsolute));
            RoutedEventArgs args = new RoutedEventArgs(CheckedExEvent, this);
            this.RaiseEvent(args);
        }

        private void CheckImageButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the checked handler. Indeterminate is not handled, so in that state the last
            // picture stays.
            this.Source = new BitmapImage(new Uri(uncheckedImagePath, UriKind.RelativeOrAbsolute));
            RoutedEventArgs args = new RoutedEventArgs(UnCheckedExEvent, this);
            this.RaiseEvent(args);
        }

        public event RoutedEventHandler CheckedEx
        {
            add { this.AddHandler(CheckedExEvent, value); }
            remove { this.RemoveHandler(CheckedExEvent, value); }
        }

        public event RoutedEventHandler UnCheckedEx
        {
            add { this.AddHandler(UnCheckedExEvent, value); }
            remove { this.RemoveHandler(UnCheckedExEvent, value); }
        }

        public BitmapImage Source
        {
            get
            {
                return (BitmapImage)GetValue(SourceProperty);
            }
            set { SetValue(SourceProperty, value); }
        }
    }
}
