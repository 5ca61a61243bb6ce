/*
 * Declares the Win32 WM_COPYDATA message, the COPYDATASTRUCT layout with an ANSI string payload,
 * and ChangeWindowMessageFilter. The constructor and the loaded handler call
 * ChangeWindowMessageFilter with flag 1 (allow), so WM_COPYDATA messages from other processes can
 * get through UIPI filtering.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace TeacherAssistant.Modules.WebStart
{
    public class WebGetMessage
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        public const int WM_COPYDATA = 0x004A;

        [DllImport("user32", EntryPoint = "ChangeWindowMessageFilter")]
        public static extern bool ChangeWindowMessageFilter(uint msg, int flags);


        public WebGetMessage()
        {
            ChangeWindowMessageFilter(WM_COPYDATA, 1);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ChangeWindowMessageFilter(WM_COPYDATA, 1);
        }


        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                // The payload is copied from the sender's lParam pointer into managed memory.
                CopyDataStruct copyData = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
            }

            return hwnd;
        }
    }
}
