/*
 * Shows a message window that closes itself after three seconds with a positive result, along with
 * a static helper that shows it modally and maps the way it closed to a MessageBoxResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.SelfCloseWindow
{
    /// <summary>
    /// SelfCloseMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class SelfCloseMessageBox : Window
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
        /// </summary>
        private Timer timer = new Timer(3000);

        /// <summary>
        /// Set in OnClosed and read on the UI thread, so a late timer tick does not act on a window
        /// that has already closed.
        /// </summary>
        private bool closed;

        /// <summary>
        /// This constructor does not start the timer, so a window built this way stays open until
        /// closed some other way.
        /// </summary>
        public SelfCloseMessageBox()
        {
            InitializeComponent();
        }

        public SelfCloseMessageBox(string message)
        {
            InitializeComponent();
            this.tb.Text = message;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps the auto-resetting timer from firing again.
            timer.Stop();
            // Window members may only be touched on the UI thread, so the close is sent through
            // the Dispatcher.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
                if (closed)
                {
                    return;
                }
                // A DialogResult of true is what Show maps to OK; setting it also ends ShowDialog.
                this.DialogResult = true;
                this.Close();
            }));
        }

        protected override void OnClosed(EventArgs e)
        {
            closed = true;
            timer.Stop();
            timer.Dispose();
            base.OnClosed(e);
        }

    }

    public class SelfCloseMessageBoxShow
    {
        private SelfCloseMessageBoxShow()
        {
        }
        /// <summary>
        /// Blocks until the window closes, using the title argument as the message text. A timeout
        /// gives OK; any other close gives No.
        /// </summary>
        public static MessageBoxResult Show(string title, Window owner = null)
        {
            SelfCloseMessageBox dialog = new SelfCloseMessageBox(title);
            if (owner != null)
            {
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            bool? dialogResult = dialog.ShowDialog();
            if ((dialogResult == null) || (dialogResult == false))
            {
                return MessageBoxResult.No;
            }
            return MessageBoxResult.OK;
        }
    }
}
