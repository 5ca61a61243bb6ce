namespace TeacherAssistant.CoursewareEditor.Model.Entity
{
    /// <summary>
    /// 原子结构示意图的四种样式（A、B带离子、C、D带离子），数值即保存在XML中的Type。
    /// </summary>
    public enum AtomStructType
    {
        AtomStructTypeA = 0,
        AtomStructTypeB = 1,
        AtomStructTypeC = 2,
        AtomStructTypeD = 3
    }
}
