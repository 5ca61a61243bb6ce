using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MireRa.Logger
{
    /// <summary>
    /// 程序的日志类别
    /// </summary>
    public sealed class Default { private Default() { } }

    /// <summary>
    /// 进程间通信的日志类别
    /// </summary>
    public sealed class IPC { private IPC() { } }

    /// <summary>
    /// 按类别写入的日志：每个类别一个文件，位于程序目录的 Logs 文件夹
    /// </summary>
    /// <typeparam name="T">日志类别</typeparam>
    public static class Log<T>
    {
        private static readonly object sync = new object();

        /// <summary>
        /// 日志文件的完整路径
        /// </summary>
        public static string FileName { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", typeof(T).Name + ".log");

        public static void Info(object message, Exception exception = null) => Write("INFO", message, exception);

        public static void Warn(object message, Exception exception = null) => Write("WARN", message, exception);

        public static void Error(object message, Exception exception = null) => Write("ERROR", message, exception);

        public static void Fatal(object message, Exception exception = null) => Write("FATAL", message, exception);

        private static void Write(string level, object message, Exception exception)
        {
            var line = new StringBuilder();
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(Process.GetCurrentProcess().Id).Append("] ").Append(level).Append(' ').Append(message);
            if (exception != null)
                line.AppendLine().Append(exception);
            var bytes = Encoding.UTF8.GetBytes(line.AppendLine().ToString());
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                    // 其他进程可能同时写入同一类别的日志
                    using (var stream = new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                        stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (IOException)
            {
                // 日志写不进去时不影响调用方
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    /// <summary>
    /// 程序的日志（<see cref="Default"/> 类别）
    /// </summary>
    public static class Log
    {
        public static string FileName => Log<Default>.FileName;

        public static void Info(object message, Exception exception = null) => Log<Default>.Info(message, exception);

        public static void Warn(object message, Exception exception = null) => Log<Default>.Warn(message, exception);

        public static void Error(object message, Exception exception = null) => Log<Default>.Error(message, exception);

        public static void Fatal(object message, Exception exception = null) => Log<Default>.Fatal(message, exception);
    }
}
