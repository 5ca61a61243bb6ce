namespace Quanevel.Common.Events
{
    /// <summary>
    /// The host's <see cref="IEventFacade"/>: a <see cref="FuncAggregator"/> with an <see cref="EventAggregator"/> beside it.
    /// </summary>
    public class EventFacade : FuncAggregator, IEventFacade
    {
        private readonly EventAggregator eventAggregator = new EventAggregator();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return eventAggregator.GetEvent<TEventType>();
        }

        public void AddMapping<TEventType>(TEventType mockEvent) where TEventType : EventBase, new()
        {
            eventAggregator.AddMapping(mockEvent);
        }
    }
}
