/*
 * Event contracts with a PublishFunc that can veto publishing; the generic form adds a Publish
 * method taking a typed payload.
 */
using System;
using Quanevel.Common.Events;

namespace TeacherAssistant.Plugins
{
    /// <summary>
    /// 定义插件间使用的事件基于该类
    /// </summary>
    public interface IPluginsEventBase
    {
        Func<EventBase, bool> PublishFunc { get; set; }
    }

    /// <summary>
    /// 定义插件间使用的事件基于该类
    /// </summary>
    public interface IPluginsEventBase<T> : IPluginsEventBase
    {
        void Publish(T payload);
    }

}
