namespace TeacherAssistant.CoursewareEditor.SubjectTools.Chemistry
{
    /// <summary>
    /// The chemistry subject tool palette.
    /// </summary>
    public class ChemistrySubjectToolControl : ChePhySubjectToolControl
    {
    }
}
