using System;
using MireRa.Interop;

namespace MireRa.Windows
{
    public static class Screenshot
    {
        private const int LOGPIXELSX = 88;

        /// <summary>
        /// The screen's scale factor: physical pixels per device-independent unit (1.5 at 144 DPI).
        /// </summary>
        public static double GetScale()
        {
            IntPtr hdc = NativeMethods.GetDC(IntPtr.Zero);
            try
            {
                return NativeMethods.GetDeviceCaps(hdc, LOGPIXELSX) / 96.0;
            }
            finally
            {
                NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
            }
        }
    }
}
