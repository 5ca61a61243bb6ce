/*
 * A WrapPanel that, on every measure pass, gives its first child a left margin of 100 and resets
 * every later child's margin to zero, then measures and arranges the children as the base panel
 * does. Its overrides for visual-child changes and rendering are empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.LocalWrapPanel
{
    /// <summary>
    /// 自定义WrapPanel实现瀑布流效果
    /// </summary>
    public class LocalWrapPanel : WrapPanel
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
        }
        protected override void OnRender(DrawingContext dc)
        {
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (this.Children.Count > 0)
            {
                // Each child is cast to ListBoxItem, so the panel must host only ListBox items.
                var item = ((ListBoxItem)this.Children[0]);
                item.Margin=new Thickness(100,0,0,0);
            }

            for (int k = 1; k < this.Children.Count; k++)
            {  
                var item = ((ListBoxItem)this.Children[k]);
                item.Margin=new Thickness(0,0,0,0);

            }
            return base.MeasureOverride(availableSize);
        }
    }
}
