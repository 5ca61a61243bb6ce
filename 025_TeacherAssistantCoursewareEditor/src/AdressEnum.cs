namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Web API pages that Address.GetUrl knows.
    /// </summary>
    public enum AdressEnum
    {
        EbooK
    }
}
