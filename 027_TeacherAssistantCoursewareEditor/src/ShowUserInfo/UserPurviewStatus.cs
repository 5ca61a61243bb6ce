namespace TeacherAssistant.CoursewareEditor.Model.ShowUserInfo
{
    /// <summary>
    /// 用户权限的状态
    /// </summary>
    public enum UserPurviewStatus
    {
        /// <summary>
        /// 从未登录软件
        /// </summary>
        Never,
        /// <summary>
        /// 已经过期
        /// </summary>
        Maturity,
        /// <summary>
        /// 即将过期
        /// </summary>
        Expiring,
        /// <summary>
        /// 普通状态
        /// </summary>
        Normal
    }
}
