namespace TeacherAssistant.Models.Homework
{
    /// <summary>
    /// A resource file of a homework or an answer: its id (the uploaded file's URL), names, extension and size.
    /// </summary>
    public class ResourceItem
    {
        public string ResourceId { get; set; }
        public string ResourceNewName { get; set; }
        public string ResourceOldNameForUpload { get; set; }
        public string ResourceExt { get; set; }
        public long ResourceSize { get; set; }
    }
}
