/*
 * Events whose Publish first checks an optional PublishFunc filter; the non-generic class fixes
 * the payload type to object.
 */
using System;
using Quanevel.Common.Events;
using System.ComponentModel.Composition;

namespace TeacherAssistant.Plugins
{
    public class PluginsEventBase<T> : CompositePresentationEvent<T>, IPluginsEventBase<T>
    {
        public Func<EventBase, bool> PublishFunc
        {
            get;
            set;
        }

        public override void Publish(T payload)
        {
            // With no filter set, the event always publishes; with a filter set, it publishes only
            // when the filter returns true for this event.
            if (PublishFunc != null)
            {
                if (PublishFunc(this))
                    base.Publish(payload);
            }
            else
                base.Publish(payload);
        }
    }

    public class PluginsEventBase : PluginsEventBase<object>
    {
    }
}
