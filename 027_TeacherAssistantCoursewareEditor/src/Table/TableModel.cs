namespace TeacherAssistant.CoursewareEditor.Model.Table
{
    /// <summary>
    /// 表格数据
    /// </summary>
    public class TableModel
    {
    }
}
