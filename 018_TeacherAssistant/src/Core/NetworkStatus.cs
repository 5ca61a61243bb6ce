using System;
using System.Net.NetworkInformation;
using Quanevel.Common.Network;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// Whether the platform can be reached: a network is up and the platform answers its
    /// network test (AppConfig.TestNetWorkUrl).
    /// </summary>
    public static class NetworkStatus
    {
        public static bool IsNetworkAvailable()
        {
            if (!NetworkInterface.GetIsNetworkAvailable()) return false;
            try
            {
                return HttpHelperEx.HttpPost(AppConfig.TestNetWorkUrl, "{}", 5000).IsSucceed;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
