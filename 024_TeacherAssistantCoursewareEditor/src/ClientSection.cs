
/*
 * Names the two client school sections, numbered 1 and 2.
 */
namespace TeacherAssistant.CoursewareEditor
{
    public enum ClientSection
    {
        XiaoXue = 1,
        ChuZhong = 2
    }
}
