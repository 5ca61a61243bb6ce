namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 放映时停止播放的元素
    /// </summary>
    public interface IPlayStop
    {
        void StopAtPlayMode();

        bool CanDelete { get; }
    }
}
