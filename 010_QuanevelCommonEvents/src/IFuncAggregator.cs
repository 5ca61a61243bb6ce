/*
 * Contract for registering callbacks under string names and invoking them by name, with an
 * optional argument and a typed result.
 */
using System;
using System.Windows.Threading;
using System.Windows;

namespace Quanevel.Common.Events
{
    public interface IFuncAggregator
    {
        void AddFunc<T>(string name, Func<Object, T> func);
        void AddFunc<T>(string name, Func<T> func);
        void AddAction(string name, Action action);
        void AddAction(string name, Action<dynamic> action);
        /// <summary>
        /// Returns default(T) when the name is not registered.
        /// </summary>
        T Func<T>(string name);
        T Func<T>(string name, object obj);
        /// <summary>
        /// Does nothing when the name is not registered.
        /// </summary>
        void Action(string name);
        void Action(string name, object obj);
        void Remove(string name);

        void Dispose();
    }
}
