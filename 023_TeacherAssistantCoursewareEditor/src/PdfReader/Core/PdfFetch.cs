/*
 * Holds a PDF source path and a page range set by SetPages, with start 1 and end 0 until SetPages
 * is called.
 */
namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Core
{
    public class PdfFetch
    {
        public PdfFetch(string source)
        {
            this.SourcePath = source;
        }
        string SourcePath { set; get; }

        int start = 1;
        int end = 0;

        public void SetPages(int startPage, int toPage)
        {
            this.start = startPage;
            this.end = toPage;
        }


        public void Fetch(string path)
        {

        }
    }
}
