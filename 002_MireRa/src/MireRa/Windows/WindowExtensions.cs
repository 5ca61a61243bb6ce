using System;
using System.Windows;
using System.Windows.Interop;

namespace MireRa.Windows
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Makes the native window behind the handle the owner of this window. A zero handle
        /// leaves the window without an owner.
        /// </summary>
        public static void SetOwner(this Window window, IntPtr owner)
        {
            new WindowInteropHelper(window).Owner = owner;
        }
    }
}
