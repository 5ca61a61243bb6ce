/*
 * Copies a screen rectangle into a new bitmap with the GDI BitBlt call. Callers reach it through
 * the single instance that GetInstanse creates on first use.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace TeacherAssistant.Controls.ShotScreen
{
    public class ImageTool
    {
        public static ImageTool _instanse;
        public static ImageTool GetInstanse()
        {
            if (null == _instanse)
                _instanse = new ImageTool();
            return _instanse;
        }
        private ImageTool()
        {

        }


        [DllImport("gdi32.dll")]
        private static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        /// <summary>
        /// 截屏
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap ShotScreen(int width, int height, int left, int top)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Graphics.FromHwnd(IntPtr.Zero) targets the whole screen. Its device context,
                // held in desthdc, is the BitBlt source, and the bitmap's context is the target.
                Graphics g = Graphics.FromHwnd(IntPtr.Zero);
                IntPtr desthdc = g.GetHdc();
                IntPtr srchdc = graphics.GetHdc();
                // Copies width × height pixels, starting at screen point (left, top), to the
                // bitmap's origin. Both device contexts are released before the caller gets the
                // bitmap.
                int intVal = BitBlt(srchdc, 0, 0, width, height, desthdc, left,top, 0x40cc0020);
                graphics.ReleaseHdc();
                g.ReleaseHdc();
            }

            return bitmap;
        }
    }
}
