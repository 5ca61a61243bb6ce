using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Setting
{
    /// <summary>
    /// The main window's settings (SettingCommand): the update check and the help and feedback
    /// page.
    /// </summary>
    public partial class SettingWindow : TWindow
    {
        public SettingWindow()
        {
            InitializeComponent();
            var helpModel = new UserHelpViewModel();
            userHelpView.DataContext = helpModel;
            // The model keeps the tip and the 500-character limit as the text changes.
            userHelpView.tbWrite.TextChanged += (s, e) => helpModel.TextChangedCom.Execute(userHelpView.tbWrite.Text);
            // Once the update window was shown from here, the settings are done.
            checkUpdateView.Alarm += (s, e) => Close();
        }
    }
}
