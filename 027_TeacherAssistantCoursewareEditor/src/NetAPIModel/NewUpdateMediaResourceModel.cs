/*
 * Holds Id, Count, ResourceIds and UpateTimes as plain auto-properties on an ObservableObject
 * base, and none of them calls Notify when set.
 */
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class NewUpdateMediaResourceModel:ObservableObject
    {
        public string Id { get; set; }
        public int Count { get; set; }
        public string ResourceIds { get; set; }
        public string UpateTimes { get; set; }
    }
}
