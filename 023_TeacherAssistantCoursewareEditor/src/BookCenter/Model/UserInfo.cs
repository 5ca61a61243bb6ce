namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model
{
    /// <summary>
    /// The user the book center is opened for.
    /// </summary>
    public class UserInfo
    {
        public string UserId { get; set; }

        public string UserName { get; set; }

        public string PlatformCode { get; set; }
    }
}
