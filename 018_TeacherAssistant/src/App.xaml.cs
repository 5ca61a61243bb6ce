using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Pipe;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Modules.WebStart;
using TeacherAssistant.Plugins;
using TeacherAssistant.Plugins.Interface;

namespace TeacherAssistant
{
    /// <summary>
    /// The application: the state the whole program shares (kept in AppState, forwarded here), the
    /// web start arguments, the event facade the plug-ins use, and the start: pipe server,
    /// plug-ins, then the login window (or, started from the web portal, ProgramArgStart).
    /// </summary>
    public partial class App : Application, IPluginHost
    {
        /// <summary>
        /// The signed-in user, set by UserManager.Login.
        /// </summary>
        public static User User { get { return AppState.User; } set { AppState.User = value; } }

        public static bool IsOnline { get { return AppState.IsOnline; } set { AppState.IsOnline = value; } }

        public static bool IsStartFromWeb { get { return AppState.IsStartFromWeb; } set { AppState.IsStartFromWeb = value; } }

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
        /// The screen's scale (DPI / 96): the browser views size their content by it.
        /// </summary>
        public static double Rate { get; set; } = 1;

        /// <summary>
        /// True on screens wider than 1280 (the guide picks its wide pictures).
        /// </summary>
        public static bool IsWide { get; set; }

        /// <summary>
        /// True until the first-use guide was closed (GuideControl); kept as the config's
        /// IsUsedGuide.
        /// </summary>
        public static bool IsLoginFirst
        {
            get { return !CustomConfiguration.IsUsedGuide; }
            set { CustomConfiguration.IsUsedGuide = !value; }
        }

        /// <summary>
        /// Set when the first textbook was added (the guide then follows in the main window).
        /// </summary>
        public static bool IsOnlyOne { get; set; }

        /// <summary>
        /// The classroom without a real class handed to the interactive class program.
        /// </summary>
        public static Class VirtualClass { get; set; }

        public static List<Student> StudentList { get; set; }

        /// <summary>
        /// Messages between view models that don't know each other (comments, excellence marks).
        /// </summary>
        public static AppMessenger Messenger { get; } = new AppMessenger();

        /// <summary>
        /// Set when the network changed (or a login state refresh is wanted); the main window's
        /// watcher then sets the login state again.
        /// </summary>
        public static AutoResetEvent NetChangeEvent { get; } = new AutoResetEvent(false);

        /// <summary>
        /// Raised once the start-up work is done and the login window may load its accounts.
        /// </summary>
        public static event Action LoginViewLoaded;

        /// <summary>
        /// Raised with the new state whenever SetResIsOnline changes it.
        /// </summary>
        public static event Action<bool> NetworkStatusChanged
        {
            add { AppState.NetworkStatusChanged += value; }
            remove { AppState.NetworkStatusChanged -= value; }
        }

        /// <summary>
        /// Set by the main window: switches its screens to online (true) or offline (false).
        /// </summary>
        public static Action<bool> ChangeUIState { get { return AppState.ChangeUIState; } set { AppState.ChangeUIState = value; } }

        public static new App Current { get { return (App)Application.Current; } }

        /// <summary>
        /// The main window once the login has opened it (null before).
        /// </summary>
        public static MainWindow Shell { get { return Application.Current.MainWindow as MainWindow; } }

        /// <summary>
        /// The signed-in user's id (empty before the login).
        /// </summary>
        public string UserId { get { return User == null ? string.Empty : User.UserId; } }

        public IEventFacade EventFacade { get { return AppState.EventFacade; } }

        IUser IPluginHost.User { get { return User; } }

        public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return AppState.GetEvent<TEventType>();
        }

        /// <summary>
        /// Sets the online state of the program and of the network helpers and tells subscribers.
        /// </summary>
        public static void SetResIsOnline(bool isOnline)
        {
            AppState.SetResIsOnline(isOnline);
        }

        /// <summary>
        /// Wakes the main window's network watcher (NetChangeEvent).
        /// </summary>
        public static void InvokeNetworkChangeEvent()
        {
            NetChangeEvent.Set();
        }

        /// <summary>
        /// Tells the user the network can't be reached.
        /// </summary>
        public static void ShowUnOnlineSb()
        {
            AppState.ShowUnOnlineSb();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                Rate = g.DpiX / 96.0;
            }
            IsWide = SystemParameters.PrimaryScreenWidth > 1280;
            PluginContext.Current = this;
            PipeService.Start();
            PluginsBusiness.Register();
            PluginsManager.Instance.LoadPlugins();

            if (ReadStartArgs(e.Args))
            {
                // Started from the web portal: log in with its session and open the module asked.
                IsStartFromWeb = true;
                new ProgramArgStart();
                return;
            }

            var loginView = new LoginView(true);
            MainWindow = loginView;
            loginView.Show();

            var loaded = LoginViewLoaded;
            if (loaded != null) loaded();
        }

        /// <summary>
        /// Reads the web start's arguments (key=value, the keys of its WM_COPYDATA message, as
        /// GetMessageWindow reads them); true when a start type was given.
        /// </summary>
        private static bool ReadStartArgs(string[] args)
        {
            foreach (var arg in args)
            {
                int i = arg.IndexOf('=');
                if (i <= 0) continue;
                string value = arg.Substring(i + 1);
                switch (arg.Substring(0, i))
                {
                    case "usessionId": UsessionId = value; break;
                    case "platformCode": PlatformCode = value; break;
                    case "bookId": BookId = value; break;
                    case "sectionId": SectionId = value; break;
                    case "startType": StartType = value; break;
                    case "uid": Uid = value; break;
                    case "accessToken": AccessToken = value; break;
                }
            }
            return !string.IsNullOrEmpty(StartType);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // what is left of the usage events is sent, and their senders stop
            MessageQueueManage.SendAllMsg();
            ResMessageQueueManage.SendAllMsg();
            MessageQueueManage.ExitThread();
            ResMessageQueueManage.ExitThread();
            PipeService.Stop();
            base.OnExit(e);
        }
    }
}
