using System;

namespace Quanevel.Common.Events
{
    /// <summary>
    /// Provides the abstraction  over the dispatcher so that the 
    /// EventAggregator class doesn't contain any Windows-specific references.
    /// This also simplifies the consumers of the Dispatcher by providing a simplified
    /// interface for the features the EventAggregator uses.
    /// </summary>
    public interface IDispatcherFacade
    {
        /// <summary>
        /// Executes BeginInvoke on the Dispatcher. 
        /// </summary>
        /// <param name="method">The method to execute in the <see cref="System.Windows.Threading.Dispatcher"/></param>
        /// <param name="arg">The parameter to be passed to the Dispatcher</param>
        void BeginInvoke(Delegate method, object arg);
    }
}
