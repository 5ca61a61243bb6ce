using System.Windows.Threading;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// WPF counterpart of WinForms' Application.DoEvents.
    /// </summary>
    public static class WpfApplication
    {
        /// <summary>
        /// Lets the dispatcher run everything queued at Background priority or above, so the
        /// screen updates during a long job on the UI thread.
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
