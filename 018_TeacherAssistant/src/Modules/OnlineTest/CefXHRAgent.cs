using System;
using System.Collections.Generic;

namespace TeacherAssistant
{
    /// <summary>
    /// A channel from a page in the embedded browser: the page sends its request under a channel
    /// code ("1001", "2000"...); the data (a query string such as "op=del&amp;question_id=1") is
    /// handed to the agent of that code, which tells its owner through OnDataChanged.
    /// </summary>
    public class CefXHRAgent
    {
        private static readonly Dictionary<string, CefXHRAgent> Agents = new Dictionary<string, CefXHRAgent>();
        private string data;

        public CefXHRAgent(string code)
        {
            Code = code;
            lock (Agents)
            {
                Agents[code] = this;
            }
        }

        public string Code { get; private set; }

        public Action OnDataChanged { get; set; }

        public string Data
        {
            get { return data; }
            set
            {
                data = value;
                if (OnDataChanged != null) OnDataChanged();
            }
        }

        /// <summary>
        /// Hands what a page sent under a channel code to the agent listening on it; false when none does.
        /// </summary>
        public static bool Receive(string code, string data)
        {
            CefXHRAgent agent;
            lock (Agents)
            {
                if (!Agents.TryGetValue(code, out agent)) return false;
            }
            agent.Data = data;
            return true;
        }
    }

    public static class CefBrowserHelper
    {
        /// <summary>
        /// The value of a parameter in the data a page sent ("a=1&amp;b=2"); null when it is not there.
        /// </summary>
        public static string GetParameter(this string data, string name)
        {
            return GetParameter(data, name, null);
        }

        /// <summary>
        /// The same, for data whose values may hold '&amp;' (page text): a value then ends only where
        /// "&amp;" and one of the names the page sends follow (names null: at the next '&amp;').
        /// </summary>
        public static string GetParameter(string data, string name, List<string> names)
        {
            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(name)) return null;
            data = data.TrimStart('?');
            string key = name + "=";
            int start = data.StartsWith(key) ? 0 : data.IndexOf("&" + key);
            if (start < 0) return null;
            start += data[start] == '&' ? key.Length + 1 : key.Length;
            int end = data.Length;
            if (names == null)
            {
                int amp = data.IndexOf('&', start);
                if (amp >= 0) end = amp;
            }
            else
            {
                foreach (string other in names)
                {
                    int next = data.IndexOf("&" + other + "=", start);
                    if (next >= 0 && next < end) end = next;
                }
            }
            return data.Substring(start, end - start);
        }
    }
}
