namespace TeacherAssistant.CoursewareEditor.Play.View
{
    /// <summary>
    /// The presenter's show: the same window as the slide show.
    /// </summary>
    public class PresenterView : SlideShowView
    {
    }
}
