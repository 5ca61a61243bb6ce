namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 批改类型。
    /// </summary>
    public enum MarkType
    {
        人工 = 1,
        自动 = 2
    }
}
