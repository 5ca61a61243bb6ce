namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 选中和取消选中时有自己表现的元素
    /// </summary>
    public interface ISelectControl
    {
        void Selected();

        void UnSelected();
    }
}
