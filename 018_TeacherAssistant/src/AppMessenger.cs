using System;
using System.Collections.Generic;

namespace TeacherAssistant
{
    /// <summary>
    /// App.Messenger: hands a message's parameter to the callbacks registered for that message.
    /// </summary>
    public class AppMessenger
    {
        private readonly Dictionary<string, List<Action<object>>> callbacks = new Dictionary<string, List<Action<object>>>();

        public void Register(string message, Action<object> callback)
        {
            lock (callbacks)
            {
                List<Action<object>> list;
                if (!callbacks.TryGetValue(message, out list))
                    callbacks[message] = list = new List<Action<object>>();
                list.Add(callback);
            }
        }

        public void NotifyColleagues(string message, object parameter)
        {
            List<Action<object>> list;
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(message, out list)) return;
                list = new List<Action<object>>(list);
            }
            foreach (var callback in list)
                callback(parameter);
        }
    }
}
