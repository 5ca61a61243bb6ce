using System;
using System.Windows;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Window that hosts the tool center and the tools opened from it; a TWindow (dialog result,
    /// ClosedSuccessEvent, busy state) with a title content slot and a busy indicator of its own.
    /// </summary>
    public class ShellWindow : TWindow
    {
        private bool isClosed;

        static ShellWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShellWindow), new FrameworkPropertyMetadata(typeof(ShellWindow)));
        }

        public ShellWindow()
        {
            Loaded += (s, e) => InitData();
        }

        /// <summary>
        /// Loads what the window shows; runs when the window is loaded.
        /// </summary>
        public virtual void InitData()
        {
        }

        public static readonly DependencyProperty TitleContentProperty =
            DependencyProperty.Register("TitleContent", typeof(object), typeof(ShellWindow), new PropertyMetadata(null));

        /// <summary>
        /// Shown above the content, as the window's own title bar.
        /// </summary>
        public object TitleContent
        {
            get { return GetValue(TitleContentProperty); }
            set { SetValue(TitleContentProperty, value); }
        }

        public static readonly DependencyProperty BusyIndicatorProperty =
            DependencyProperty.Register("BusyIndicator", typeof(TBusyIndicator), typeof(ShellWindow), new PropertyMetadata(null));

        /// <summary>
        /// Laid over the whole window, so it covers the content while busy.
        /// </summary>
        public TBusyIndicator BusyIndicator
        {
            get { return (TBusyIndicator)GetValue(BusyIndicatorProperty); }
            set { SetValue(BusyIndicatorProperty, value); }
        }

        /// <summary>
        /// The window to go back to when this one closes and IsReturn is set.
        /// </summary>
        public ShellWindow LastWin { get; set; }

        public bool IsReturn { get; set; }

        /// <summary>
        /// With IsReturn, closing shows and activates LastWin again, unless it is closed itself.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            isClosed = true;
            base.OnClosed(e);
            if (IsReturn && LastWin != null && !LastWin.isClosed)
            {
                LastWin.Show();
                LastWin.Activate();
            }
        }
    }

    /// <summary>
    /// A tool shown as a window of its own, loaded from the tool's assembly by class name.
    /// </summary>
    public class ToolShellWindow : ShellWindow
    {
        public ShellWindow HostWindow { get; set; }

        public string Params { get; set; }
    }
}
