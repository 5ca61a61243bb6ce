using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;

namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// The user last set through CoursewareEditorApp.ShowUser, as the network calls read it back.
    /// </summary>
    public static class User
    {
        public static UserInfo ShowUser { get; set; }
    }
}
