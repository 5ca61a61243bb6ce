using System.Net;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// One NetProxy request and the key its answer is handed back with.
    /// </summary>
    public class CommonHttpWebRequest
    {
        public HttpWebRequest request;
        public object resultkey;
    }
}
