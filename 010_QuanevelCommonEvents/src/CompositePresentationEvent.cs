using System;
using System.Linq;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// An event with a payload of type <typeparamref name="TPayload"/>; subscribers are called on
    /// the publishing thread, in the order they subscribed.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return InternalSubscribe(new EventSubscription<TPayload>(new DelegateReference(action)));
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        /// <summary>
        /// Removes the first subscription made with an equal delegate (same method and target).
        /// </summary>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                var subscription = Subscriptions.OfType<EventSubscription<TPayload>>().FirstOrDefault(s => s.Action == subscriber);
                if (subscription != null)
                    Subscriptions.Remove(subscription);
            }
        }
    }
}
