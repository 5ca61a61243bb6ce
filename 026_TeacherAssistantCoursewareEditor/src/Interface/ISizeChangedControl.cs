namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 元素大小改变时重新排版
    /// </summary>
    public interface ISizeChangedControl
    {
        void ControlSizeChanged();
    }
}
