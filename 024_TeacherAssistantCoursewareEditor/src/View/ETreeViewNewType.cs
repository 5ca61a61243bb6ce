namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// Type of node created in a resource tree; None means no new node.
    /// </summary>
    public enum ETreeViewNewType
    {
        None, 
        /// <summary>
        /// 本地课件
        /// </summary>
        LocalCourseware,
        /// <summary>
        /// 共享课件
        /// </summary>
        ShareCourseware,
        /// <summary>
        /// 模板课件
        /// </summary>
        ModelCourseware,
        /// <summary>
        /// 调用资源
        /// </summary>
        InvokeResource,
        /// <summary>
        /// 云盘资源的新建
        /// </summary>
        YunPan
    }
}
