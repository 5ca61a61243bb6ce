using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.Combination
{
    /// <summary>
    /// 组合对象属性面板的数据模型
    /// </summary>
    public class CombinationDataModel : ObservableObject
    {
    }
}
