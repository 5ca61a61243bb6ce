namespace TeacherAssistant.CoursewareEditor.UIBaseLib.DownLoadButtonAnimation
{
    /// <summary>
    /// 下载状态。LoaderInfoBase.Status 的类型；代码中没有读写它的具体取值。
    /// </summary>
    public enum Status
    {
    }
}
