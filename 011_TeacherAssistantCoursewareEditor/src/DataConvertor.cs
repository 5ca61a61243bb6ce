using System.Collections.Generic;
using System.Linq;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.Plugin
{
    /// <summary>
    /// Turns the host's teaching chapters into the editor's chapter models.
    /// </summary>
    public static class DataConvertor
    {
        public static List<ChapterModel> ChapterTreeConvertor(List<ITeachingChapter> chapterTree)
        {
            return chapterTree == null ? new List<ChapterModel>() : chapterTree.Select(ChapterConvertor).ToList();
        }

        public static ChapterModel ChapterConvertor(ITeachingChapter chapter)
        {
            return chapter == null ? null : new ChapterModel { Id = chapter.Id, Title = chapter.ObjectName };
        }
    }
}
