using System.Threading.Tasks;
using System.Windows;
using Quanevel.Common.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Modules.Login;

namespace TeacherAssistant.Modules.Activity
{
    /// <summary>
    /// 活动报名: offered after the first-use guide (GuideControl) while the platform's activity asks
    /// for it (UserManager.GetClientActivityInfo); 立即报名 opens the activity's sign-up site
    /// (CustomConfiguration.CansaiRegisterWebSiteUrl) in the browser.
    /// </summary>
    public partial class EntrySignUpWindow : TWindow
    {
        /// <param name="isApplied">The teacher has signed up already: the button is off.</param>
        public EntrySignUpWindow(bool isApplied)
        {
            InitializeComponent();
            signUpBtn.IsEnabled = !isApplied;
        }

        private void signUpBtn_Click(object sender, RoutedEventArgs e)
        {
            var url = CustomConfiguration.CansaiRegisterWebSiteUrl;
            if (!string.IsNullOrEmpty(url))
                Task.Factory.StartNew(() => LoginViewModel.OpenBrowser(url));
            Close();
        }
    }
}
