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
        /// <summary>The file id of the resource centre ("1", "2") or empty for a plain upload ("0").</summary>
        public string Fid { get; set; }
        /// <summary>"0": uploaded file (ResourceId is its URL), "1": resource-centre file, "2": H5 resource.</summary>
        public string FileType { get; set; }
        /// <summary>The file's name as the teacher or student gave it, with its extension.</summary>
        public string ResourceOldName { get; set; }
        /// <summary>Where a video or sound is played from.</summary>
        public string FileUrl { get; set; }
        public string ThumbnailsUrl { get; set; }
        public bool IsUseH5 { get; set; }
        /// <summary>Length of a sound or video, in seconds.</summary>
        public int TotalTimeStr { get; set; }
        public ResourceTypeEnum ResourceTypeEnum { get; set; }
        /// <summary>A resource upload of a file the editor saved (its temporary copy goes once uploaded).</summary>
        public bool IsFromEdit { get; set; }
        /// <summary>The file was read-only before the upload; it is made so again afterwards.</summary>
        public bool IsReadOnly { get; set; }
    }
}
