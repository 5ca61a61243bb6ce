/*
 * Sets NameSpace for this request, and Init ignores the response text entirely.
 */
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class SystemErrorLogs: ModelBase
    {
        public SystemErrorLogs()
        {
            NameSpace = "netbk/clientErrorLogs";
        }

        public override void Init(string result)
        {
        }
    }
}
