using System;
using Quanevel.Common.Events;
using TeacherAssistant.Plugins;

namespace TeacherAssistant
{
    public partial class App
    {
        /// <summary>
        /// Runs act on the event facade once the named plug-in (e.g. "CoursewareEditor") is loaded;
        /// nothing runs when the plug-in cannot be loaded.
        /// </summary>
        public static void FirePluginEvent(string pluginName, Action<IEventFacade> act)
        {
            if (PluginsManager.Instance.InitConfig(pluginName))
            {
                act(Current.EventFacade);
            }
        }
    }
}
