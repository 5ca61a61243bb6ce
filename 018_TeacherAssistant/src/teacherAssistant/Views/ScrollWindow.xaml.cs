/*
 * Shows the NotifyData's Content as a line of text in a window as wide as the work area, moving it
 * with an animation. A timer closes the window after a time taken from the Title.
 */
using System;
using teacherAssistant.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace teacherAssistant.Views
{
    /// <summary>
    /// ScrollWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollWindow : Window
    {
        public double TopFrom
        {
            get; set;
        }
        public ScrollWindow()
        {
            InitializeComponent();

            double sW = SystemParameters.WorkArea.Width;

            this.Width = sW;

            // The text block is twice the work-area width, so a 1920-wide area gives 3840, and the
            // animation runs from 1920 to -1920.
            tbContent.Width = 2*sW;

            this.animation.From = sW;
            this.animation.To = -sW;

            this.Loaded += ScrollWindow_Loaded;
        }

        private void ScrollWindow_Loaded(object sender, RoutedEventArgs e)
        {
            NotifyData dt = this.DataContext as NotifyData;

            if (dt != null)
            {
                tbContent.Text = dt.Content;

            }

            ScrollWindow win = sender as ScrollWindow;

            if (win != null && dt != null)
            {
                win.UpdateLayout();

                // Title counts 20-second units, so "3" closes the window after 60 seconds; a
                // non-numeric Title makes int.Parse throw.
                int seconds = int.Parse(dt.Title) * 20;

                DispatcherTimer timer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(seconds)
                };
                timer.Tick += (object a, EventArgs b) =>
                {
                    // Close runs first and Stop still follows in the same tick, so the timer fires
                    // only once.
                    this.Close();
                    timer.Stop();
                };
                timer.Start();
            }
        }
    }
}
