namespace TeacherAssistant.CoursewareEditor.Model.SubjectTools
{
    /// <summary>
    /// A Chinese subject tool as the tool list shows and downloads it.
    /// </summary>
    public class ChineseToolsModel
    {
    }
}
