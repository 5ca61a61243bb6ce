using System;
using System.Net.NetworkInformation;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Whether the machine has a network, and a notice when that changes.
    /// </summary>
    public static class IsNetWorking
    {
        private static bool isConectNet = NetworkInterface.GetIsNetworkAvailable();

        /// <summary>
        /// Raised with the new state and a message when the network comes or goes.
        /// </summary>
        public static event Action<bool, string> NetConectChanged;

        static IsNetWorking()
        {
            try
            {
                NetworkChange.NetworkAvailabilityChanged += (s, e) => SetState(e.IsAvailable);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("监听网络状态失败", ex);
            }
        }

        public static bool IsConectNet
        {
            get { return isConectNet; }
        }

        /// <summary>
        /// Checks the network again and raises NetConectChanged if the state changed.
        /// </summary>
        public static void ChectNetConnect()
        {
            SetState(NetworkInterface.GetIsNetworkAvailable());
        }

        private static void SetState(bool connected)
        {
            if (connected == isConectNet)
            {
                return;
            }
            isConectNet = connected;
            Action<bool, string> handler = NetConectChanged;
            if (handler != null)
            {
                handler(connected, connected ? "网络已连接" : "网络已断开");
            }
        }
    }
}
