/*
 * Static helpers that build a LocalMessageBox, centre it on an owner window or on the screen, and
 * show it either modally or modelessly. Show blocks in ShowDialog and maps the dialog result to OK
 * or No. ShowWithoutWaiting passes true as the box's fourth argument, so its buttons close it
 * without setting DialogResult, and it returns at once.
 */
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib
{
    public class LocalMessageBoxShow
    {
        private LocalMessageBoxShow()
        {
        }

        public static MessageBoxResult Show(string title, string msg, bool isOkAndNo = false, System.Windows.Window owner = null)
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
            bool? result = box.ShowDialog();
            // Only an explicit true gives OK; false, or null when the box was closed without a
            // result, gives No.
            return result == true ? MessageBoxResult.OK : MessageBoxResult.No;
        }

        public static void ShowWithoutWaiting(string title, string msg, bool isOkAndNo = false, System.Windows.Window owner = null)
        {
            LocalMessageBox box = new LocalMessageBox(title, msg, isOkAndNo, true, "");
            if (owner != null)
            {
                box.Owner = owner;
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            box.Show();
        }
    }
}
