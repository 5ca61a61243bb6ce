/*
 * Covers an element with a translucent filled rectangle in the adorner layer, plus a small
 * rectangle child at its bottom-right corner. A mouse press on the adorner clears HasAdorner on
 * every element tracked by ImageAdornerHelper, which removes those image adorners, including this
 * one. It then moves keyboard focus onward from the stored Grid. ImageAdornerHelper creates it,
 * passing the object it last saw through its accessors, and drives SetImageSize, ShowAdorner and
 * HideAdorner.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.View
{
    public class ImageAdorner : Adorner
    {
        #region  变量
        Rectangle _scalingGrip;
        FrameworkElement _adornedElement;
        Grid _grd = new Grid();
        #endregion

        /// <summary>
        /// rtb is kept only when it is a Grid. Any other object leaves _grd null, replacing the
        /// Grid created by the field initializer.
        /// </summary>
        public ImageAdorner(UIElement adornedElement,object rtb)
            : base(adornedElement)
        {
            if (adornedElement is FrameworkElement)
            {
                _adornedElement = adornedElement as FrameworkElement;
                _grd = rtb as Grid;
                CreateGrip();
            }
        }

        void CreateGrip()
        {
            Rectangle scalingGrip = new Rectangle();
            scalingGrip.Stroke = Brushes.CadetBlue;
            scalingGrip.Fill = Brushes.CadetBlue;
            scalingGrip.Cursor = Cursors.SizeNWSE;
            this.AddVisualChild(scalingGrip);
            _scalingGrip = scalingGrip;

            // The handler is attached to the adorner itself. The filled rectangle drawn in
            // OnRender gives it a hit-testable surface over the whole element.
            this.MouseDown += ImageAdorner_MouseDown;
        }

        private void ImageAdorner_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var firstGrid = ImageAdornerHelper._allElement.Count > 0 ? ImageAdornerHelper._allElement[0] as Grid : null;
            var obj = (firstGrid != null && firstGrid.Children.Count > 0) ? firstGrid.Children[0] : null;
            // Walks backward because each SetHasAdorner(false) runs the helper's callback, which
            // removes that entry from _allElement while this loop is still indexing the list.
            for (var i = (ImageAdornerHelper._allElement.Count - 1); i >= 0; i--)
            {
                ImageAdornerHelper.SetHasAdorner(ImageAdornerHelper._allElement[i] as Grid, false);
            }
            // Sends focus to the next element to the right of the stored Grid, after the adorners
            // have been cleared.
            _grd.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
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


        protected override Size ArrangeOverride(Size finalSize)
        {
            Size a = base.ArrangeOverride(finalSize);

            if (_scalingGrip != null)
            {
                _scalingGrip.Arrange(new Rect(finalSize.Width, finalSize.Height, 0, 0));
            }
            return a;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            // An alpha of 100 out of 255 makes the fill about 39% opaque, so the adorned content
            // stays visible beneath it.
            var renderBrush = new SolidColorBrush(Color.FromArgb(100, 95, 158, 160));

            var renderPen = new Pen(new SolidColorBrush(Color.FromArgb(100, 95, 158, 160)), 1);

            Rect renderRect = new Rect(0, 0, _adornedElement.ActualWidth, _adornedElement.ActualHeight);

            drawingContext.DrawRectangle(renderBrush, renderPen, renderRect);

            base.OnRender(drawingContext);

        }


        #region 设置Size
        /// <summary>
        /// Unlike CellAdorner, this changes the adorned element's own visibility as well as its size.
        /// </summary>
        public void SetImageSize(double width, double height)
        {
            _adornedElement.Width = width;
            _adornedElement.Height = height;

        } 
        #endregion


        public void ShowAdorner()
        {
            _adornedElement.Visibility = Visibility.Visible;
        }

        public void HideAdorner()
        {

            _adornedElement.Visibility = Visibility.Hidden;
        }



    }
}
