using System;
using System.Windows;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Controls;
using Quanevel.Common.Events;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Core.Pipe;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Plugins;
using TeacherAssistant.Plugins.Interface;

namespace TeacherAssistant
{
    /// <summary>
    /// The application: the state the whole program shares (user, online state, start arguments),
    /// the event facade the plug-ins use, and the start: plug-ins, then the login window.
    /// </summary>
    public partial class App : Application, IPluginHost
    {
        private IEventFacade _eventFacade = new EventFacade();

        private TeacherAssistantPipeService pipeService;

        /// <summary>
        /// The signed-in user, set by UserManager.Login.
        /// </summary>
        public static User User { get; set; }

        public static bool IsOnline { get; set; } = true;

        public static bool IsStartFromWeb { get; set; }

        /// <summary>
        /// Start type given by the web start arguments ("3": open the classroom).
        /// </summary>
        public static string StartType { get; set; }

        public static string UsessionId { get; set; }

        public static string PlatformCode { get; set; }

        public static string BookId { get; set; }

        public static string SectionId { get; set; }

        public static string Uid { get; set; }

        public static string AccessToken { get; set; }

        public static string CurrentTeachingChapterId { get; set; }

        /// <summary>
        /// Raised once the start-up work is done and the login window may load its accounts.
        /// </summary>
        public static event Action LoginViewLoaded;

        /// <summary>
        /// Raised with the new state whenever SetResIsOnline changes it.
        /// </summary>
        public static event Action<bool> NetworkStatusChanged;

        /// <summary>
        /// Set by the main window: switches its screens to online (true) or offline (false).
        /// </summary>
        public static Action<bool> ChangeUIState;

        public static new App Current { get { return (App)Application.Current; } }

        /// <summary>
        /// The main window once the login has opened it (null before).
        /// </summary>
        public static MainWindow Shell { get { return Application.Current.MainWindow as MainWindow; } }

        /// <summary>
        /// The signed-in user's id (empty before the login).
        /// </summary>
        public string UserId { get { return User == null ? string.Empty : User.UserId; } }

        public IEventFacade EventFacade { get { return _eventFacade; } }

        IUser IPluginHost.User { get { return User; } }

        public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return Current.EventFacade.GetEvent<TEventType>();
        }

        /// <summary>
        /// Sets the online state of the program and of the network helpers and tells subscribers.
        /// </summary>
        public static void SetResIsOnline(bool isOnline)
        {
            IsOnline = isOnline;
            NetworkConnectivityHelper.IsOnline = isOnline;
            var handler = NetworkStatusChanged;
            if (handler != null) handler(isOnline);
        }

        /// <summary>
        /// Tells the user the network can't be reached.
        /// </summary>
        public static void ShowUnOnlineSb()
        {
            Current.Dispatcher.BeginInvoke(new Action(() => Msg.ShowInfo("网络连接不可用，请检查网络")));
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            PluginContext.Current = this;
            PluginsManager.Instance.LoadPlugins();
            pipeService = new TeacherAssistantPipeService();
            pipeService.Start();

            var loginView = new LoginView(true);
            MainWindow = loginView;
            loginView.Show();

            var loaded = LoginViewLoaded;
            if (loaded != null) loaded();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (pipeService != null) pipeService.Stop();
            base.OnExit(e);
        }
    }
}
