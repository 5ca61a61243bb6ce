/*
 * Holds a file name with its contents as an in-memory byte array.
 */
namespace TeacherAssistant.OpenAuth
{
    public class MemoryFileContent
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
