using System;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// A preparation (preview) file of a courseware, as CoursewareManager.GetPreparationFile lists them.
    /// </summary>
    [Serializable]
    public class PreviewModel
    {
    }
}
