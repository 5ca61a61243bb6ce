using System;
using System.Collections.Generic;
using System.Windows;

namespace Quanevel.Common.Business
{
    /// <summary>
    /// Searches the logical tree.
    /// </summary>
    public static class LogicalTreeHelperEx
    {
        /// <summary>
        /// Adds to list every logical descendant of parent that match accepts.
        /// </summary>
        public static void FindChilds<T>(DependencyObject parent, List<T> list, Func<object, bool> match) where T : class
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (match(child) && child is T)
                    list.Add((T)child);
                var d = child as DependencyObject;
                if (d != null)
                    FindChilds(d, list, match);
            }
        }
    }
}
