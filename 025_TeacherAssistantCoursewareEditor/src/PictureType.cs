namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Image formats Utils.ByteToBitmap decodes.
    /// </summary>
    public enum PictureType
    {
        Png,
        Jpg,
        Gif
    }
}
