/*
 * Declares P/Invoke bindings for the user32 functions ClientToScreen and MoveWindow, plus a POINT
 * struct whose sequential layout matches the native two-int structure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.WebBrowserOnTransparentWindow
{
    #region API
    internal static class Win32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
            /// <summary>
            /// Convert.ToInt32 rounds to the nearest integer, with halves going to even: 2.5
            /// becomes 2 and 3.5 becomes 4.
            /// </summary>
            public POINT(Point pt)
            {
                this.X = Convert.ToInt32(pt.X);
                this.Y = Convert.ToInt32(pt.Y);
            }
        }

        /// <summary>
        /// Converts lpPoint in place from client coordinates of hWnd to screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);


        [DllImport("user32.dll")]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

    }
    #endregion
}
