using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics
{
    /// <summary>
    /// 把每条消息作为一行JSON追加到按天命名的日志文件(前缀 + yyyy-MM-dd.log),多个进程可同时写
    /// </summary>
    public class ConcurrentLoggingConsumer : IConsumer
    {
        private static readonly object SyncRoot = new object();
        private readonly string filenamePrefix;

        public ConcurrentLoggingConsumer(string filenamePrefix)
        {
            this.filenamePrefix = filenamePrefix;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filenamePrefix + "x")));
        }

        public virtual void Send(Dictionary<string, object> message)
        {
            string line = JsonConvert.SerializeObject(message) + Environment.NewLine;
            lock (SyncRoot)
            {
                using (var stream = new FileStream(filenamePrefix + DateTime.Now.ToString("yyyy-MM-dd") + ".log", FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(line);
                }
            }
        }

        public virtual void Flush()
        {
        }

        public virtual void Close()
        {
        }
    }
}
