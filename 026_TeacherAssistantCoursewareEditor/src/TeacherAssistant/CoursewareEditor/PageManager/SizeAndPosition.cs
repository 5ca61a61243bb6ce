namespace TeacherAssistant.CoursewareEditor.PageManager
{
    /// <summary>
    /// 窗口的位置和大小
    /// </summary>
    public class SizeAndPosition
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
