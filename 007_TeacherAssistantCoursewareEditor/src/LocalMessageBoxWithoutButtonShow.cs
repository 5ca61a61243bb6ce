/*
 * Shows a LocalMessageBoxWithoutButton modally, centred on the given owner or else on the screen,
 * and turns its dialog result into a MessageBoxResult.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib
{
    public class LocalMessageBoxWithoutButtonShow
    {
        // Methods
        private LocalMessageBoxWithoutButtonShow()
        {
        }

        public static MessageBoxResult Show(string msg, System.Windows.Window owner = null)
        {
            LocalMessageBoxWithoutButton button = new LocalMessageBoxWithoutButton(msg);
            if (owner != null)
            {
                button.Owner = owner;
                button.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                button.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            bool? nullable = button.ShowDialog();
            // OK only when the storyboard finished and set DialogResult true; closing it by a
            // click leaves the result unset, which gives No.
            return (((nullable.GetValueOrDefault() && nullable.HasValue) ? MessageBoxResult.OK : MessageBoxResult.No));
        }
     
    }
}
