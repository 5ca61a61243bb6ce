namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 可被选中的画布元素
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
