/*
 * Code-behind for the login window. The constructor wires handlers on App, the view model,
 * UserManager and the window itself, and LoginView_Closed removes them again. Login_DoLoaded fills
 * the form from the first saved local user, may start an auto-login, and creates a hidden message
 * window. Typing a name, choosing an account from the popup, or deleting one refills or clears the
 * password box and the remember box from model.UserLoginInfoCollection. Pressing Enter starts a
 * login only on the first press counted by EnterKeyCount, and that count resets when the name text
 * changes or the model raises PasswordChangeAction.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Newtonsoft.Json;
using TeacherAssistant.Model;
using TeacherAssistant.Modules.WebStart;
using TeacherAssistant.Services;
using Quanevel.Common.Authorization;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Utility;
using Button = System.Windows.Controls.Button;
using ListViewItem = System.Windows.Controls.ListViewItem;
using TextBox = System.Windows.Controls.TextBox;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : TWindow
    {
        /// <summary>
        /// When isAppStartUp is true, the form is not filled here. Login_DoLoaded runs later, when
        /// App raises LoginViewLoaded and App_LoginViewLoaded handles it.
        /// </summary>
        public LoginView(bool isAppStartUp = false)
        {
            InitializeComponent();
            App.LoginViewLoaded -= App_LoginViewLoaded;//先移除，防止注册多次
            App.LoginViewLoaded += App_LoginViewLoaded;
            // The icon is replaced only when app.ico exists in the application base directory.
            // Otherwise the window keeps its default icon.
            string strWebUrl = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app.ico");
            if (System.IO.File.Exists(strWebUrl))
                this.Icon = new BitmapImage(new Uri(strWebUrl, UriKind.Absolute));
            // The model has to exist before the DataContext is assigned and before the
            // subscriptions below, because they all use it.
            model = new LoginViewModel();
            this.DataContext = model;


            // Setting the action to null first drops any earlier subscribers. After this, only
            // passwordChange is attached.
            model.PasswordChangeAction = null;
            model.PasswordChangeAction += passwordChange;

            this.StateChanged -= LoginView_StateChanged;//先移除，防止注册多次
            this.StateChanged += LoginView_StateChanged;
            model.IsLoadingChanged -= model_IsLoadingChanged;//先移除，防止注册多次
            model.IsLoadingChanged += model_IsLoadingChanged;

            // CloseAction lives on the shared UserManager instance. This window replaces whatever
            // was there before, so whoever invokes CloseAction closes this window.
            UserManager.Instance.CloseAction = null;
            UserManager.Instance.CloseAction += CloseLoginWindow; 

            this.Closed -= LoginView_Closed;//先移除，防止注册多次
            this.Closed += LoginView_Closed;

            // 是否是app启动触发的初始化过程，避免AppStartUp中的loginview初始化与本地文件中复制产生多余实例
            if (!isAppStartUp)
            {
                Login_DoLoaded();
            }
        }

        LoginViewModel model;

        private void App_LoginViewLoaded()
        {
            Login_DoLoaded();
        }

        /// <summary>
        /// SetLoginUser is called before UserLoginInfoCollection is read, so the prefill below sees
        /// the model state that call produces.
        /// </summary>
        private void Login_DoLoaded()
        {
            if (model != null)
            {
                model.SetLoginUser();
            }

            try
            {
                // Only the first entry of the saved-user collection is used to prefill. Its
                // ImageByte supplies the avatar, and when it is null both image controls show the
                // default picture instead.
                if (model.UserLoginInfoCollection != null && model.UserLoginInfoCollection.Count > 0)
                {
                    if (model.UserLoginInfoCollection[0].ImageByte != null)
                    {
                        model.GetUserLogo(model.UserLoginInfoCollection[0].ImageByte);
                    }
                    else
                    {
                        image.Source = new BitmapImage(new Uri("../../Images/Login/头像.png", UriKind.Relative));
                        image2.Source = new BitmapImage(new Uri("../../Images/Login/头像.png", UriKind.Relative));
                    }

                    if (model.UserLoginInfoCollection[0].SavePassword)
                    {
                        pwLogin.Text = model.UserLoginInfoCollection[0].Password;
                    }

                    // An entry flagged for auto-login logs in right away, unless the model reports
                    // IsChangeLogin. In that case the entry's IsAutoLogin is cleared and no login
                    // happens.
                    if (model.UserLoginInfoCollection[0].IsAutoLogin)
                    {
                        if (this.model.IsChangeLogin)
                        {
                            model.UserLoginInfoCollection[0].IsAutoLogin = false;
                        }
                        else
                        {
                            model.Login();
                        }
                    }
                    // The password box gets focus only when the prefill left it empty.
                    if (string.IsNullOrEmpty(pwLogin.Text))
                    {
                        pwLogin.Focus2();
                    }
                }
                else
                {
                    // With no saved users, the avatar comes from
                    // UserManager.Instance.ImageToBytes(). Focus goes to the first empty field,
                    // name first.
                    model.GetUserLogo(UserManager.Instance.ImageToBytes());
                    if (string.IsNullOrEmpty(UserName.Text))
                        UserName.Focus();
                    else
                    {
                        if (string.IsNullOrEmpty(pwLogin.Text))
                        {
                            pwLogin.Focus2();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If anything in the prefill throws, the error is logged and the password box
                // still gets focus.
                pwLogin.Focus2();
                Logger.Log.Error(ex);
            }
            try
            {
                // A new GetMessageWindow is stored on UserManager, shown, and then hidden straight
                // away. A failure here is logged and does not stop the login window.
                UserManager.Instance.WebMessageWindow = new GetMessageWindow();
                UserManager.Instance.WebMessageWindow.Show();
                UserManager.Instance.WebMessageWindow.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Reverses the subscriptions made in the constructor. Clearing DataContext detaches the
        /// bindings from the model.
        /// </summary>
        void LoginView_Closed(object sender, EventArgs e)
        {
            App.LoginViewLoaded -= App_LoginViewLoaded;
            model.PasswordChangeAction = null;
            this.StateChanged -= LoginView_StateChanged;
            model.IsLoadingChanged -= model_IsLoadingChanged;
            UserManager.Instance.CloseAction = null;
            DataContext = null;
        }

        private void model_IsLoadingChanged(bool isloading)
        {
            // The storyboard is looked up by its resource key. It runs while the model reports
            // loading and stops when loading ends.
            var sb = this.FindResource("StoryLoadboard") as Storyboard;
            if (isloading)
            {
                sb.Begin();
            }
            else
            {
                sb.Stop();
            }
        }

        public void CloseLoginWindow()
        {
            Close();
        }
        /// <summary>
        /// Any edit closes the name hint, the second name hint and the account popups. It also
        /// resets UserManager.IsMultiPlatForm and sets EnterKeyCount to 0, so the next Enter can
        /// log in again.
        /// </summary>
        private void UserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                ShowAccountList.StaysOpen = false;
                ShowAccountList.IsOpen = false;
                UserNamePop.IsOpen = false;
                UserNamePop.StaysOpen = false;
                UserNamePop2.IsOpen = false;
                UserNamePop2.StaysOpen = false;
                UserManager.Instance.IsMultiPlatForm = false;
                EnterKeyCount = 0;
                // The first saved entry is compared with the trimmed text. The loop below compares
                // the untrimmed text, so "abc " matches a first entry named "abc" but no later
                // entry named "abc".
                if (model.UserLoginInfoCollection != null && model.UserLoginInfoCollection.Count > 0 && UserName.Text.Trim() == model.UserLoginInfoCollection[0].UserName)
                {
                    ckIsRemember.IsChecked = model.UserLoginInfoCollection[0].SavePassword;
                    model.IsAutoLogin = model.UserLoginInfoCollection[0].IsAutoLogin;
                    model.GetUserLogo(model.UserLoginInfoCollection[0].ImageByte);
                    if (model.UserLoginInfoCollection[0].SavePassword)
                    {
                        pwLogin.Text = model.UserLoginInfoCollection[0].Password;

                    }
                    else
                    {
                        pwLogin.Text = string.Empty;
                    }
                }
                else
                {
                    // Nothing matched the first entry, so the password and the remember box start
                    // cleared. They are refilled only if a later saved user matches.
                    pwLogin.Text = string.Empty;
                    ckIsRemember.IsChecked = false;
                    //检查本地用户信息，如果本地有该用户，则填充密码框并选中是否记住密码，反之则不变化
                    foreach (LocalUser user in model.UserLoginInfoCollection)
                    {
                        if (UserName.Text == user.UserName)
                        {
                            model.GetUserLogo(user.ImageByte);
                            ckIsRemember.IsChecked = user.SavePassword;
                            if (user.SavePassword)
                            {
                                pwLogin.Text = user.Password;
                            }
                            else
                            {
                                pwLogin.Text = string.Empty;
                            }
                            break;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("../../Images/Login/头像.png", UriKind.Relative));
                            image2.Source = new BitmapImage(new Uri("../../Images/Login/头像.png", UriKind.Relative));
                            continue;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Counts Enter presses since the last reset, which happens in UserName_TextChanged and
        /// passwordChange.
        /// </summary>
        int EnterKeyCount = 0;
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                base.OnKeyDown(e);
                if (e.Key == Key.Return)
                {
                    EnterKeyCount++;
                    // The counter is raised before the fields are checked. For example, Enter with
                    // an empty name makes the count 1 and shows UserNamePop; a second Enter makes
                    // it 2 and is ignored until the count is reset.
                    if (EnterKeyCount == 1)
                    {
                        if (string.IsNullOrWhiteSpace(UserName.Text))
                        {
                            UserName.Focus();
                            UserNamePop.IsOpen = true;
                            UserNamePop.StaysOpen = false;
                            return;
                        }
                        // A missing password opens LoginPasswordPop instead of logging in.
                        // StaysOpen false lets the popup close on an outside click.
                        if (string.IsNullOrWhiteSpace(pwLogin.Text))
                        {
                            LoginPasswordPop.IsOpen = true;
                            LoginPasswordPop.StaysOpen = false;
                            return;
                        }
                        model.Login();
                    }
                    else
                        return;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Setting UserName.Text raises UserName_TextChanged, which already refills the password
        /// and the remember box. The lines after it then apply the selected user's saved password
        /// again.
        /// </summary>
        private void AccountInfoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                LocalUser u = AccountInfoList.SelectedItem as LocalUser;
                if (u == null)
                {
                    return;
                }

                UserName.Text = u.UserName;
                model.UserName = u.UserName;
                if (u.SavePassword)
                {
                    pwLogin.Text = u.Password;
                    ckIsRemember.IsChecked = true;
                }
                ShowAccountList.StaysOpen = false;
                ShowAccountList.IsOpen = false;
                Pulldown.Visibility = Visibility.Visible;
                Pullup.Visibility = Visibility.Collapsed;

                // Sends the account-selected code to MessageQueueManage. The other handlers send
                // their own codes the same way.
                MessageQueueManage.MessageQueue("DL-PC009");
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Leaving the popup area closes the account list and shows the Pulldown arrow again.
        /// </summary>
        private void ListPopState_MouseLeave_1(object sender, MouseEventArgs e)
        {
            try
            {
                ShowAccountList.StaysOpen = false;
                ShowAccountList.IsOpen = false;
                Pullup.Visibility = Visibility.Collapsed;
                Pulldown.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        private void ListPopState_MouseEnter_1(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Pulldown and Pullup act as a toggle, and the current state is read from Pulldown's
        /// visibility. The list opens only when it is closed and has items. StaysOpen is true while
        /// the button is pressed, and Pull_MouseUp sets it back to false so a later outside click
        /// closes the list.
        /// </summary>
        private void Pull_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (Pulldown.Visibility == Visibility.Visible)
                {
                    Pulldown.Visibility = Visibility.Hidden;
                    Pullup.Visibility = Visibility.Visible;
                    if (!ShowAccountList.IsOpen && AccountInfoList.Items.Count > 0)
                    {
                        ShowAccountList.StaysOpen = true;
                        ShowAccountList.IsOpen = true;
                    }
                }
                else if (Pulldown.Visibility == Visibility.Hidden)
                {
                    Pulldown.Visibility = Visibility.Visible;
                    Pullup.Visibility = Visibility.Hidden;
                    ShowAccountList.StaysOpen = false;
                    ShowAccountList.IsOpen = false;
                }

            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                Logger.Log.Info("");
            }
        }

        /// <summary>
        /// The account to delete comes from the DataContext of the clicked close element. target is
        /// the list's current item, read before the removal.
        /// </summary>
        private void closebutton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LocalUser item = (sender as FrameworkElement).DataContext as LocalUser;
                LocalUser target = AccountInfoList.Items.CurrentItem as LocalUser;
                // The account is found by UserAccount, removed from local storage through
                // DeleteLocalUser, and then removed from the collection. ItemsSource is then
                // assigned again.
                LocalUser savedUser = model.UserLoginInfoCollection.FirstOrDefault(t => t.UserAccount == item.UserAccount);
                model.DeleteLocalUser(savedUser.UserAccount);
                model.UserLoginInfoCollection.Remove(savedUser);
                AccountInfoList.ItemsSource = model.UserLoginInfoCollection;
                // The fields are cleared when the deleted account was the current item, and also
                // when no saved accounts remain.
                if (target.UserAccount == item.UserAccount)
                {
                    this.UserName.Text = "";
                    pwLogin.Text = "";
                    ckIsRemember.IsChecked = false;
                }
                if (model.UserLoginInfoCollection.Count == 0 || model.UserLoginInfoCollection.Count < 0)
                {
                    this.UserName.Text = "";
                    pwLogin.Text = "";
                    ckIsRemember.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
           
        }
        /// <summary>
        /// Clicking an account row closes the popup and restores the Pulldown arrow.
        /// </summary>
        private void itemBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowAccountList.StaysOpen = false;
            ShowAccountList.IsOpen = false;
            Pulldown.Visibility = Visibility.Visible;
            Pullup.Visibility = Visibility.Collapsed;
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
            MessageQueueManage.MessageQueue("DL-PC003");
        }


        private void Pull_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ShowAccountList.StaysOpen)
            {
                ShowAccountList.StaysOpen = false;
            }
        }

        /// <summary>
        /// Pressing Pullup only closes the list. The arrow icons stay as they are.
        /// </summary>
        private void Pullup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowAccountList.IsOpen = false;
        }

        /// <summary>
        /// IconStack is collapsed while the window is minimized and shown again in any other state.
        /// </summary>
        private void LoginView_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
            {
                IconStack.Visibility = Visibility.Collapsed;
            }
            else
            {
                IconStack.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Checking the remember box and checking the auto-login box each send their own code to
        /// the message queue.
        /// </summary>
        private void ckIsRemember_Checked_1(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("DL-PC005");
        }

        private void ckIsAutoLogin_Checked_1(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("DL-PC006");
        }

        /// <summary>
        /// Called through model.PasswordChangeAction, wired in the constructor. It sets
        /// EnterKeyCount back to 0 so the next Enter can start a login.
        /// </summary>
        public void passwordChange()
        {
            EnterKeyCount = 0;
        }
    }
}
