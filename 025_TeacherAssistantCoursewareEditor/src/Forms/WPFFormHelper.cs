using System;
using System.Runtime.InteropServices;

namespace TeacherAssistant.CoursewareEditor.CommonUtils.Forms
{
    /// <summary>
    /// user32 window-style calls for WPF windows (layered, transparent windows).
    /// </summary>
    public static class WPFFormHelper
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetLayeredWindowAttributes(IntPtr hwnd, uint crKey, byte bAlpha, uint dwFlags);
    }
}
