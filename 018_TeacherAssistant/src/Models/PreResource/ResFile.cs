using System;

namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// A resource file of the platform (its members come with the PreResource module).
    /// </summary>
    [Serializable]
    public class ResFile
    {
    }

    /// <summary>
    /// The local record of a resource.
    /// </summary>
    [Serializable]
    public class LocalRes
    {
    }
}
