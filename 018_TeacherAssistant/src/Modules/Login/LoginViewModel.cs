using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Quanevel.Common.Authorization;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Model;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// The login form: the saved accounts, the typed name and password, and the sign-in through
    /// UserManager.Login (which runs the licence check). On success the account is saved and the
    /// main window replaces the login window.
    /// </summary>
    public class LoginViewModel : NotifyBase
    {
        private string _userName;
        private string _password;
        private bool _isAutoLogin;
        private bool _isRemember;
        private bool _isLoading;
        private BitmapImage _userImage;

        /// <summary>
        /// Called when the password was changed or a sign-in ended, so the view re-arms Return.
        /// </summary>
        public Action PasswordChangeAction { get; set; }

        public event Action<bool> IsLoadingChanged;

        public ObservableCollection<LocalUser> UserLoginInfoCollection { get; set; }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; RaisePropertyChanged(); }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged();
                if (PasswordChangeAction != null) PasswordChangeAction();
            }
        }

        public bool IsAutoLogin
        {
            get { return _isAutoLogin; }
            set { _isAutoLogin = value; RaisePropertyChanged(); }
        }

        public bool IsRemember
        {
            get { return _isRemember; }
            set { _isRemember = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Platform picked for an account of several platforms (empty: the only one).
        /// </summary>
        public string LoginPlatFormCode { get; set; }

        public bool IsChangeLogin
        {
            get { return UserManager.Instance.IsChangeLogin; }
        }

        public BitmapImage UserImage
        {
            get { return _userImage; }
            set { _userImage = value; RaisePropertyChanged(); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                _isLoading = value;
                RaisePropertyChanged();
                if (IsLoadingChanged != null) IsLoadingChanged(value);
            }
        }

        /// <summary>
        /// Loads the saved accounts; the first one fills the form.
        /// </summary>
        public void SetLoginUser()
        {
            UserLoginInfoCollection = UserManager.Instance.GetLocalUser() ?? new ObservableCollection<LocalUser>();
            RaisePropertyChanged("UserLoginInfoCollection");
            var first = UserLoginInfoCollection.FirstOrDefault();
            if (first != null)
            {
                UserName = first.UserName;
                IsRemember = first.SavePassword;
                IsAutoLogin = first.IsAutoLogin;
            }
        }

        public void GetUserLogo(byte[] imageBytes)
        {
            UserImage = UserManager.Instance.GetUserLogo(imageBytes);
        }

        /// <summary>
        /// Removes a saved account from UsersInfo.Dat.
        /// </summary>
        public void DeleteLocalUser(string userAccount)
        {
            var dat = new DatEx(UserManager.Instance.UsersPath);
            dat.LoadDataInfo("loginUsers");
            var list = dat.GetData("loginUsers") as ObservableCollection<LocalUser>;
            if (list == null) return;
            foreach (var u in list.Where(r => r.UserAccount == userAccount).ToList())
                list.Remove(u);
            dat.SetData("loginUsers", list);
            dat.SaveDataInfo("");
            UserManager.Instance.LocalUserList = list;
        }

        /// <summary>
        /// Signs in in the background. A refusal (wrong password, no licence, offline limits) is
        /// shown and the form stays; a success saves the account and opens the main window.
        /// </summary>
        public void Login()
        {
            if (IsLoading) return;
            var userName = (UserName ?? string.Empty).Trim();
            var password = Password ?? string.Empty;
            var luser = UserLoginInfoCollection == null ? null : UserLoginInfoCollection.FirstOrDefault(r => r.UserName == userName);
            IsLoading = true;
            AsyncHelper.DoAsync(() => UserManager.Instance.Login(userName, password, LoginPlatFormCode, luser), e =>
            {
                IsLoading = false;
                if (PasswordChangeAction != null) PasswordChangeAction();
                if (e.Error != null)
                {
                    Logger.Log.Error("登录失败", e.Error);
                    var message = e.Error is LoginException || e.Error is ApplicationException ? e.Error.Message : "登录异常，请稍后再试";
                    if (e.Error.Message == "777777") message = "该账号属于多个平台，请选择登录平台";
                    Msg.ShowInfo(message);
                    return;
                }
                UserManager.Instance.UserCacheData = e.Result;
                App.User.IsSavePassWord = IsRemember || IsAutoLogin;
                App.User.IsAutoLogin = IsAutoLogin;
                UserManager.Instance.SaveUserInfo(App.User);
                UserManager.Instance.HasEnterMainView = true;
                // The tool center's list (the tools the licence grants) is loaded once signed in.
                ToolCenter.ToolCenterView.InitTool(App.User, TeacherAssistant.Core.CustomConfiguration.AuthorisedModelList);

                var mainWindow = new MainWindow();
                App.Current.MainWindow = mainWindow;
                mainWindow.Show();
                if (UserManager.Instance.CloseAction != null) UserManager.Instance.CloseAction();
            });
        }

        /// <summary>
        /// Opens a web address (workspace, help centre, shop) in the system's browser.
        /// </summary>
        public static void OpenBrowser(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return;
            System.Diagnostics.Process.Start(url);
        }
    }
}
