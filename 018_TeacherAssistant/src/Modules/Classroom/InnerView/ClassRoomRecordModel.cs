using System;

namespace TeacherAssistant.Modules.Classroom.InnerView
{
    /// <summary>
    /// A recorded video of an interactive classroom (a resource of type "0"): what the record tab
    /// lists and plays, and what a classroom download or edit task carries.
    /// </summary>
    [Serializable]
    public class ClassRoomRecordModel
    {
        public string ResourceId { get; set; }
        public string Title { get; set; }
        /// <summary>The video's address: a URL, or a local file of a cached classroom.</summary>
        public string ResourcePath { get; set; }
        public string ResourceExt { get; set; }
        public string ThumbnailPath { get; set; }
        public string ResourceSize { get; set; }
        public string CreatTime { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
