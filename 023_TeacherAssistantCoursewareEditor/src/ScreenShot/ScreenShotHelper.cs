using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;

namespace TeacherAssistant.CoursewareEditor.BookReader.ScreenShot
{
    /// <summary>
    /// Conversions and tree look-ups the screen-region capture uses.
    /// </summary>
    internal static class ScreenShotHelper
    {
        /// <summary>
        /// A frozen copy of the capture (BitmapReader.GetImageSource).
        /// </summary>
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            return BitmapReader.GetImageSource(bitmap);
        }

        /// <summary>
        /// Whole pixels of the rectangle: the position is rounded up and the size down.
        /// </summary>
        public static System.Drawing.Rectangle ToRectangle(this Rect rect)
        {
            return new System.Drawing.Rectangle((int)System.Math.Ceiling(rect.X), (int)System.Math.Ceiling(rect.Y), (int)rect.Width, (int)rect.Height);
        }

        /// <summary>
        /// The nearest visual parent of type T, or null.
        /// </summary>
        public static T GetAncestor<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }

    /// <summary>
    /// Cursor shown while choosing the region.
    /// </summary>
    internal static class BitmapCursor
    {
        public static Cursor CreateCrossCursor()
        {
            return Cursors.Cross;
        }
    }
}
