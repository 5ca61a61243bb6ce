using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common
{
    /// <summary>
    /// Values a downloader carries in its Properties: the user that added it and its book
    /// (read back by Data.LoaderUser).
    /// </summary>
    public static class LoaderExtent
    {
        public const string UserIdKey = "UserId";
        public const string BookInfoKey = "BookInfo";

        public static void SetUserId(Loader loader, string userId)
        {
            loader.Properties[UserIdKey] = userId;
        }

        public static BookInfo GetBookInfo(this Loader loader)
        {
            object value;
            return loader.Properties.TryGetValue(BookInfoKey, out value) ? value as BookInfo : null;
        }
    }
}
