// Part of the stand-in platform back end of TeacherAssistant (018): the calls of the main
// window's settings (help page: the user's feedback).
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        partial void AddStartRoutes()
        {
            routes["UserFeedbackUrl"] = Feedback;
        }

        /// <summary>
        /// Takes the feedback of a known user with some text.
        /// </summary>
        private JObject Feedback(Request r)
        {
            if (SessionOrUser(r) == null) return Refuse("000003", "用户不存在");
            if (string.IsNullOrWhiteSpace(Field(r.Body, "feedContext"))) return Refuse("000001", "反馈内容为空");
            return Ok();
        }
    }
}
