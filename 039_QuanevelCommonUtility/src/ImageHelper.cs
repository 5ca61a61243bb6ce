using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Picture checks.
    /// </summary>
    public static partial class ImageHelper
    {
        /// <summary>
        /// True when every pixel of the picture is fully transparent (alpha 0).
        /// </summary>
        public static bool IsTransparent(string filePath)
        {
            using (Bitmap bitmap = new Bitmap(filePath))
            {
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    byte[] pixels = new byte[data.Stride * data.Height];
                    Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                    for (int y = 0; y < data.Height; y++)
                    {
                        for (int x = 0; x < data.Width; x++)
                        {
                            // Format32bppArgb is stored B, G, R, A.
                            if (pixels[y * data.Stride + x * 4 + 3] != 0)
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
        }
    }
}
