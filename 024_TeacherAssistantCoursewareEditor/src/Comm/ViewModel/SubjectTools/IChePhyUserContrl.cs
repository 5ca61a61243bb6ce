/*
 * Lets a subject tool control block clicks on an image, found by index string, during a download,
 * and report whether it can be clicked.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.ViewModel.SubjectTools
{
    public interface IChePhyUserContrl
    {
        /// <summary>
        /// 禁用下载 来进行点击调节
        /// </summary>
        void ForbidenForDownload(string imgIndex, bool isForbiden = true);

        /// <summary>
        /// 是怎否可以点击（进行点击调节）
        /// </summary>
        bool CanClickForDownload(string imgIndex);
    }
}
