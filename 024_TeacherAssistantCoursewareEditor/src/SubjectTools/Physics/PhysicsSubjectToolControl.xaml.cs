namespace TeacherAssistant.CoursewareEditor.SubjectTools.Physics
{
    /// <summary>
    /// The physics subject tool palette.
    /// </summary>
    public class PhysicsSubjectToolControl : ChePhySubjectToolControl
    {
    }
}
