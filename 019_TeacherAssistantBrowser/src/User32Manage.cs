using System;
using System.Runtime.InteropServices;

namespace TeacherAssistant.Browser
{
    /// <summary>
    /// 拖动窗体用到的 user32 函数
    /// </summary>
    public static class User32Manage
    {
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
