namespace Quanevel.Common.Events
{
    /// <summary>
    /// Identifies one subscription of an <see cref="EventBase"/>; tokens compare by reference.
    /// </summary>
    public class SubscriptionToken
    {
    }
}
