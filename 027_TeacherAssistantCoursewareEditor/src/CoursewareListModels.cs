namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// A master (template) courseware of the Chinese courseware lists.
    /// </summary>
    public class MasterCoursewareModel
    {
    }

    /// <summary>
    /// One of the teacher's own coursewares of the Chinese courseware lists.
    /// </summary>
    public class MyCoursewareModel
    {
    }
}
