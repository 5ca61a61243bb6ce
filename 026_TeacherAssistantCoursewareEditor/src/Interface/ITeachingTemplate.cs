namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 教学模板元素
    /// </summary>
    public interface ITeachingTemplate
    {
        string GetInterfaceName();
    }
}
