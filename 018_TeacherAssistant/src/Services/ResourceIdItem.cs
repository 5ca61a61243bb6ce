/*
 * Maps the JSON "resourceId" field to a string property.
 */
namespace TeacherAssistant.Services
{
    public class ResourceIdItem
    {
        [Newtonsoft.Json.JsonProperty("resourceId")]
        public string ResourceId { get; set; }
    }
}
