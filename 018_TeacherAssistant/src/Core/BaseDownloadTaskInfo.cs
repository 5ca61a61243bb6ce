using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
namespace TeacherAssistant.Core
{
    /// <summary>
    /// 基础下载任务信息
    /// </summary>
    public class BaseDownloadTaskInfo<T> : DownloadInfo<T>
    {
        /// <summary>
        /// 选择章
        /// </summary>
        public TeachingChapter SelectChapter { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
    }
}
