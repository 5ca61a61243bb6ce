namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 任务类型
    /// </summary>
    public enum ETaskMode
    {
        /// <summary>
        /// 书架
        /// </summary>
        BookShelf = 0x0, //书架
        /// <summary>
        /// 下载
        /// </summary>
        Download = 0x1, //下载、预览
        /// <summary>
        /// 上传
        /// </summary>
        Upload = 0x2, //上传
        /// <summary>
        /// 发布
        /// </summary>
        Publish = 0x3, //发布
        /// <summary>
        /// 审核
        /// </summary>
        Audited = 0x4, //审核
        /// <summary>
        /// 评论
        /// </summary>
        Comment = 0x5, //评论
        /// <summary>
        /// 通知
        /// </summary>
        Notice = 0x6
    }
}
