namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 当前网络服务状态
    /// </summary>
    public enum NetServiceEnum
    {
        /// <summary>
        /// 正常。
        /// </summary>
        Normal,
        /// <summary>
        /// 网络错误
        /// </summary>
        NetError,
        /// <summary>
        /// 服务器错误
        /// </summary>
        ServerError
    }
}
