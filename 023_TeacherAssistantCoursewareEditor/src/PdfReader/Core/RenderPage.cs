/*
 * Renders one page into a 24-bit GDI+ Bitmap through the native methods. GetBitmap sizes a pixmap
 * from the page bounds times the scale and fills it with 0xFF. It draws the page into the pixmap
 * through a draw device, then copies the pixels into a locked Bitmap, reversing the channel order
 * and dropping the fourth byte of each source pixel. The device is freed before the copy and the
 * pixmap after it. The caller keeps the context, document and page handles and owns the returned
 * Bitmap.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Core
{
    class RenderPage
    {
        private RenderPage()
        { }

        public static Bitmap GetBitmap(IntPtr context, IntPtr document, IntPtr page, NativeMethods.Rectangle pageBound, float scale)
        {
            NativeMethods.Matrix matrix = new NativeMethods.Matrix();
            IntPtr pixmap = IntPtr.Zero;
            IntPtr drawDevice = IntPtr.Zero;

            // Only a negative scale falls back to 1; a scale of exactly 0 is kept.
            if (scale < 0) scale = 1.0f;
            // The cast truncates toward zero, e.g. a width of 595.3 at scale 1.5 gives 892.95,
            // which becomes 892 pixels.
            int width = (int)((pageBound.Right - pageBound.Left) * scale);
            int height = (int)((pageBound.Bottom - pageBound.Top) * scale);

            // Setting just the diagonal entries A and D scales both axes equally; the other matrix
            // fields keep their defaults.
            matrix.A = matrix.D = scale;

            pixmap = NativeMethods.NewPixmap(
                context,
                NativeMethods.FindDeviceColorSpace(context, "DeviceRGB"),
                width,
                height);
            NativeMethods.ClearPixmap(context, pixmap, 0xFF);
            drawDevice = NativeMethods.NewDrawDevice(context, pixmap);
            NativeMethods.RunPage(document, page, drawDevice, ref matrix, IntPtr.Zero);
            NativeMethods.FreeDevice(drawDevice);
            drawDevice = IntPtr.Zero;

            Bitmap bm = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Imaging.BitmapData bmData = bm.LockBits(
                new System.Drawing.Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.ReadWrite,
                bm.PixelFormat);

            unsafe
            {
                byte* rgbData = (byte*)NativeMethods.GetSamples(context, pixmap);
                byte* dstData = (byte*)bmData.Scan0;
                for (int y = 0; y < height; y++)
                {
                    byte* dest = dstData;
                    byte* src = rgbData;
                    for (int x = 0; x < width; x++)
                    {
                        // Source pixels take 4 bytes with R, G, B first, while Format24bppRgb
                        // stores B, G, R in memory, so the bytes are written in reverse order.
                        dest[2] = src[0];
                        dest[1] = src[1];
                        dest[0] = src[2];
                        dest += 3;
                        src += 4;
                    }
                    // Destination rows advance by Stride, which may include padding beyond
                    // 3*width, while source rows are treated as tightly packed at 4*width.
                    dstData += bmData.Stride;
                    rgbData += 4 * width;
                }
            }
            bm.UnlockBits(bmData);
            NativeMethods.DropPixmap(context, pixmap);
            return bm;
        }
    }
}
