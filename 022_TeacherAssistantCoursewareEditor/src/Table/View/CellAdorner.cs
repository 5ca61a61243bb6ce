/*
 * Draws a dashed green outline over a table cell's element in the adorner layer. It also carries
 * one small rectangle as its only visual child, placed at the element's bottom-right corner. The
 * outline is rebuilt from the element's current ActualWidth and ActualHeight on each render, so it
 * follows the cell's layout. CellAdornerHelper creates it and later calls SetImageSize together
 * with ShowAdorner or HideAdorner on it. If the adorned element is not a FrameworkElement, no grip
 * is made and no visual child is reported.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.View
{
    public class CellAdorner : Adorner
    {
        #region  变量
        Rectangle _scalingGrip;
        FrameworkElement _adornedElement;
        private double _minWidth;
        private double _minHeight; 
        #endregion

        public CellAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            if (adornedElement is FrameworkElement)
            {
                _adornedElement = adornedElement as FrameworkElement;
                CreateGrip();
            }
        }

        /// <summary>
        /// Creates the grip and registers it as a visual child. VisualChildrenCount and
        /// GetVisualChild must report it too, or WPF will neither lay it out nor render it. The two
        /// minimum-size fields take the element's ActualWidth and ActualHeight at this moment,
        /// which are 0 if the element has not been laid out yet.
        /// </summary>
        void CreateGrip()
        {
            Rectangle scalingGrip = new Rectangle();
            scalingGrip.Stroke = Brushes.CadetBlue;
            scalingGrip.Fill = Brushes.CadetBlue;
            scalingGrip.Cursor = Cursors.SizeNWSE;
            this.AddVisualChild(scalingGrip);
            _scalingGrip = scalingGrip;

            _minWidth = _adornedElement.ActualWidth;
            _minHeight = _adornedElement.ActualHeight;


        }

        protected override int VisualChildrenCount
        {
            get
            {
                if (_adornedElement == null)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Returns the grip for any index, which holds because VisualChildrenCount reports at most
        /// one child.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (_adornedElement != null)
                return _scalingGrip;
            return base.GetVisualChild(index);
        }


        /// <summary>
        /// The grip is arranged as a zero-size rect at the far corner, so a 120×40 cell places it
        /// at (120, 40).
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Size a = base.ArrangeOverride(finalSize);

            if (_scalingGrip != null)
            {
                _scalingGrip.Arrange(new Rect(finalSize.Width, finalSize.Height, 0, 0));
            }
            return a;
        }
        /// <summary>
        /// The transparent brush makes the interior hit-testable without hiding the cell. DashStyle
        /// values are multiples of the pen thickness, so 2.5 with this 2-unit pen gives 5-unit
        /// dashes and 5-unit gaps.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);

            Pen renderPen = new Pen(new SolidColorBrush(Colors.Green), 2);
            renderPen.DashStyle = new DashStyle(new double[] { 2.5, 2.5 }, 0);

            Rect renderRect = new Rect(0, 0, _adornedElement.ActualWidth, _adornedElement.ActualHeight);

            drawingContext.DrawRectangle(Brushes.Transparent, renderPen, renderRect);

            base.OnRender(drawingContext);

        }


        #region 设置Size
        /// <summary>
        /// This sizes the adorned element itself, not the adorner. Show and Hide act on the
        /// adorner only, and Hidden keeps its layout space.
        /// </summary>
        public void SetImageSize(double width, double height)
        {
            _adornedElement.Width = width;
            _adornedElement.Height = height;
        } 
        #endregion


        public void ShowAdorner()
        {
            this.Visibility = Visibility.Visible;
        }

        public void HideAdorner()
        {

            this.Visibility = Visibility.Hidden;
        }



    }
}
