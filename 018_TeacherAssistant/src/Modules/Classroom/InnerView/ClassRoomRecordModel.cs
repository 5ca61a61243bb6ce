using System;

namespace TeacherAssistant.Modules.Classroom.InnerView
{
    /// <summary>
    /// A recorded classroom of the platform (its members come with the Classroom module).
    /// </summary>
    [Serializable]
    public class ClassRoomRecordModel
    {
    }
}
