/*
 * Opens a file through the Windows ShellExecute API and falls back step by step. The default verb
 * is tried first; if the file type has no association, the "edit" verb is tried, then the system
 * Open With dialog through rundll32. Any other failure throws InvalidOperationException wrapping
 * the last Win32 error.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MireRa.Diagnostics {
    public static class Shell {
        private const int SW_SHOWNORMAL = 1;
        private const int SE_ERR_NOASSOC = 0x1F;

        /// <summary>
        /// ShellExecute returns a value above 32 on success and an error code of 32 or less on
        /// failure.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute", SetLastError = true)]
        public static extern int Execute(IntPtr hWnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);


        public static void Execute(string fileName) => Execute(fileName, null, null);

        public static void Execute(string fileName, string arguments) => Execute(fileName, arguments, null);

        public static void Execute(string fileName, string arguments, string workingDirectory) {
            // A null operation asks the shell for the file type's default verb.
            int iResult = Execute(IntPtr.Zero, null, fileName, arguments, workingDirectory, SW_SHOWNORMAL);
            if (iResult > 32) {
                return;
            }
            if (iResult == SE_ERR_NOASSOC) {
                iResult = Execute(IntPtr.Zero, "edit", fileName, arguments, workingDirectory, SW_SHOWNORMAL);
                if (iResult > 32) {
                    return;
                }
                if (iResult == SE_ERR_NOASSOC) {
                    if (Execute(IntPtr.Zero, null, "rundll32.exe", string.Concat("shell32.dll, OpenAs_RunDLL ", fileName), null, SW_SHOWNORMAL) > 32) {
                        return;
                    }
                }
            }
            // Win32Exception with no arguments picks up the last Win32 error code, which
            // SetLastError = true on the import keeps available.
            throw new InvalidOperationException($"打开/启动“{fileName}”时产生异常。", new Win32Exception());
        }
    }
}
