/*
 * Animation event with an object payload and no members of its own.
 */
using Quanevel.Common.Events;

namespace TeacherAssistant.Plugins.Interface.Events
{
    public class AnimationEvent : PluginsEventBase { }
}
