using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Picture loading for WPF image controls.
    /// </summary>
    public static partial class ImageHelper
    {
        /// <summary>
        /// Reads the picture file fully into memory, so the file is not kept open or locked and a
        /// later overwrite of the same path is read anew.
        /// </summary>
        public static BitmapImage PathToBitmapImage(string filePath)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(filePath)))
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = stream;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// Copies a GDI+ bitmap into a WPF BitmapSource at 96 dpi, keeping its transparency.
        /// </summary>
        public static BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                BitmapSource source = BitmapSource.Create(data.Width, data.Height, 96, 96, PixelFormats.Bgra32, null, data.Scan0, data.Stride * data.Height, data.Stride);
                source.Freeze();
                return source;
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
