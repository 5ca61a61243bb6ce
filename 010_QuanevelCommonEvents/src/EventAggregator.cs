using System;
using System.Collections.Generic;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// Hands out one event object per event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }

        public void AddMapping<TEventType>(TEventType mockEvent) where TEventType : EventBase, new()
        {
            lock (events)
            {
                events[typeof(TEventType)] = mockEvent;
            }
        }
    }
}
