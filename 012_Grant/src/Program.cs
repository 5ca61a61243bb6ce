/*
 * Runs three setup steps in order: it registers an ActiveX control, gives the Everyone account
 * full control of the program's own folder on OS major version 6 or later, and installs a codec.
 * Each step's outcome is written to the console and the log. Register and AddDirectorySecurity
 * catch their own exceptions, so a failure in either does not stop the codec install.
 */
using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace Grant
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                Register();

                if(Environment.OSVersion.Version.Major >= 6)
                {
                    AddDirectorySecurity(AppDomain.CurrentDomain.BaseDirectory, "Everyone", FileSystemRights.FullControl, AccessControlType.Allow);
                }

                KLiteInstall.InstallKLiteCodec();
            }
            catch (Exception ex)
            {
                // Only exceptions from the version check or the codec install reach this handler.
                Log.Error(ex);
            }
        }

        private static void Register()
        {
            // The flag is cleared first, so it stays false when registration returns false or
            // throws.
            OcxIsRegister.SetIsRegister(false);

            try
            {
                bool result = DllRegister.RegisterNoCheck();
                if(result)
                {
                    Console.WriteLine("dsoframer.ocx注册成功");
                    Log.Info("dsoframer.ocx注册成功");

                    OcxIsRegister.SetIsRegister(true);
                }
                else
                {
                    Console.WriteLine("dsoframer.ocx注册失败");
                    Log.Info("dsoframer.ocx注册失败");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("dsoframer.ocx注册失败");
                Log.Error("dsoframer.ocx注册失败", ex);
            }
        }

        /// <summary>
        /// The rule is added to the existing rules, not in place of them, and any failure is only
        /// logged.
        /// </summary>
        private static void AddDirectorySecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(FileName);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // These inheritance flags make the rule also apply to subfolders and files under
                // the folder.
                dSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, ControlType));
                dInfo.SetAccessControl(dSecurity);

                Console.WriteLine("设置文件夹权限成功：{0}", FileName);
                Log.Info("设置文件夹权限成功：{0}", FileName);
            }
            catch (Exception ex)
            {
                Log.Error("设置文件夹权限失败", ex);
            }
        }
    }
}
