namespace TeacherAssistant.CoursewareEditor.Model.Table
{
    /// <summary>
    /// 边框宽度选项：WidthId 为磅值文字，WidthName 为显示名称
    /// </summary>
    public class WidthModel
    {
        public string WidthId { get; set; }

        public string WidthName { get; set; }
    }
}
