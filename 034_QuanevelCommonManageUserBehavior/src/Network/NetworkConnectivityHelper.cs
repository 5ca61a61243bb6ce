namespace Quanevel.Common.Network
{
    /// <summary>
    /// 网络是否在线(登录检查网络后设置)
    /// </summary>
    public class NetworkConnectivityHelper
    {
        public static bool IsOnline { get; set; }
    }
}
