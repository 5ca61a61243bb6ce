// TeacherAssistant.CoursewareEditor.Comm.ViewModel.WpsStart: no source in the first commit; only this
// plug-in uses it (it keeps the host program's path the host hands over).
namespace TeacherAssistant.CoursewareEditor.Comm.ViewModel
{
    public static class WpsStart
    {
        public static string FileName { get; set; }
    }
}
