using System;
using System.Windows;
using Quanevel.Common.Controls;
using Quanevel.Common.Events;
using Quanevel.Common.Network;
using TeacherAssistant.Models;

namespace TeacherAssistant
{
    /// <summary>
    /// The state the whole program shares (user, online state, events), kept in a plain class:
    /// App's static members forward here, and the managers beneath the screens (UserManager) read
    /// it here, so they run without the WPF application.
    /// </summary>
    public static class AppState
    {
        private static readonly IEventFacade eventFacade = new EventFacade();

        /// <summary>
        /// The signed-in user, set by UserManager.Login.
        /// </summary>
        public static User User { get; set; }

        public static bool IsOnline { get; set; } = true;

        public static bool IsStartFromWeb { get; set; }

        /// <summary>
        /// Set by the main window: switches its screens to online (true) or offline (false).
        /// </summary>
        public static Action<bool> ChangeUIState { get; set; }

        /// <summary>
        /// Raised with the new state whenever SetResIsOnline changes it.
        /// </summary>
        public static event Action<bool> NetworkStatusChanged;

        public static IEventFacade EventFacade { get { return eventFacade; } }

        public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return eventFacade.GetEvent<TEventType>();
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
            Application.Current.Dispatcher.BeginInvoke(new Action(() => Msg.ShowInfo("网络连接不可用，请检查网络")));
        }
    }
}
