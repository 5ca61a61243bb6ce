namespace TeacherAssistant.CoursewareEditor.CallResource
{
    /// <summary>
    /// 调用资源管理类数据类
    /// </summary>
    public interface ICallResoucreTaskInfo
    {

        /// <summary>
        /// 本地资源调用数据类
        /// </summary>
        LocalCallResoucre LocalRes { get; set; }
    }
}
