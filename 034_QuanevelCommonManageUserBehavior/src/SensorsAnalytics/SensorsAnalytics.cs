using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics
{
    /// <summary>
    /// 神策埋点:事件写入 LoggingConsumer 的日志目录(程序目录下 SensorsAnalytics)
    /// </summary>
    public class SensorsAnalytics
    {
        public static SensorsAnalytics Instance { get; } = new SensorsAnalytics(
            new LoggingConsumer(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SensorsAnalytics")));

        private readonly IConsumer consumer;

        public SensorsAnalytics(IConsumer consumer)
        {
            this.consumer = consumer;
        }

        /// <summary>
        /// 记录事件,distinct_id 为登录用户Id(未登录时为机器名)
        /// </summary>
        public void Track(string eventName, Dictionary<string, object> properties)
        {
            var message = new Dictionary<string, object>
            {
                { "type", "track" },
                { "event", eventName },
                { "distinct_id", ManagexAPI.LoginUserId ?? Environment.MachineName },
                { "time", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds },
                { "properties", properties }
            };
            consumer.Send(message);
        }
    }
}
