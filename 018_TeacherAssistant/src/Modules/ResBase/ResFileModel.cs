namespace TeacherAssistant.Modules.ResBase
{
    /// <summary>
    /// The view model of one of my resources (its members come with the PreResource module).
    /// </summary>
    public class ResFileModel
    {
    }
}
