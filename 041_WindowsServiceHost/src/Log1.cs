using System;
using System.IO;
using System.Text;

namespace WindowsServiceHost
{
    /// <summary>
    /// 服务程序日志：每天一个文件，写在程序目录的Log文件夹下（LogManager.ClearOldLog清理旧文件）。
    /// </summary>
    public static class Log1
    {
        private static readonly object sync = new object();

        public static void Info(string message)
        {
            Write("INFO", message, null);
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", string.Format(format, args), null);
        }

        public static void Error(string message, Exception ex = null)
        {
            Write("ERROR", message, ex);
        }

        public static void Error(Exception ex, string message = null)
        {
            Write("ERROR", message, ex);
        }

        public static void Error(string message, string detail)
        {
            Write("ERROR", message + " " + detail, null);
        }

        private static void Write(string level, string message, Exception ex)
        {
            try
            {
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message;
                if (ex != null)
                    line += Environment.NewLine + ex;
                lock (sync)
                {
                    Directory.CreateDirectory(Quanevel.Common.LogManager.LogDirectory);
                    File.AppendAllText(Path.Combine(Quanevel.Common.LogManager.LogDirectory, "WindowsServiceHost_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        line + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch
            {
                // 日志写不进去不影响服务
            }
        }
    }
}
