/*
 * Plugin lifecycle contract in which the host is passed to Initialization and to Unmount.
 */
namespace TeacherAssistant.Plugins.Interface
{
    public interface IPluginModule
    {
        void Initialization(IPluginHost host);
        void Unmount(IPluginHost host);
    }
}
