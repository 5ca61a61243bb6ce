using System.Collections.Generic;
using System.Dynamic;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// A value handed to a plug-in's function as dynamic (its Value), typed as the plug-in
    /// expects it (e.g. the owner window as IWindow).
    /// </summary>
    public class mv<T>
    {
        public mv(object value)
        {
            Value = (T)value;
        }

        public T Value { get; private set; }

        public dynamic ToDynamic()
        {
            IDictionary<string, object> result = new ExpandoObject();
            result["Value"] = Value;
            return result;
        }
    }
}
