using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Quanevel.Common.Utility;
using TeacherAssistant.Plugins.Interface;

namespace TeacherAssistant.Plugins
{
    /// <summary>
    /// Loads the plug-ins listed in the "PluginsConfig" section (PluginsCollectionConfig, one
    /// plugin.xml each): their assemblies, then the main class, which gets Initialization with
    /// PluginContext.Current. A plug-in is loaded once, on start or on first InitConfig(name).
    /// </summary>
    public class PluginsManager
    {
        private static readonly PluginsManager _Instance = new PluginsManager();
        public static PluginsManager Instance { get { return _Instance; } }

        private readonly object lockObj = new object();

        private PluginsCollectionConfig configs;

        public Dictionary<string, IPluginModule> PluginModuleDict { get; private set; }

        private PluginsManager()
        {
            PluginModuleDict = new Dictionary<string, IPluginModule>();
        }

        /// <summary>
        /// The plug-in list; read from the config section unless set before.
        /// </summary>
        public PluginsCollectionConfig Configs
        {
            get
            {
                if (configs == null)
                    configs = ConfigurationManager.GetSection("PluginsConfig") as PluginsCollectionConfig ?? new PluginsCollectionConfig();
                return configs;
            }
            set { configs = value; }
        }

        /// <summary>
        /// Loads every listed plug-in; one that fails is logged and skipped.
        /// </summary>
        public void LoadPlugins()
        {
            foreach (var config in Configs)
            {
                InitConfig(config.Name);
            }
        }

        /// <summary>
        /// True when the named plug-in is loaded (loading it now if needed).
        /// </summary>
        public bool InitConfig(string name)
        {
            lock (lockObj)
            {
                if (PluginModuleDict.ContainsKey(name)) return true;
                var config = Configs.FirstOrDefault(r => r.Name == name);
                if (config == null || string.IsNullOrEmpty(config.MainModulePath) || !File.Exists(config.MainModulePath))
                    return false;
                try
                {
                    if (config.PreAssemblys != null)
                        config.PreAssemblys.ForEach(a => Assembly.LoadFrom(a));
                    if (config.Assemblys != null)
                        config.Assemblys.ForEach(a => Assembly.LoadFrom(a));
                    var assembly = Assembly.LoadFrom(config.MainModulePath);
                    var type = assembly.GetType(config.MainClass, true);
                    var module = (IPluginModule)Activator.CreateInstance(type);
                    module.Initialization(PluginContext.Current);
                    PluginModuleDict[name] = module;
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("加载插件失败:" + name, ex);
                    return false;
                }
            }
        }
    }
}
