using System.Windows.Navigation;

namespace TeacherAssistant.Marking
{
    internal static class NavigationWindowExtensions
    {
        /// <summary>
        /// Removes every back entry, so the page shown can't be navigated back from.
        /// </summary>
        public static void ClearStack(this NavigationWindow window)
        {
            while (window.CanGoBack)
            {
                window.RemoveBackEntry();
            }
        }
    }
}
