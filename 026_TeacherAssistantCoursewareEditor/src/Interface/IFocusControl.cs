using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 含文字编辑框的元素
    /// </summary>
    public interface IFocusControl
    {
        RichTextBox FocusControl();

        void FocusableControl();
    }
}
