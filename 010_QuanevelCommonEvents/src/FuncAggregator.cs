/*
 * Keeps a registry of named callbacks that can be invoked later by name. Every function or action
 * is wrapped as a Func<object, object> in one dictionary, and actions return null. Registering an
 * existing name replaces the previous entry. Func looks a name up, passes the optional argument
 * and converts the result to T at runtime, while Action invokes the entry and discards its result.
 * Unknown names produce default(T) or nothing. Dispose drops the dictionary, and any later call
 * recreates it empty, so the instance stays usable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows ;

namespace Quanevel.Common.Events
{
    public class FuncAggregator : IFuncAggregator
    {
        private Dictionary<string, Func<Object, Object >> funcDict = new Dictionary<string, Func<object, object>>(); 

        /// <summary>
        /// A null func is ignored and leaves any existing entry for that name in place; the result
        /// of type T is stored as object.
        /// </summary>
        public void AddFunc<T>(string name, Func<Object, T> func)
        {
            if (func != null)
            {
                if (funcDict == null)
                {
                    funcDict = new Dictionary<string, Func<object, object>>();
                }

                funcDict[name] = obj => func(obj);
            }
        }

        public void AddFunc<T>(string name, Func<T> func)
        {
            if (funcDict == null)
                funcDict = new Dictionary<string, Func<object, object>>();

            // The wrapper is never null, so a null func passes the check in the target overload
            // and fails only when invoked.
            AddFunc<T>(name, (object d) => func());
        }

        public void AddAction(string name, Action action)
        {
            if (funcDict == null)
                funcDict = new Dictionary<string, Func<object, object>>();

            // The one-parameter lambda binds to the Action<dynamic> overload.
            AddAction(name, d => action());
        }

        public void AddAction(string name, Action<dynamic> action)
        {
            if (action != null)
            {
                if (funcDict == null)
                {
                    funcDict = new Dictionary<string, Func<object, object>>();
                }

               funcDict[name] = obj => { action(obj); return null; };
            }
        }

        /// <summary>
        /// The returned delegate reads funcDict when it runs, not when it is created.
        /// </summary>
        private Func<Object, T> GetFunc<T>(string name)
        {
            
            if (funcDict == null)
            {
                funcDict = new Dictionary<string, Func<object, object>>();
            }


            if (funcDict.ContainsKey(name))
            {
                // The dynamic argument makes the call late-bound, so the object result is
                // converted to T at runtime; a stored int requested as string throws there.
                return o => funcDict[name]((dynamic)o);
            }
            else
            {
                return null;
            }
        }

        public T Func<T>(string name)
        {
            return Func<T>(name, null);
        }

        public T Func<T>(string name, object obj)
        {
            if (funcDict == null)
            {
                funcDict = new Dictionary<string, Func<object, object>>();
            }
            if (funcDict.ContainsKey(name))
            {
                return GetFunc<T>(name)((dynamic)obj);

            }

            // For example, Func<int>("missing") returns 0 and Func<string>("missing") returns
            // null.
            return default(T);
        }

        public void Action(string name)
        {
            Action(name, null);
        }

        public void Action(string name, object obj)
        {
            if (funcDict == null)
            {
                funcDict = new Dictionary<string, Func<object, object>>();
            }

            if (funcDict.ContainsKey(name))
            {
                funcDict[name](obj);
            }
        }

        public void Remove(string name)
        {
            if (funcDict != null && funcDict.ContainsKey(name))
            {
                funcDict[name] = null;
                funcDict.Remove(name);
            }
        }

        public void Dispose()
        {
            // Later calls recreate the dictionary, so disposal only clears every registration.
            funcDict = null;
        }
    }


}
