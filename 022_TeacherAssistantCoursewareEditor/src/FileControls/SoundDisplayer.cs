using System;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// The audio player (the audio form of VideoDisplayer), as the resource preview of the editor (Comm) uses it.
    /// </summary>
    public class SoundDisplayer : VideoDisplayer
    {
        public SoundDisplayer(Courseware course, Uri source)
            : base(course, MediaType.Audio, source)
        {
        }

        /// <summary>
        /// Set when the player only previews a resource (not an element of the page).
        /// </summary>
        public bool IsPreview { get; set; }
    }
}
