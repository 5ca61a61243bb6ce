using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// 截图：拖出一块屏幕区域，Shoted 带出它的位置和大小（屏幕像素）；取消时为 null。
    /// </summary>
    public partial class ScreenShotWindow : Window
    {
        public event Action<ScreenShotModel> Shoted;

        private Point start;

        public ScreenShotWindow()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            start = e.GetPosition(this);
            CaptureMouse();
            SetRect(start);
            rect.Visibility = Visibility.Visible;
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseCaptured) SetRect(e.GetPosition(this));
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsMouseCaptured) return;
            ReleaseMouseCapture();
            SetRect(e.GetPosition(this));
            // The window's units are device independent; the capture works in screen pixels.
            Point topLeft = PointToScreen(new Point(Canvas.GetLeft(rect), Canvas.GetTop(rect)));
            Point bottomRight = PointToScreen(new Point(Canvas.GetLeft(rect) + rect.Width, Canvas.GetTop(rect) + rect.Height));
            var model = new ScreenShotModel
            {
                ShotLeft = topLeft.X,
                ShotTop = topLeft.Y,
                ShotWidth = bottomRight.X - topLeft.X,
                ShotHeight = bottomRight.Y - topLeft.Y
            };
            Finish(model);
        }

        private void Window_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Finish(null);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) Finish(null);
        }

        private void SetRect(Point p)
        {
            Canvas.SetLeft(rect, Math.Min(start.X, p.X));
            Canvas.SetTop(rect, Math.Min(start.Y, p.Y));
            rect.Width = Math.Abs(p.X - start.X);
            rect.Height = Math.Abs(p.Y - start.Y);
        }

        private void Finish(ScreenShotModel model)
        {
            // Closed first, so the capture the handler takes does not hold this window's shade.
            Close();
            if (Shoted != null) Shoted(model);
        }
    }
}
