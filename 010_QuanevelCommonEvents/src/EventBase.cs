using System;
using System.Collections.Generic;
using System.Linq;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// Keeps the subscriptions of one event. Publishing works on a copy, so a subscriber may
    /// subscribe or unsubscribe while it is being called.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

        protected ICollection<IEventSubscription> Subscriptions
        {
            get { return subscriptions; }
        }

        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (subscriptions)
            {
                subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        protected virtual void InternalPublish(params object[] arguments)
        {
            List<Action<object[]>> strategies;
            lock (subscriptions)
            {
                strategies = subscriptions.Select(s => s.GetExecutionStrategy()).ToList();
            }
            foreach (var strategy in strategies)
            {
                strategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.SubscriptionToken == token);
            }
        }
    }
}
