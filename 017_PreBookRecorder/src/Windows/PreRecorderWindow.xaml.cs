using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PreBookRecorder
{
    /// <summary>
    /// 录制前倒计时：3 秒后 CountedNotify；返回或 Esc 时 NotCountedNotify。
    /// </summary>
    public partial class PreRecorderWindow : Window
    {
        public event Action CountedNotify;
        public event Action NotCountedNotify;

        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private int count;

        public PreRecorderWindow()
        {
            InitializeComponent();
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Opacity of the dark mask over the screen during the countdown.
        /// </summary>
        public double OpacityValue
        {
            get { return mask.Opacity; }
            set { mask.Opacity = value; }
        }

        /// <summary>
        /// Starts the countdown from 3; showFrame shows the red frame round the window.
        /// </summary>
        public void StartCount(bool showFrame)
        {
            frame.Visibility = showFrame ? Visibility.Visible : Visibility.Collapsed;
            count = 3;
            txtCount.Text = count.ToString();
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            count--;
            txtCount.Text = count.ToString();
            if (count > 0) return;
            timer.Stop();
            if (CountedNotify != null) CountedNotify();
        }

        private void Back_Click(object sender, MouseButtonEventArgs e)
        {
            timer.Stop();
            if (NotCountedNotify != null) NotCountedNotify();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) Back_Click(this, null);
        }
    }
}
