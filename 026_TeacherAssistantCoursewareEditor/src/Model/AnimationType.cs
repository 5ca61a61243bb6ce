namespace TeacherAssistant.CoursewareEditor.Core.Model
{
    /// <summary>
    /// 动画类型
    /// </summary>
    public enum AnimationType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 进入
        /// </summary>
        ShowUp,
        /// <summary>
        /// 强调
        /// </summary>
        Stress,
        /// <summary>
        /// 退出
        /// </summary>
        Disappear,
    }
}
