namespace Quanevel.Common.Events
{
    /// <summary>
    /// Represents an event aggregation service. This service makes it possible for publishers and
    /// subscribers to be decoupled. The Event Aggregator allows multiple publishers to communicate
    /// with multiple subscribers without requiring them to hold references to each other. 
    /// </summary>
    /// <remarks>
    /// This implementation is thread aware and can execute the subscribed actions in the same thread that used to publish the event, 
    /// the UI thread or on a background therad.
    /// </remarks>
    public interface IEventAggregator
    {
        /// <summary>
        /// Gets an instance of an event object of the specified type. The same instance
        /// will be returned if called multiple times with the same Type parameter.
        /// </summary>
        /// <typeparam name="TEventType">The type of event to get.
        /// This must inherit from <see cref="EventBase"/>.</typeparam>
        /// <returns>A new or previously created instance of the event object.</returns>
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
        /// <summary>
        /// Unlike GetEvent, the caller supplies the TEventType instance here. The constraints match
        /// GetEvent's, so any type accepted here is also accepted there.
        /// </summary>
        void AddMapping<TEventType>(TEventType mockEvent) where TEventType : EventBase, new();
    }

    #region IEventSubscription

    /// <summary>
    /// Defines the interface for an object that acts as a subscription to an event.
    /// </summary>
    /// <remarks>
    /// An <see cref="EventSubscription"/> object is returned when subscribing to a <see cref="EventBase"/>.
    /// </remarks>
    public interface IEventSubscription
    {
        /// <summary>
        /// Gets the subscriber's <see cref="SubscriptionToken"/>.
        /// </summary>
        SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// Returns the delegate that calls the subscriber's delegate taking care of the thread to be called on.
        /// </summary>
        /// <returns>The delegate for the execution strategy.</returns>
        System.Action<object[]> GetExecutionStrategy();
    }

    #endregion

    #region ThreadOption

    /// <summary>
    /// Used to specify on what thread the subscriber's delegate should be invoked.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// The subscriber's delegate will be invoked on the same thread on which the publisher is running.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// The subscriber's delegate will be invoked on the the UI thread.
        /// </summary>
        UIThread,

        /// <summary>
        /// The subscriber's delegate will be invoked in a background thread.
        /// </summary>
        BackgroundThread
    }

    #endregion

}
