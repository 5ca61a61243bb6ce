using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TeacherAssistant.Models;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// The tree of a book's chapters (TeachingChapter and its Children) in the chapter pickers
    /// (TeachingSelectorControl, MoveView). SelectedItem2 selects a chapter from code, expanding
    /// the chapters above it.
    /// </summary>
    public class TeachingChapterTree : TreeView
    {
        public TeachingChapterTree()
        {
            var template = new HierarchicalDataTemplate(typeof(TeachingChapter)) { ItemsSource = new Binding("Children") };
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("ChapterName"));
            template.VisualTree = text;
            ItemTemplate = template;
        }

        public object SelectedItem2
        {
            get { return SelectedItem; }
            set
            {
                if (value != null)
                    SelectIn(this, value);
            }
        }

        private static bool SelectIn(ItemsControl parent, object item)
        {
            parent.UpdateLayout();
            foreach (var child in parent.Items)
            {
                var container = parent.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                if (container == null)
                    continue;
                if (Equals(child, item))
                {
                    container.IsSelected = true;
                    container.BringIntoView();
                    return true;
                }
                var chapter = child as TeachingChapter;
                if (chapter != null && Contains(chapter, item))
                {
                    container.IsExpanded = true;
                    return SelectIn(container, item);
                }
            }
            return false;
        }

        private static bool Contains(TeachingChapter chapter, object item)
        {
            if (chapter.Children == null)
                return false;
            foreach (var child in chapter.Children)
            {
                if (Equals(child, item) || Contains(child, item))
                    return true;
            }
            return false;
        }
    }
}
