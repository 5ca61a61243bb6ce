/*
 * Plain holder pairing a key with a display name and tooltip text.
 */
namespace TeacherAssistant.Models {
    public class KeyNameItem {
        public string Key { get; set; }

        public string Name { get; set; }
        public string ToolTips { get; set; }
    }
}
