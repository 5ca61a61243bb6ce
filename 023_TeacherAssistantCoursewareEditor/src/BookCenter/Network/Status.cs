namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    /// <summary>
    /// Life cycle of a single network download task (same members as 024's NetDownloader.Status).
    /// </summary>
    public enum Status
    {
        Init,
        Prepare,
        Loading,
        Pause,
        Finish,
        Error,
        WaitForLoading,
        Cancle
    }
}
