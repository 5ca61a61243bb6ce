using Quanevel.Common.Events;

namespace TeacherAssistant.Plugins.Interface.Events
{
    /// <summary>
    /// 一个通用的事件
    /// </summary>
    public class GeneralPluginsEvent : PluginsEventBase<EventParameter>
    { 
    }
}
