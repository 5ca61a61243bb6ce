using System;
using System.Runtime.InteropServices;

namespace Quanevel.Common.User32Helper
{
    /// <summary>
    /// user32 calls.
    /// </summary>
    public static class User32Manage
    {
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
    }
}
