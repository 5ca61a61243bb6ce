using System;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Facts about the machine the editor runs on.
    /// </summary>
    public static class SystemUtils
    {
        public static int GetScreenCount()
        {
            return System.Windows.Forms.Screen.AllScreens.Length;
        }

        /// <summary>
        /// Windows 8 or later (NT 6.2 and up).
        /// </summary>
        public static bool IsWin8()
        {
            Version version = Environment.OSVersion.Version;
            return Environment.OSVersion.Platform == PlatformID.Win32NT
                && (version.Major > 6 || (version.Major == 6 && version.Minor >= 2));
        }
    }
}
