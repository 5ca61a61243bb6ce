using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace TeacherAssistant.CoursewareEditor.WindowResize
{
    /// <summary>
    /// Lets a borderless window be resized by dragging the given border elements: pressing one hands the
    /// sizing loop to the system (WM_SYSCOMMAND SC_SIZE with the border's edge).
    /// </summary>
    public class WindowResizer
    {
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_SIZE = 0xF000;

        private readonly Window window;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public WindowResizer(Window window, WindowBorder[] borders)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            this.window = window;
            foreach (var border in borders)
            {
                var position = border.Position;
                border.Element.Cursor = GetCursor(position);
                border.Element.PreviewMouseLeftButtonDown += (s, e) => Resize(position);
            }
        }

        private void Resize(BorderPosition position)
        {
            if (window.WindowState != WindowState.Normal)
            {
                return;
            }
            var hwnd = new WindowInteropHelper(window).Handle;
            SendMessage(hwnd, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)position), IntPtr.Zero);
        }

        private static Cursor GetCursor(BorderPosition position)
        {
            switch (position)
            {
                case BorderPosition.Left:
                case BorderPosition.Right:
                    return Cursors.SizeWE;
                case BorderPosition.Top:
                case BorderPosition.Bottom:
                    return Cursors.SizeNS;
                case BorderPosition.TopLeft:
                case BorderPosition.BottomRight:
                    return Cursors.SizeNWSE;
                default:
                    return Cursors.SizeNESW;
            }
        }
    }
}
