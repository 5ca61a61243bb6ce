// Stand-in for Microsoft.Expression.Controls.PathListBox and LayoutPath (Blend SDK): a ListBox whose
// items are laid out evenly along the bounds of the element named by its first LayoutPath.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/controls", "Microsoft.Expression.Controls")]

namespace Microsoft.Expression.Controls
{
    public class LayoutPath : FrameworkElement
    {
        public static readonly DependencyProperty SourceElementProperty =
            DependencyProperty.Register("SourceElement", typeof(FrameworkElement), typeof(LayoutPath));

        public FrameworkElement SourceElement
        {
            get { return (FrameworkElement)GetValue(SourceElementProperty); }
            set { SetValue(SourceElementProperty, value); }
        }
    }

    public class PathListBox : ListBox
    {
        private readonly ObservableCollection<LayoutPath> layoutPaths = new ObservableCollection<LayoutPath>();

        public PathListBox()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(PathPanel)));
            layoutPaths.CollectionChanged += (s, e) =>
            {
                foreach (LayoutPath path in layoutPaths)
                {
                    if (path.Parent == null) AddLogicalChild(path);
                }
            };
        }

        public ObservableCollection<LayoutPath> LayoutPaths
        {
            get { return layoutPaths; }
        }
    }

    /// <summary>Places the children evenly on the ellipse inscribed in the panel.</summary>
    public class PathPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren) child.Measure(availableSize);
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int count = InternalChildren.Count;
            double rx = finalSize.Width / 2, ry = finalSize.Height / 2;
            for (int i = 0; i < count; i++)
            {
                UIElement child = InternalChildren[i];
                double angle = 2 * Math.PI * i / count - Math.PI / 2;
                double x = rx + rx * Math.Cos(angle) - child.DesiredSize.Width / 2;
                double y = ry + ry * Math.Sin(angle) - child.DesiredSize.Height / 2;
                child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
            }
            return finalSize;
        }
    }
}
