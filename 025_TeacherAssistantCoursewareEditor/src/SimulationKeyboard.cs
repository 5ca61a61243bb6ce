using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Security.Permissions;
using System.Security;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    public static class SimulationKeyboard
    {
        /// <summary>
        /// These keys must be sent with the extended-key flag. Without it, Windows treats the scan
        /// code as the numeric-keypad or left-hand key with the same code.
        /// </summary>
        private static readonly Key[] ExtendedKeys = new[]{
            Key.RightAlt, Key.RightCtrl,
            Key.NumLock, Key.Insert, Key.Delete, Key.Home, Key.End, Key.Prior, Key.Next,
            Key.Up, Key.Down, Key.Left, Key.Right,
            Key.Apps,
            Key.RWin, Key.LWin
        };

        /// <summary>
        /// Sends a key down event to the foreground window
        /// </summary>
        /// <param name="key">Key code</param>
        public static void Press(Key key)
        {
            SendKeyboardInput(key, true);
        }

        /// <summary>
        /// Sends a key up event to the foreground window
        /// </summary>
        /// <param name="key">Key code</param>
        public static void Release(Key key)
        {
            SendKeyboardInput(key, false);
        }

        /// <summary>
        /// Throws Key Ups for all currently pressed keys
        /// </summary>
        public static void Reset()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                // Key.None stands for no key and is skipped. Only keys WPF currently reports as
                // down are released.
                if (key != Key.None)
                {
                    if ((Keyboard.GetKeyStates(key) & KeyStates.Down) > 0)
                    {
                        Release(key);
                    }
                }
            }
        }
        /// <summary>
        /// Simulates pressing keyboard buttons
        /// </summary>
        /// <param name="key">Key code</param>
        /// <remarks>Sends a key down followed by a key up</remarks>
        public static void Type(Key key)
        {
            Press(key);
            Release(key);
        }

        /// <summary>
        /// Types the given text using the keyboard
        /// </summary>
        public static void Type(string text)
        {
            foreach (char c in text)
            {
                // VkKeyScan returns the virtual key in the low byte and the shift state in the
                // high byte. For example, 'A' gives 0x141: Shift is set and the key is 0x41.
                var vkPlusShift = NativeMethods.VkKeyScan(c);
                bool shift = (vkPlusShift & 0x100) == 0x100;
                var vk = vkPlusShift & 0xFF;
                var key = KeyInterop.KeyFromVirtualKey(vk);
                if (shift)
                {
                    Type(key, new Key[] { Key.LeftShift });
                }
                else
                {
                    Type(key);
                }
            }
        }

        /// <summary>
        /// Simulates typing keyboard buttons while keeping middle keys down
        /// </summary>
        /// <param name="key">Key to type</param>
        /// <param name="modifierKeys">Modifier keys to press when typing</param>
        /// <remarks>Similar to pressing [A] while holding CTRL-SHIFT on the keyboard</remarks>
        private static void Type(Key key, Key[] modifierKeys)
        {
            // Modifiers go down in the given order and come up in reverse. For Ctrl+Shift that is
            // Ctrl down, Shift down, then Shift up, Ctrl up.
            foreach (Key k in modifierKeys)
            {
                Press(k);
            }

            Type(key);

            foreach (Key k in modifierKeys.Reverse())
            {
                Release(k);
            }
        }

        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        private static void SendKeyboardInput(Key key, bool press)
        {
            var secPerm = new PermissionSet(PermissionState.Unrestricted);
            secPerm.Demand();

            var input = new NativeMethods.INPUT();
            input.type = NativeMethods.INPUT_KEYBOARD;

            input.union.keyboardInput.wVk = (short)KeyInterop.VirtualKeyFromKey(key);
            // When a scan code exists, the input is sent as a scan code. Keys without one fall
            // back to sending the virtual key.
            input.union.keyboardInput.wScan = (short)NativeMethods.MapVirtualKey(input.union.keyboardInput.wVk, NativeMethods.MAPVK_VK_TO_VSC);

            int flags = 0;
            if (input.union.keyboardInput.wScan > 0) flags |= NativeMethods.KEYEVENTF_SCANCODE;
            if (!press) flags |= NativeMethods.KEYEVENTF_KEYUP;

            input.union.keyboardInput.dwFlags = flags;

            if (ExtendedKeys.Contains(key))
            {
                input.union.keyboardInput.dwFlags |= NativeMethods.KEYEVENTF_EXTENDEDKEY;
            }

            input.union.keyboardInput.time = 0;
            input.union.keyboardInput.dwExtraInfo = new IntPtr(0);

            // SendInput returns how many events it inserted. Zero means the event was not
            // delivered, and the system error is raised as a Win32Exception.
            if (NativeMethods.SendInput(1, ref input, Marshal.SizeOf(input)) == 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
