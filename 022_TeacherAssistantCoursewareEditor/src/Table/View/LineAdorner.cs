/*
 * Draws a dashed guide line along a GridSplitter's edge in the adorner layer, reaching far beyond
 * the splitter so it spans the surrounding table. A splitter that resizes columns gets a vertical
 * line at its right edge; any other resize direction gets a horizontal line at its bottom edge. It
 * also keeps a Line as its single visual child, and ShowAdorner and HideAdorner toggle that
 * child's visibility. OnRender casts the adorned element to GridSplitter, so it expects a
 * splitter.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.Table.ViewModel;


namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.View
{
    public class LineAdorner : Adorner
    {
        #region  变量
        Line _scalingGrip;
        FrameworkElement _adornedElement;
        Point _point = new Point();

        /// <summary>
        /// Half the guide line's length. The line runs from -9999 to 9999 along the splitter's
        /// axis, in adorner coordinates.
        /// </summary>
        private readonly int LINEOFFSET = 9999;
        #endregion

        public LineAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            if (adornedElement is FrameworkElement)
            {
                _adornedElement = adornedElement as FrameworkElement;
                CreateGrip();

                
            }
        }

        void CreateGrip()
        {
            Line scalingGrip = new Line();
           
            scalingGrip.Stroke = Brushes.Blue;
            scalingGrip.Fill = Brushes.CadetBlue;
            
            this.AddVisualChild(scalingGrip);
            _scalingGrip = scalingGrip;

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

        protected override Visual GetVisualChild(int index)
        {
            if (_adornedElement != null)
                return _scalingGrip;
            return base.GetVisualChild(index);
        }


        /// <summary>
        /// Arranges with the given width but a height of double.MaxValue. The parameter is assigned
        /// inline, so the new height is the one that reaches the base call.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = new Size(finalSize.Width, finalSize.Height = double.MaxValue);
            return base.ArrangeOverride(size);
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
        
            Pen renderPen = new Pen(new SolidColorBrush(Colors.CadetBlue), 2);
            renderPen.DashStyle = new DashStyle(new double[] { 2.5, 2.5 }, 0);


            var splitter = _adornedElement as GridSplitter;
            if (splitter.ResizeDirection==GridResizeDirection.Columns)
            {
                // With an ActualWidth of 5, the line runs from (5, -9999) to (5, 9999).
                drawingContext.DrawLine(renderPen, new Point(_adornedElement.ActualWidth, -LINEOFFSET), new Point(_adornedElement.ActualWidth, LINEOFFSET));
            }
            else
            {
                drawingContext.DrawLine(renderPen, new Point(-9999, _adornedElement.ActualHeight), new Point(9999, _adornedElement.ActualHeight));
            }        

            base.OnRender(drawingContext);

        }


        /// <summary>
        /// Affects only the Line child; the dashed guide drawn in OnRender stays as it is.
        /// </summary>
        public void ShowAdorner()
        {
            _scalingGrip.Visibility = Visibility.Visible;

        }

        public void HideAdorner()
        {

            _scalingGrip.Visibility = Visibility.Hidden;
        }

    }
}
