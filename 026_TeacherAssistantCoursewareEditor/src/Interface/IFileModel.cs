namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 以文件为内容的元素
    /// </summary>
    public interface IFileModel
    {
        string SourceName { get; }

        string SourcePath { get; set; }
    }
}
