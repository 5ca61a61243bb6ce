namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    /// <summary>
    /// 操作状态
    /// </summary>
    public enum OnLineOperateEnum
    {
        Normal,// 普通状态，未打开
        Loading, // 正在下载状态
        Loaded,// 已下载
        Pause,//暂停
        Update,
        Error,//下载错误
    }
}
