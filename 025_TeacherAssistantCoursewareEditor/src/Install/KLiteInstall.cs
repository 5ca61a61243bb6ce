using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Installs the K-Lite codec pack that ships in the program's KLite folder, unless it is installed.
    /// </summary>
    public static class KLiteInstall
    {
        public const string SetupFileName = "K-Lite_Codec_Pack.exe";

        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\KLiteCodecPack_is1";

        public static void InstallKLiteCodec()
        {
            InstallKLiteCodec(AppDomain.CurrentDomain.BaseDirectory);
        }

        public static void InstallKLiteCodec(string rootPath)
        {
            try
            {
                if (IsInstalled())
                {
                    Log.Info("K-Lite解码器已安装");
                    return;
                }
                string setup = Path.Combine(Path.Combine(rootPath, "KLite"), SetupFileName);
                if (!File.Exists(setup))
                {
                    Log.Warning("K-Lite安装包不存在：{0}", setup);
                    return;
                }
                using (Process process = Process.Start(new ProcessStartInfo(setup, "/verysilent /norestart") { UseShellExecute = false }))
                {
                    process.WaitForExit();
                    Log.Info("K-Lite解码器安装结束，返回值：{0}", process.ExitCode);
                }
            }
            catch (Exception ex)
            {
                Log.Error("安装K-Lite解码器失败", ex);
            }
        }

        public static bool IsInstalled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallKey))
            {
                return key != null;
            }
        }
    }
}
