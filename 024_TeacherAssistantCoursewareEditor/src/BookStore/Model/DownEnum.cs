/*
 * Lists the download states used in the book store model.
 */
namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    enum DownEnum
    {
        Loading,
        WaitLoading,
        Conplate,
        Normal,
        Pause,
        Cancle,
        Error,
    }
}
