using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 对齐方式（表格与文字属性面板共用的实例）
    /// </summary>
    public class AlignmentModel : ObservableObject
    {
    }
}
