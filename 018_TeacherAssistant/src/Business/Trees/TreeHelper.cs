using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.Models;

namespace Quanevel.Common.Business.Trees
{
    /// <summary>
    /// Turns a flat chapter list into a tree by ParentId.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Returns the nodes whose parent is not in the list, each with its Children filled.
        /// </summary>
        public static IList<TeachingChapter> GenerateTree(IList<TeachingChapter> list)
        {
            var dict = new Dictionary<string, TeachingChapter>();
            foreach (var item in list)
            {
                item.Children = new List<TeachingChapter>();
                if (item.Id != null && !dict.ContainsKey(item.Id))
                    dict[item.Id] = item;
            }
            var roots = new List<TeachingChapter>();
            foreach (var item in list)
            {
                TeachingChapter parent;
                if (!string.IsNullOrEmpty(item.ParentId) && item.ParentId != item.Id && dict.TryGetValue(item.ParentId, out parent))
                    parent.Children.Add(item);
                else
                    roots.Add(item);
            }
            return roots;
        }

        /// <summary>
        /// Calls action on every node of the tree, parents before their Children.
        /// </summary>
        public static void ForEachTree(IList<TeachingChapter> list, System.Action<TeachingChapter> action)
        {
            if (list == null) return;
            foreach (var item in list)
            {
                action(item);
                ForEachTree(item.Children, action);
            }
        }
    }
}
