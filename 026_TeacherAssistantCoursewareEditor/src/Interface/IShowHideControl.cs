namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 保存等操作时暂时隐藏的元素（如嵌入的 PPT 窗口）
    /// </summary>
    public interface IShowHideControl
    {
        void Hide();

        void Show();

        void ControlClose();
    }
}
