/*
 * Writes analytics messages to log files through the base consumer and, when built with a project,
 * tags each message with that project unless it already has one.
 */
using System;
using System.Collections.Generic;

namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics
{
    /*
     * 以批量方式实时写日志的Consumer
     *
     */
    public class LoggingConsumer : ConcurrentLoggingConsumer
    {
        private string project;

        //<param name="logPath">存储数据的目录，必须为绝对路径。如果不存在将会自动创建。</param>
        public LoggingConsumer(string logPath) : base(logPath + "/") { }

        //<summary>
        //初始化 Concent Logging Consumer
        //</summary>
        //<param name="logPath">存储数据的目录，必须为绝对路径。如果不存在将会自动创建。</param>
        //<param name="project">项目标识</param>
        public LoggingConsumer(string logPath, string project) : this(logPath)
        {
            // A null or empty project is rejected; the one-argument constructor leaves project
            // null instead.
            if (project == null || project.Length == 0)
            {
                throw new ArgumentException("The project is invalid.");
            }

            this.project = project;
        }

        public override void Send(Dictionary<string, object> message)
        {
            // Adds to the caller's dictionary in place, and a "project" key already present wins.
            if (project != null && !message.ContainsKey("project"))
            {
                message.Add("project", project);
            }

            base.Send(message);
        }
    }

}
