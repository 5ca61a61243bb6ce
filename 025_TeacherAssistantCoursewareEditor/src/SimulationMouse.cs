using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Sends mouse clicks to the foreground window at the cursor, like SimulationKeyboard does keys.
    /// </summary>
    public static class SimulationMouse
    {
        private const int INPUT_MOUSE = 0;
        private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const int MOUSEEVENTF_LEFTUP = 0x0004;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        private const int MOUSEEVENTF_RIGHTUP = 0x0010;
        private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        private const int MOUSEEVENTF_MIDDLEUP = 0x0040;

        public static void Click(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Right:
                    SendMouseInput(MOUSEEVENTF_RIGHTDOWN);
                    SendMouseInput(MOUSEEVENTF_RIGHTUP);
                    break;
                case MouseButton.Middle:
                    SendMouseInput(MOUSEEVENTF_MIDDLEDOWN);
                    SendMouseInput(MOUSEEVENTF_MIDDLEUP);
                    break;
                default:
                    SendMouseInput(MOUSEEVENTF_LEFTDOWN);
                    SendMouseInput(MOUSEEVENTF_LEFTUP);
                    break;
            }
        }

        private static void SendMouseInput(int flags)
        {
            var input = new NativeMethods.INPUT();
            input.type = INPUT_MOUSE;
            input.union.mouseInput.dwFlags = flags;
            if (NativeMethods.SendInput(1, ref input, Marshal.SizeOf(input)) == 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
