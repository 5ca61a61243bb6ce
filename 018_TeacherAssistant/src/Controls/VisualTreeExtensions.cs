using System.Windows;
using System.Windows.Media;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// Walks up the visual tree (PushView2 finds the class list around a student cell).
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>The nearest ancestor of type T, or null.</summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}
