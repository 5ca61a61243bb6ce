using System.Windows;

namespace TeacherAssistant.CoursewareEditor.Play
{
    /// <summary>
    /// Windows the courseware player leaves open beside the editor (the blackboard), closed with the editor.
    /// </summary>
    public static class PlayDataCache
    {
        public static Window BlackBoardView { get; set; }
    }
}
