using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.BookReader.ScreenShot
{
    /// <summary>
    /// Conversions and tree look-ups the screen-region capture uses.
    /// </summary>
    internal static class ScreenShotHelper
    {
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                image.Freeze();
                return image;
            }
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
