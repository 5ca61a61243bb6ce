/*
 * A borderless, maximized window that borrows a preview control from the ContentControl hosting
 * it, shows it full screen, and gives it back on close. The constructor builds the layout,
 * detaches the control from its parent and places it in the viewer grid. Escape, the exit button
 * and a player's CutCloseHandle event all lead to Close. The Closed handler moves the viewer
 * grid's first child back into the original parent, then runs the close callback and drops both
 * callbacks.
 */
namespace Quanevel.Common.Tool.Preview
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using System.Windows.Media;

    public class FullScreenPreviewWindow : Window
    {
        System.Windows.Forms.WebBrowser newWebView;

        System.Windows.Forms.Integration.WindowsFormsHost newHost;

        /// <summary>
        /// The ContentControl whose Content is emptied during construction and then receives the
        /// control back when the window closes; if it is null at close, the control is not
        /// returned.
        /// </summary>
        public ContentControl OriginalParent { get; private set; }

        public Grid ViewerContainer { get; private set; }

        /// <summary>
        /// Set from the pixel bounds of the WinForms primary screen and applied as the viewer
        /// grid's height.
        /// </summary>
        public int FullScreenPlayAreaHeight { get; private set; }

        public int FullScreenPlayAreaWidth { get; private set; }

        /// <summary>
        /// Run from the Loaded handler before a player's close event is hooked, and set to null
        /// when the window closes.
        /// </summary>
        public Action OnFullScreenPreviewLoaded { get; set; }

        /// <summary>
        /// Run once from the Closed handler after the control has been put back in its original
        /// parent, then set to null.
        /// </summary>
        public Action OnFullScreenPreviewClosed { get; set; }

        /// <summary>
        /// Initialize must run before IntiControl because it creates ViewerContainer, which
        /// IntiControl clears and fills.
        /// </summary>
        public FullScreenPreviewWindow(object control, ContentControl originalParent)
        {
            Initialize(control);

            OriginalParent = originalParent;
            // A WPF element can have only one logical parent, so it must leave the original
            // ContentControl before IntiControl adds it to the viewer grid; otherwise the add
            // throws.
            OriginalParent.Content = null;
            IntiControl(control);
            Loaded += FullScreenPreviewWindow_Loaded;
        }

        private void Initialize(object control)
        {
            System.Windows.Input.KeyEventHandler keyEvent = new System.Windows.Input.KeyEventHandler(FullScreenPreviewWindow_KeyDown);
            this.WindowState = WindowState.Maximized;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.ShowInTaskbar = false;
            // Removing before adding leaves at most one subscription of each handler, because
            // delegates with the same target and method compare equal.
            this.KeyDown -= keyEvent;
            this.KeyDown += keyEvent;
            this.Closed -= FullScreenPreviewWindow_Closed;
            this.Closed += FullScreenPreviewWindow_Closed;

            Grid mainContainer = new Grid();
            // The converter returns a boxed Color, which is unboxed to build the light grey
            // background brush of the viewer grid.
            object color = System.Windows.Media.ColorConverter.ConvertFromString("#f0f0f0");
            if (color != null)
            {
                ViewerContainer = new Grid { Background = new SolidColorBrush((System.Windows.Media.Color)color) };
            }
            mainContainer.Children.Add(ViewerContainer);

            // The button and the viewer grid share the single cell of mainContainer, and the
            // alignment puts the button in the bottom-right corner over the preview.
            Button exitFullScreenBtn = new Button();
            exitFullScreenBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            exitFullScreenBtn.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            // Players get the ExitFullScreenStyle resource and every other control gets
            // ExitFullScreenStyle_1; the 20-pixel right and bottom margin is the same in both
            // branches.
            if (control is Quanevel.Common.Controls.VideoPlayer.PlayerNew)
            {
                exitFullScreenBtn.Style = Application.Current.FindResource("ExitFullScreenStyle") as System.Windows.Style;
                exitFullScreenBtn.Margin = new System.Windows.Thickness(0, 0, 20, 20);
            }
            else
            {
                exitFullScreenBtn.Style = Application.Current.FindResource("ExitFullScreenStyle_1") as System.Windows.Style;
                exitFullScreenBtn.Margin = new System.Windows.Thickness(0, 0, 20, 20);
            }
            exitFullScreenBtn.Click += exitFullScreenBtn_Click;
            mainContainer.Children.Add(exitFullScreenBtn);

            // A Z-index of 99 keeps the button drawn above the viewer grid, which has the default
            // of 0.
            Panel.SetZIndex(exitFullScreenBtn, 99);

            this.AddChild(mainContainer);

            // For example, a 1920×1080 primary screen makes mainContainer 1920 wide and the viewer
            // grid 1080 high.
            FullScreenPlayAreaHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            FullScreenPlayAreaWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            mainContainer.Width = FullScreenPlayAreaWidth;
            ViewerContainer.Height = FullScreenPlayAreaHeight;
        }

        /// <summary>
        /// Adds the control only when it is one of the six listed types; a control of any other
        /// type is detached from its parent but never shown.
        /// </summary>
        private void IntiControl(object control)
        {
            ViewerContainer.Children.Clear();

            //Chromium
            if (control is Xilium.CefGlue.WPF.WpfCefBrowser)
            {
                Xilium.CefGlue.WPF.WpfCefBrowser newBrowser = control as Xilium.CefGlue.WPF.WpfCefBrowser;
                ViewerContainer.Children.Add(newBrowser);
            }
            else if (control is Quanevel.Common.Tool.WPFInterop.Interop.Win32HostRenderer)
            {
                Quanevel.Common.Tool.WPFInterop.Interop.Win32HostRenderer newRender = control as Quanevel.Common.Tool.WPFInterop.Interop.Win32HostRenderer;
                ViewerContainer.Children.Add(newRender);
            }
            else if (control is System.Windows.Controls.DocumentViewer)
            {
                System.Windows.Controls.DocumentViewer newTxtViewer = control as System.Windows.Controls.DocumentViewer;
                ViewerContainer.Children.Add(newTxtViewer);
            }
            //Image
            else if (control is System.Windows.Controls.Image)
            {
                System.Windows.Controls.Image newImgViewer = control as System.Windows.Controls.Image;
                ViewerContainer.Children.Add(newImgViewer);
            }
            else if (control is Quanevel.Common.Controls.VideoPlayer.PlayerNew)
            {
                Quanevel.Common.Controls.VideoPlayer.PlayerNew player = control as Quanevel.Common.Controls.VideoPlayer.PlayerNew;
                ViewerContainer.Children.Add(player);
            }
            else if (control is System.Windows.Forms.Integration.WindowsFormsHost)
            {
                System.Windows.Forms.Integration.WindowsFormsHost newHost = control as System.Windows.Forms.Integration.WindowsFormsHost;
                ViewerContainer.Children.Add(newHost);
            }
        }

        private void WebViewer_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // Code to make no scrollbars show up
            mshtml.HTMLDocument docAX = (mshtml.HTMLDocument)(sender as System.Windows.Forms.WebBrowser).Document.DomDocument;
            docAX.documentElement.style.overflow = "hidden";
            docAX.body.style.setAttribute("scroll", "no", 1);
            docAX.body.style.textAlign = "left";
        }

        private void WebViewer_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Close();
        }

        /// <summary>
        /// The exit button, Escape and the player's CutCloseHandle event all use the same Close
        /// path, so the control is returned in every case.
        /// </summary>
        private void exitFullScreenBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each branch clears the viewer grid before assigning the element to the original parent,
        /// so the element has no parent when it is given back. The player branch also sets reload
        /// to false first.
        /// </summary>
        private void FullScreenPreviewWindow_Closed(object sender, System.EventArgs e)
        {
            if (OriginalParent != null)
            {
                if (ViewerContainer.Children[0] is Quanevel.Common.Controls.VideoPlayer.PlayerNew)
                {
                    Quanevel.Common.Controls.VideoPlayer.PlayerNew player = ViewerContainer.Children[0] as Quanevel.Common.Controls.VideoPlayer.PlayerNew;
                    player.reload = false;
                    ViewerContainer.Children.Clear();
                    OriginalParent.Content = player;
                }
                else if (ViewerContainer.Children[0] is System.Windows.Forms.Integration.WindowsFormsHost)
                {
                    System.Windows.Forms.Integration.WindowsFormsHost wordViewerHost = ViewerContainer.Children[0] as System.Windows.Forms.Integration.WindowsFormsHost;
                    ViewerContainer.Children.Clear();
                    OriginalParent.Content = wordViewerHost;
                }
                else
                {
                    System.Windows.UIElement element = ViewerContainer.Children[0];
                    ViewerContainer.Children.Clear();
                    OriginalParent.Content = element;
                }
            }

            // Runs the close callback only after the control is back in its original parent, so
            // the caller sees the restored layout.
            OnFullScreenPreviewLoaded = null;
            if (OnFullScreenPreviewClosed != null)
            {
                OnFullScreenPreviewClosed.Invoke();
            }
            OnFullScreenPreviewClosed = null;
        }

        private void FullScreenPreviewWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// The player's close event is hooked here, after the load callback has run, so the player
        /// can end full-screen mode by raising CutCloseHandle.
        /// </summary>
        private void FullScreenPreviewWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (OnFullScreenPreviewLoaded != null)
            {
                OnFullScreenPreviewLoaded.Invoke();
            }

            if (ViewerContainer.Children[0] is Quanevel.Common.Controls.VideoPlayer.PlayerNew)
            {
                Quanevel.Common.Controls.VideoPlayer.PlayerNew player = ViewerContainer.Children[0] as Quanevel.Common.Controls.VideoPlayer.PlayerNew;
                player.CutCloseHandle += player_CutCloseHandle;
            }
        }

        private void player_CutCloseHandle(object sender, EventArgs e)
        {
             this.Close();
        }
    }
}
