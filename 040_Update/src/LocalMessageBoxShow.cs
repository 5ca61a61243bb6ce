using System.Windows;
using TeacherAssistant.CoursewareEditor.UIBaseLib;

namespace Update
{
    /// <summary>
    /// Shows the shared LocalMessageBox (built here from 007's file) as a modal box.
    /// </summary>
    public class LocalMessageBoxShow
    {
        private LocalMessageBoxShow()
        {
        }

        /// <summary>
        /// Only an explicit OK gives OK; No, Cancel or any other close gives No.
        /// </summary>
        public static MessageBoxResult Show(string title, string msg, bool isOkAndNo = false, Window owner = null)
        {
            LocalMessageBox box = new LocalMessageBox(title, msg, isOkAndNo, false, "");
            if (owner != null)
            {
                box.Owner = owner;
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            return box.ShowDialog() == true ? MessageBoxResult.OK : MessageBoxResult.No;
        }
    }
}
