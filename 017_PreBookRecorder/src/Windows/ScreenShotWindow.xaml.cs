using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PreBookRecorder
{
    /// <summary>
    /// 自定义录制区域：拖出一块区域后写入 ScreenShotWindowModel，Shoted(true)；取消时 Shoted(false)。
    /// </summary>
    public partial class ScreenShotWindow : Window
    {
        public event Action<bool> Shoted;
        public event Action<int> AreaChanged;

        public bool IsColsed { get; private set; }

        /// <summary>
        /// True while the area type is being changed from this window rather than by the user's choice.
        /// </summary>
        public bool IsAreaAutoChanged { get; set; }

        private Point start;

        public ScreenShotWindow()
        {
            InitializeComponent();
            Closed += (o, e) => IsColsed = true;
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
            ScreenShotWindowModel.Instance.ShotLeft = Canvas.GetLeft(rect);
            ScreenShotWindowModel.Instance.ShotTop = Canvas.GetTop(rect);
            ScreenShotWindowModel.Instance.ShotWidth = rect.Width;
            ScreenShotWindowModel.Instance.ShotHeight = rect.Height;
            if (AreaChanged != null) AreaChanged((int)ShotArea.Coustmized);
            Finish(true);
        }

        private void Window_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Finish(false);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) Finish(false);
        }

        private void SetRect(Point p)
        {
            Canvas.SetLeft(rect, Math.Min(start.X, p.X));
            Canvas.SetTop(rect, Math.Min(start.Y, p.Y));
            rect.Width = Math.Abs(p.X - start.X);
            rect.Height = Math.Abs(p.Y - start.Y);
        }

        private void Finish(bool shoted)
        {
            IsAreaAutoChanged = false;
            Close();
            if (Shoted != null) Shoted(shoted);
        }
    }
}
