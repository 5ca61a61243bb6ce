namespace TeacherAssistant.CoursewareEditor.Model.SubjectTools
{
    /// <summary>
    /// A Chinese subject tool as the tool list shows and downloads it.
    /// </summary>
    public class ChineseToolsModel
    {
        public string Author { get; set; }

        public string ImgSource { get; set; }

        public string ParagraphName { get; set; }

        public string BirthDate { get; set; }

        public string FilePath { get; set; }

        public string Coursewareid { get; set; }
    }
}
