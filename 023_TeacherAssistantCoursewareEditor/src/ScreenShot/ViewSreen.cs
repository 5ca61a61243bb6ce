using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace TeacherAssistant.CoursewareEditor.BookReader.ScreenShot
{
    /// <summary>
    /// The chosen region: it can be dragged inside the capture canvas or moved with the arrow
    /// keys; a double click saves it.
    /// </summary>
    class ViewSreen : Border
    {
        private readonly ViewScreenShot _owner;
        private Point? _dragStart;

        public ViewSreen(ViewScreenShot owner)
        {
            _owner = owner;
            MinWidth = 5;
            MinHeight = 5;
            Background = Brushes.Transparent;
            BorderBrush = new SolidColorBrush(Color.FromArgb(255, 49, 106, 196));
            BorderThickness = new Thickness(1);
            Cursor = Cursors.SizeAll;
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Moves by the offset, kept inside the canvas.
        /// </summary>
        public void Move(Point offset)
        {
            double left = Canvas.GetLeft(this) + offset.X;
            double top = Canvas.GetTop(this) + offset.Y;
            left = System.Math.Max(0, System.Math.Min(left, _owner.ActualWidth - ActualWidth));
            top = System.Math.Max(0, System.Math.Min(top, _owner.ActualHeight - ActualHeight));
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
            _owner.UpdateCenterRegion(new Rect(left, top, ActualWidth, ActualHeight));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                _owner.SaveScreen(e);
            }
            else
            {
                _dragStart = e.GetPosition(_owner);
                CaptureMouse();
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragStart != null && e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(_owner);
                Move(new Point(p.X - _dragStart.Value.X, p.Y - _dragStart.Value.Y));
                _dragStart = p;
                e.Handled = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            _dragStart = null;
            ReleaseMouseCapture();
            e.Handled = true;
        }
    }
}
