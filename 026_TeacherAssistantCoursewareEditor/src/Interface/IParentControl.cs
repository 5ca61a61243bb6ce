using System.Windows;

namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 内容控件所在的设计元素和画布
    /// </summary>
    public interface IParentControl
    {
        FrameworkElement ParentDesignerItem { get; set; }

        FrameworkElement ParentDesignerCanvas { get; set; }
    }
}
