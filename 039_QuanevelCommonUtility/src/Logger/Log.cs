using System;
using System.IO;
using System.Text;

namespace Quanevel.Common.Utility.Logger
{
    /// <summary>
    /// The suite's log: one text file a day under the program's Log folder.
    /// </summary>
    public static class Log
    {
        private static readonly object sync = new object();

        /// <summary>
        /// Folder of the log files; the program's own Log folder unless set.
        /// </summary>
        public static string LogDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void Debug(object message, Exception ex = null) { Write("DEBUG", message, ex); }

        public static void Info(object message, Exception ex = null) { Write("INFO", message, ex); }

        public static void Warn(object message, Exception ex = null) { Write("WARN", message, ex); }

        public static void Error(object message, Exception ex = null) { Write("ERROR", message, ex); }

        public static void Fatal(object message, Exception ex = null) { Write("FATAL", message, ex); }

        private static void Write(string level, object message, Exception ex)
        {
            try
            {
                var line = new StringBuilder();
                line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(level).Append("] ").Append(message);
                if (ex != null)
                    line.AppendLine().Append(ex);
                lock (sync)
                {
                    Directory.CreateDirectory(LogDirectory);
                    File.AppendAllText(Path.Combine(LogDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), line.AppendLine().ToString(), Encoding.UTF8);
                }
            }
            catch (IOException)
            {
                // A log that cannot be written never stops the caller.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
