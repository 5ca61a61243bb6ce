using System;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Editor state that parts below the editor window need: where the editor is installed, the
    /// open editor window and the signed-in user.
    /// </summary>
    public static class CommonData
    {
        public static string EditorRootPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The open editor window, null when none is open.
        /// </summary>
        public static Window Editor;

        /// <summary>
        /// The signed-in user as the editor's parts see it; an anonymous user with no
        /// authorizations until the host sets it.
        /// </summary>
        public static EditorUser User = new EditorUser();
    }

    /// <summary>
    /// Id of the signed-in user and which outside resource platforms (学科网, 学优网) it may use.
    /// </summary>
    public class EditorUser
    {
        public string UserId { get; set; } = string.Empty;

        public bool HasXuekeWangAuthorized { get; set; }

        public bool HasXueyouWangAuthorized { get; set; }
    }
}
