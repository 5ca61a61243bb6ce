using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Registration of dsoframer.ocx (the Office frame control) that ships beside the program.
    /// </summary>
    public static class DllRegister
    {
        /// <summary>
        /// CLSID of the DSO framer control.
        /// </summary>
        private const string DsoFramerClsid = "{00460182-9E5E-11D5-B7C8-B8269041DD57}";

        public static string OcxPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dsoframer.ocx"); }
        }

        /// <summary>
        /// Registers the control with regsvr32 without checking first; true when regsvr32 succeeded.
        /// </summary>
        public static bool RegisterNoCheck()
        {
            if (!File.Exists(OcxPath))
            {
                throw new FileNotFoundException("dsoframer.ocx不存在", OcxPath);
            }
            using (Process process = Process.Start(new ProcessStartInfo
            {
                FileName = "regsvr32.exe",
                Arguments = "/s \"" + OcxPath + "\"",
                UseShellExecute = false,
                CreateNoWindow = true
            }))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }

        public static bool IsRegistered()
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + DsoFramerClsid))
            {
                return key != null;
            }
        }

        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
