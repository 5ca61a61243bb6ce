using System;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// Holds the subscriber's delegate, and with it its target, for as long as the subscription lasts.
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        public DelegateReference(Delegate @delegate)
        {
            if (@delegate == null)
                throw new ArgumentNullException("delegate");
            Target = @delegate;
        }

        public Delegate Target { get; private set; }
    }
}
