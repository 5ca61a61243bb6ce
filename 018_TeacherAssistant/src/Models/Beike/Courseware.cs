using System;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// A courseware of the platform (its members come with the Beike module).
    /// </summary>
    [Serializable]
    public class Courseware
    {
    }

    /// <summary>
    /// The local copy of a courseware.
    /// </summary>
    [Serializable]
    public class LocalCourseware
    {
        public string LoginPlantFormCode { get; set; }
        public string FilePath { get; set; }
        public string ThumbnailPath { get; set; }
    }
}
