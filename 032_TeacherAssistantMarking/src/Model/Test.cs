/*
 * Loads a Paper by deserializing JSON read from a fixed file path relative to the current
 * directory.
 */
using Newtonsoft.Json;
using System.IO;

namespace TeacherAssistant.Marking.Model
{
    public class Test
    {
        public static Paper GetPaper()
        {
            string json = File.ReadAllText("1234.json");
            return JsonConvert.DeserializeObject<Paper>(json);
        }
    }
}
