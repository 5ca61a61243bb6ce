namespace Quanevel.Common.Events
{
    /// <summary>
    /// What the host hands to add-ons: typed events and the name-keyed functions and actions.
    /// </summary>
    public interface IEventFacade : IEventAggregator, IFuncAggregator
    {
    }
}
