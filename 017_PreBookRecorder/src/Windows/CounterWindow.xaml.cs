using System.Windows;

namespace PreBookRecorder
{
    /// <summary>
    /// 录制计时窗口(屏幕右上角)
    /// </summary>
    public partial class CounterWindow : Window
    {
        public CounterWindow()
        {
            InitializeComponent();
        }
    }
}
