/*
 * Hosts at most one Visual as the single visual child of a FrameworkElement, so it can sit in an
 * element tree. The Child setter keeps WPF's visual-tree registration in step with the field, and
 * the two overrides report that child for layout and rendering. The non-generic subclass fixes T
 * to Visual, and ContentProperty makes Child the element's XAML content.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;

namespace teacherAssistant.Threading
{
    /// <summary>
    /// Wrapper control around visuals created in other threads.
    /// </summary>
    [ContentProperty("Child")]
    public class VisualWrapper<T> : FrameworkElement where T : Visual
    {
        private T _child;

        public T Child
        {
            get { return _child; }

            set
            {
                // The old child is unregistered before the new one is added, so the registered
                // children always match VisualChildrenCount; assigning null just removes it.
                if (_child != null)
                {
                    RemoveVisualChild(_child);
                }

                _child = value;

                if (_child != null)
                {
                    AddVisualChild(_child);
                }
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (_child != null && index == 0)
            {
                return _child;
            }

            // Only index 0 is valid, and only while a child is set.
            throw new System.ArgumentOutOfRangeException("index");
        }

        protected override int VisualChildrenCount
        {
            get { return _child != null ? 1 : 0; }
        }
    }

    /// <summary>
    /// Wrapper control around visuals created in other threads.
    /// </summary>
    public class VisualWrapper : VisualWrapper<Visual>
    {
    }
}
