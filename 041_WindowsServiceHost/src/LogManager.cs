using System;
using System.IO;

namespace Quanevel.Common
{
    /// <summary>
    /// 程序目录Log文件夹里的日志：超过保留天数的旧文件在服务启动时清理。
    /// </summary>
    public static class LogManager
    {
        public const int KeepDays = 30;

        public static string LogDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void ClearOldLog()
        {
            if (!Directory.Exists(LogDirectory))
                return;
            DateTime limit = DateTime.Now.AddDays(-KeepDays);
            foreach (string file in Directory.GetFiles(LogDirectory, "*.log", SearchOption.AllDirectories))
            {
                if (File.GetLastWriteTime(file) < limit)
                    File.Delete(file);
            }
        }
    }
}
