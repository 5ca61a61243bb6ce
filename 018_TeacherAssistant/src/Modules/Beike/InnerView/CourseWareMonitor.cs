/*
 * Holds a file path paired with an initial MD5 string.
 */
namespace TeacherAssistant.Modules.Beike.InnerView
{
    class CourseWareMonitor
    {
        public string FilePath { get; set; }

        public string InitialMD5 { get; set; }

       
    }
}
