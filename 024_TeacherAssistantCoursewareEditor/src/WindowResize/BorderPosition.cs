namespace TeacherAssistant.CoursewareEditor.WindowResize
{
    /// <summary>
    /// The border or corner of a window being resized; the values are the system's sizing edges (WMSZ_*).
    /// </summary>
    public enum BorderPosition
    {
        Left = 1,
        Right = 2,
        Top = 3,
        TopLeft = 4,
        TopRight = 5,
        Bottom = 6,
        BottomLeft = 7,
        BottomRight = 8
    }
}
