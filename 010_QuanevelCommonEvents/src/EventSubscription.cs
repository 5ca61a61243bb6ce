using System;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// A subscription whose action runs on the thread that publishes.
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference actionReference;

        public EventSubscription(IDelegateReference actionReference)
        {
            if (!(actionReference?.Target is Action<TPayload>))
                throw new ArgumentException("The action must be an Action<" + typeof(TPayload).Name + ">.", "actionReference");
            this.actionReference = actionReference;
        }

        public Action<TPayload> Action
        {
            get { return (Action<TPayload>)actionReference.Target; }
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public Action<object[]> GetExecutionStrategy()
        {
            Action<TPayload> action = Action;
            return arguments => action(arguments != null && arguments.Length > 0 && arguments[0] != null ? (TPayload)arguments[0] : default(TPayload));
        }
    }
}
