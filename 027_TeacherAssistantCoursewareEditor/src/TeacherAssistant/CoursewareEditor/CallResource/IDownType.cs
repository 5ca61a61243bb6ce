namespace TeacherAssistant.CoursewareEditor.CallResource
{
    /// <summary>
    /// What part of a resource a download applies (e.g. PPTApplyPage: all pages or a page range).
    /// </summary>
    public interface IDownType
    {
    }
}
