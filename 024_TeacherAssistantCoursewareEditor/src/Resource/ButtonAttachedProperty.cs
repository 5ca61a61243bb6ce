/*
 * Registers an attached "Image" property of type ImageSource, default null, that any
 * DependencyObject can carry. The static GetImage/SetImage pair is the accessor pattern WPF uses
 * to set it in XAML and read it from code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace TeacherAssistant.CoursewareEditor.Resource
{
    /// <summary>
    /// 对Button进行附加属性
    /// </summary>
    public class ButtonAttachedProperty
    {
        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached("Image", typeof(ImageSource), typeof(ButtonAttachedProperty), new FrameworkPropertyMetadata(null));
        public static ImageSource GetImage(DependencyObject obj)
        {
            return ((ImageSource)(obj.GetValue(ButtonAttachedProperty.ImageProperty)));
        }
        public static void SetImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ButtonAttachedProperty.ImageProperty, value);
        }
    }
}
