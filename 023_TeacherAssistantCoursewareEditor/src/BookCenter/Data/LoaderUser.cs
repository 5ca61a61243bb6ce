using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data
{
    /// <summary>
    /// Reads back the user LoaderExtent.SetUserId stored in a downloader's Properties.
    /// </summary>
    public static class LoaderUser
    {
        public static string GetUserId(this Loader loader)
        {
            object value;
            return loader.Properties.TryGetValue(LoaderExtent.UserIdKey, out value) ? value as string : null;
        }

        /// <summary>
        /// True when the download was added by this user on this login platform.
        /// </summary>
        public static bool IsUser(this SimpleDownloader loader, string userId, string platformCode)
        {
            return loader.GetUserId() == userId && loader.LoginPlatformCode == platformCode;
        }
    }
}
