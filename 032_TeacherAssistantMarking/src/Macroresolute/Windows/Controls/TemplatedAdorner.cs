using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Macroresolute.Windows.Controls
{
    /// <summary>
    /// Shows a control template over an element until it is detached.
    /// </summary>
    internal sealed class TemplatedAdorner : Adorner
    {
        private readonly Control child;

        public TemplatedAdorner(UIElement adornedElement, ControlTemplate template) : base(adornedElement)
        {
            child = new Control { Template = template };
            AddVisualChild(child);
        }

        /// <summary>
        /// Removes the adorner from its layer.
        /// </summary>
        public void Detach()
        {
            AdornerLayer.GetAdornerLayer(AdornedElement)?.Remove(this);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => child;

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
