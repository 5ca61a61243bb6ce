using System.Collections.Generic;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 试题中的音视频
    /// </summary>
    public interface IQuestionsMedia
    {
        List<UserControl> MediaList { get; }

        void AddMedia(UserControl media);

        void StopAllMedia();

        void ClearMediaList();
    }
}
