/*
 * Turns a string path into an ImageBrush for binding. It tries the path under
 * RootPathConfig.PreparationBasePath first, then the path as given. Any failure falls back to a
 * light blue brush.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.IO;

namespace TeacherAssistant.CoursewareEditor.Converters
{
    class SourceToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                ImageBrush imgSource;
                // A relative value such as "img\a.png" is first checked as PreparationBasePath +
                // "\img\a.png".
                if (File.Exists(RootPathConfig.PreparationBasePath + "\\" + value.ToString()))
                {
                    imgSource = InitImage(RootPathConfig.PreparationBasePath + "\\" + value.ToString());
                }
                else
                {
                    // If no file exists under the base path, the value is used unchanged, e.g. as
                    // an absolute path.
                    imgSource = InitImage(value.ToString());
                }
                return imgSource;

            }
            catch (Exception)
            {
                // A null value, or a path that Utils.PathToBitmapImage cannot load, ends here.
                return System.Windows.Media.Brushes.LightBlue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private ImageBrush InitImage(string filePath)
        {
            // An empty Size is passed to Utils.PathToBitmapImage with the path.
            BitmapImage bitmapImage = Utils.PathToBitmapImage(filePath, new System.Windows.Size());
            return new ImageBrush(bitmapImage);
        }
    }
}
