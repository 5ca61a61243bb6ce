using Quanevel.Common.ManageUserBehavior;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// 智慧校园接口地址
    /// </summary>
    public class SmartCampusAPIHelper
    {
        /// <summary>
        /// 用户行为服务地址(配置项 AppUrlUserbehavior)
        /// </summary>
        public static string AppUrlUserbehavior
        {
            get { return AppSettings.Current["AppUrlUserbehavior"]; }
        }
    }
}
