namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 可重新选择文件的元素
    /// </summary>
    public interface IResetFile
    {
        void ResetFile();
    }
}
