using System.CodeDom.Compiler;
using System.Configuration;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(SettingsBase.Synchronized(new Settings())));

        public Settings()
        {
        }

        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }
}
