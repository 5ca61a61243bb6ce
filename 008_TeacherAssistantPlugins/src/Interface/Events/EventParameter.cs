/*
 * Event payload holding a name, an optional string parameter and an optional object tag; each
 * longer constructor chains to the shorter one, so fields it doesn't set stay null.
 */
namespace TeacherAssistant.Plugins.Interface.Events
{
    public class EventParameter
    {
        public string EventName { get; set; }
        public string Parameter { get; set; }
        public object Tag { get; set; }
        public EventParameter(string name)
        {
            this.EventName = name;
        }
        public EventParameter(string name, string parameter)
            : this(name)
        {
            this.Parameter = parameter;
        }
        public EventParameter(string name, string parameter, object tag)
            : this(name,parameter)
        {
            this.Tag = tag;        }
    }
}
