using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PreBookRecorder
{
    /// <summary>
    /// 录制中窗口：红框标出录制区域，工具栏计时、画笔、暂停/继续、保存与取消。
    /// </summary>
    public partial class ScreenRecordWindow : Window
    {
        public event Action<Point> MousePointNotify;
        public event Action PauseNotify;
        public event Action ContinueNotify;
        public event Action OKNotify;
        public event Action CancelNotify;

        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        /// <summary>
        /// Recorded time, paused time left out.
        /// </summary>
        public int DurationInSeconds { get; private set; }

        public double HeightOfInkTool
        {
            get { return borderTool.Height; }
        }

        public ScreenRecordWindow()
        {
            InitializeComponent();
            DataContext = ScreenRecordWindowModel.Instance;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            timer.Tick += (o, e) =>
            {
                DurationInSeconds++;
                txtTime.Text = TimeSpan.FromSeconds(DurationInSeconds).ToString();
            };
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void Start()
        {
            DurationInSeconds = 0;
            Continue();
        }

        /// <summary>
        /// 继续计时
        /// </summary>
        public void Continue()
        {
            btnPause.Visibility = Visibility.Visible;
            btnContinue.Visibility = Visibility.Collapsed;
            timer.Start();
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            btnPause.Visibility = Visibility.Collapsed;
            btnContinue.Visibility = Visibility.Visible;
            if (PauseNotify != null) PauseNotify();
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            if (ContinueNotify != null) ContinueNotify();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (OKNotify != null) OKNotify();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelNotify != null) CancelNotify();
        }

        private void Pen_Checked(object sender, RoutedEventArgs e)
        {
            if (inkCanvas == null) return;
            if (sender == color1 || sender == color2)
            {
                inkCanvas.DefaultDrawingAttributes.Color = sender == color2 ? Colors.Red : Colors.Black;
            }
            else
            {
                inkCanvas.DefaultDrawingAttributes.Width = inkCanvas.DefaultDrawingAttributes.Height = sender == line1 ? 2 : 5;
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (MousePointNotify != null) MousePointNotify(e.GetPosition(recordArea));
        }
    }
}
