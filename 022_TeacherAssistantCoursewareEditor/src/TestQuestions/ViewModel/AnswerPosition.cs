using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    /// <summary>
    /// The two end points of the answer line drawn between a pair of matching items.
    /// </summary>
    public class AnswerPosition
    {
        public Point P1 { get; set; }

        public Point P2 { get; set; }
    }
}
