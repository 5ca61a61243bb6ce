using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MireRa
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Every visual descendant of the given type, depth first.
        /// </summary>
        public static IEnumerable<T> GetVisualDescendants<T>(this DependencyObject element) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T t)
                    yield return t;
                foreach (var descendant in child.GetVisualDescendants<T>())
                    yield return descendant;
            }
        }

        /// <summary>
        /// The first visual descendant of the given type, or null.
        /// </summary>
        public static T FindChild<T>(this DependencyObject element) where T : DependencyObject
        {
            foreach (var descendant in element.GetVisualDescendants<T>())
                return descendant;
            return null;
        }
    }
}
