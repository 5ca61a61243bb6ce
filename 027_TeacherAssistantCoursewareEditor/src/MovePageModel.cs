namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 一次页面移动：原位置和新位置（从 0 起）
    /// </summary>
    public class MovePageModel
    {
        public int OldIndex { get; set; }

        public int NewIndex { get; set; }
    }
}
