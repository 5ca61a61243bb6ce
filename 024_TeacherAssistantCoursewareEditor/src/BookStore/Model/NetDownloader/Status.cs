/*
 * Lists the states a network download moves through, from Init onward.
 */
namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    public enum Status
    {
        Init,
        Prepare,
        Loading,
        Pause,
        Finish,
        Error,
        WaitForLoading,
        Cancle
    }
}
