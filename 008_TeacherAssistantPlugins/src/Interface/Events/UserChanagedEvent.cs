using Quanevel.Common.Events;
using Quanevel.Common.Data.Interface;

namespace TeacherAssistant.Plugins.Interface.Events
{
    /// <summary>
    /// 用于用户切换时使用（修改头像、卡牌等）
    /// </summary>
    public class UserChanagedEvent : PluginsEventBase<IUser>
    {
    }
}
