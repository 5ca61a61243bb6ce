using System;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// This interface represents a reference to a delegate. It ensures the target object is keps alive.
    /// </summary>
    public interface IDelegateReference
    {
        /// <summary>
        /// Gets the target object of <see cref="Target"/>.
        /// </summary>
        Delegate Target { get; }
    }
}
