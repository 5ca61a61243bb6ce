/*
 * Hosts an embedded CEF browser that opens the authorization URL from the supplied client and
 * watches each page load for a "code=" value in the URL. When it finds one, it exchanges the code
 * for an access token on a background task. It then returns to the UI thread to store the code,
 * set DialogResult from the client's authorization state, and close. The browser is created on the
 * first Loaded event and disposed when the window closes.
 */
using System;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.OpenAuth
{
    using System.Windows;
    using System.Windows.Navigation;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Quanevel.Common.Controls;
    /// <summary>
    /// Interaction logic for AuthenticationWindow.xaml
    /// </summary>
    public partial class AuthenticationWindow : TWindow
    {
        private TYOpenAuthClient OpenAuth;
        private WpfCefBrowser browser;

        public string Code { get; private set; }

        public AuthenticationWindow(TYOpenAuthClient oauth)
        {
            this.InitializeComponent();
            this.OpenAuth = oauth;
            this.Loaded += AuthenticationWindow_Loaded;
            this.Closed += AuthenticationWindow_Closed;
        }

        void AuthenticationWindow_Closed(object sender, EventArgs e)
        {
            if (this.browser != null)
            {
                browser.Dispose();
            }
        }

        private void browser_LoadStart(object sender, LoadStartEventArgs e)
        {
            // Group 1 captures the characters right after the first "code=", and it may be empty.
            string strRegex = @"code=([\d|a-zA-Z]*)";
            string url = e.Frame.Url;
            // With no '?', IndexOf returns -1, so Substring(0) searches the whole URL.
            string query = url.Substring(url.IndexOf('?') + 1);
            if (Regex.IsMatch(query, strRegex))
            {
                string code = Regex.Match(query, strRegex).Groups[1].Value;
                // The token exchange runs off the UI thread, and window changes go back through
                // UpdateUI.
                Task.Factory.StartNew(() =>
                {
                    this.OpenAuth.GetAccessTokenByCode(code);
                    this.UpdateUI(() =>
                    {
                        this.Code = code;
                        // DialogResult is true only if the exchange left the client authorized.
                        this.DialogResult = this.OpenAuth.IsAuthorized;
                        this.Close();
                    });
                });
            }
        }

        private void AuthenticationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The guard keeps a single browser and LoadStart handler if Loaded fires again, but
            // navigation still repeats.
            if (this.browser == null)
            {
                browser = new WpfCefBrowser();
                browser.LoadStart += browser_LoadStart;
                this.root.Children.Add(browser);
            }

            browser.NavigateTo(this.OpenAuth.GetAuthorizationUrl());
        }

        /// <summary>
        /// Same extraction as browser_LoadStart, but it reads the query from the
        /// NavigationEventArgs Uri.
        /// </summary>
        void browser_Navigated(object sender, NavigationEventArgs e)
        {

            string strRegex = @"code=([\d|a-zA-Z]*)";

            if (Regex.IsMatch(e.Uri.Query, strRegex))
            {
                string code = Regex.Match(e.Uri.Query, strRegex).Groups[1].Value;

                Task.Factory.StartNew(() =>
                {
                    this.OpenAuth.GetAccessTokenByCode(code);
                    this.UpdateUI(() =>
                    {
                        this.Code = code;
                        this.DialogResult = this.OpenAuth.IsAuthorized;
                        this.Close();
                    });
                });

            }
        }

        private void UpdateUI(Action uiAction)
        {
            // Invoke blocks the calling task until the action has run on the window's thread.
            this.Dispatcher.Invoke(uiAction);
        }
    }
}
