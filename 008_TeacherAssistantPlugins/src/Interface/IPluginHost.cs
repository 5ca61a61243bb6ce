/*
 * Contract for what a host exposes to plugins: an event facade and a user.
 */
using System.ComponentModel.Composition;
using Quanevel.Common.Events;
using Quanevel.Common.Data.Interface;

namespace TeacherAssistant.Plugins.Interface
{
    public interface IPluginHost
    {
        IEventFacade EventFacade { get; }
        IUser User { get; }
    }
}
