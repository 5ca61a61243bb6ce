using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MireRa.Ink.Helpers
{
    public static class VisualTreeHelperEx
    {
        /// <summary>
        /// 把 parent 之下所有类型为 T 的可视元素依次加入 list（深度优先）
        /// </summary>
        public static void FindChilds<T>(DependencyObject parent, List<T> list) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T t)
                {
                    list.Add(t);
                }
                FindChilds(child, list);
            }
        }
    }
}
