// Keeps the host program's path the host hands over; only this plug-in uses it.
namespace TeacherAssistant.CoursewareEditor.Comm.ViewModel
{
    public static class WpsStart
    {
        public static string FileName { get; set; }
    }
}
