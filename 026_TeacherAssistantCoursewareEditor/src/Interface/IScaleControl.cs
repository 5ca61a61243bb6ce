namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 随缩放调整文字的元素
    /// </summary>
    public interface IScaleControl
    {
        void SetRichTextBoxScale();
    }
}
