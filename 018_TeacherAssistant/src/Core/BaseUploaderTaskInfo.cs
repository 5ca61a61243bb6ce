using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Classroom;
using Quanevel.Common.Utility;
namespace TeacherAssistant.Core
{
    /// <summary>
    /// 基础上传任务信息
    /// </summary>
    public class BaseUploaderTaskInfo<T> : UploaderInfo<T> 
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

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string RealName { get; set; }

    }
}
