/*
 * A radio button that shows its state through a bitmap Source, swapping between a checked and an
 * unchecked image, and re-raises each Checked and Unchecked transition as its own bubbling
 * CheckedEx or UnCheckedEx routed event. The constructor sets the unchecked image and subscribes
 * both handlers. Each handler first replaces Source and then raises the matching custom event with
 * this control as its source, so ancestors can handle CheckedEx or UnCheckedEx anywhere up the
 * tree.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public class RadioButtonWithCircleEx : RadioButton
    {
        /// <summary>
        /// Pack URIs into the application's resource assembly; a new BitmapImage is built from them
        /// on every state change rather than cached.
        /// </summary>
        private static string checkedImagePath = "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/TestQuestions/Images/circlechecked.png";
        private static string uncheckedImagePath = "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/TestQuestions/Images/circleunchecked.png";

        public RadioButtonWithCircleEx()
        {
            Source = new BitmapImage(new Uri(uncheckedImagePath, UriKind.RelativeOrAbsolute));
            // If the application resources hold nothing of type Style under this key, the as cast
            // yields null and the control keeps its default look.
            Style = Application.Current.Resources["RadioButtonExStyle"] as Style;

            this.Checked += RadioImageButton_Checked;
            this.Unchecked += RadioImageButton_Unchecked;
        }

        private void RadioImageButton_Checked(object sender, RoutedEventArgs e)
        {
            Source = new BitmapImage(new Uri(checkedImagePath, UriKind.RelativeOrAbsolute));

            // Raised only after Source is replaced, so listeners already see the new image in
            // place.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(CheckedExEvent, this);
            this.RaiseEvent(newEventArgs);
        }

        private void RadioImageButton_Unchecked(object sender, RoutedEventArgs e)
        {
            Source = new BitmapImage(new Uri(uncheckedImagePath, UriKind.RelativeOrAbsolute));

            RoutedEventArgs newEventArgs = new RoutedEventArgs(UnCheckedExEvent, this);
            this.RaiseEvent(newEventArgs);
        }

        //注册路由事件
        public static readonly RoutedEvent CheckedExEvent = EventManager.RegisterRoutedEvent("CheckedEx", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonWithCircleEx));

        public static readonly RoutedEvent UnCheckedExEvent = EventManager.RegisterRoutedEvent("UnCheckedEx", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonWithCircleEx));

        // 提供CLR属性包装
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

        /// <summary>
        /// Registered with null metadata, so the default value is null; the constructor sets the
        /// unchecked image before the control is used.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(BitmapImage), typeof(RadioButtonWithCircleEx),
            null);

        /// <summary>
        /// 正常状态的图片地址
        /// </summary>
        public BitmapImage Source
        {
            get
            {
                return (BitmapImage)this.GetValue(SourceProperty);
            }
            set { this.SetValue(SourceProperty, value); }
        }
    }
}
