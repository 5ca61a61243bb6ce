using System.Collections.Generic;
using System.Dynamic;

namespace TeacherAssistant.CoursewareEditor.Plugin
{
    /// <summary>
    /// Copies the properties of an (anonymous, so assembly-internal) object into an ExpandoObject,
    /// which the host can read through dynamic.
    /// </summary>
    public static class DynamicFactory
    {
        public static dynamic ToDynamic(object value)
        {
            IDictionary<string, object> result = new ExpandoObject();
            foreach (var property in value.GetType().GetProperties())
            {
                result[property.Name] = property.GetValue(value, null);
            }
            return result;
        }
    }
}
