namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// Names of the insert operations written to the usage log (CommMethod.AddOperatorLog).
    /// </summary>
    public static class OtherName
    {
        public const string FlashInsert = "FlashInsert";
        public const string VideoInsert = "VideoInsert";
        public const string PictureInsert = "PictureInsert";
        public const string DociumInsert = "DociumInsert";
        public const string PlateInsert = "PlateInsert";
    }
}
