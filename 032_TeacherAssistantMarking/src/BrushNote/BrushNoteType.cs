namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// 批改工具（数值即涂改项的 propertieType）。
    /// </summary>
    public enum BrushNoteType
    {
        None = 0,
        Correct = 1,
        HalfCorrect = 2,
        Erro = 3,
        Circle = 4,
        Text = 5,
        Pen = 6,
        Erase = 7
    }
}
