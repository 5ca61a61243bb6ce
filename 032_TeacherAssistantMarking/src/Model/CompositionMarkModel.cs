namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// Reply of a DetailService call that no screen here reads.
    /// </summary>
    public sealed class CompositionMarkModel
    {
    }
}
