using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;

namespace EditorComm.Tests
{
    /// <summary>
    /// Under Mono, System.Web's HttpRuntime installs its web configuration system when it is first touched (EF's metadata
    /// loader and the stand-in server's query parsing both touch it), and that system leaves out this assembly's config.
    /// Touching it first and putting the client system back keeps the editor's settings and connection string readable.
    /// </summary>
    internal static class MonoConfig
    {
        static MonoConfig()
        {
            const BindingFlags anyStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            object client = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", anyStatic)?.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", anyStatic)?.Invoke(null, new[] { client });
        }

        internal static void KeepClientConfiguration()
        {
        }
    }
}
