namespace TeacherAssistant.Modules.PreResource.InnerView
{
    /// <summary>
    /// The view model of one classic resource (its members come with the PreResource module).
    /// </summary>
    public class ClassicResFile
    {
    }
}
