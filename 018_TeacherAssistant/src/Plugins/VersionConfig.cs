/*
 * Reads a custom configuration section into a list of plugin descriptions by implementing
 * IConfigurationSectionHandler, so the configuration system calls Create with the section's XML.
 * For each PluginConfig element, Create reads the Name, FullName and ConfigPath attributes,
 * resolves ConfigPath against the executing assembly's folder and deserializes that per-plugin
 * file into PluginXMLConfig. Its version, main class, main module path and two assembly lists are
 * then copied into PluginConfig with their paths resolved. PluginXMLConfig mirrors the per-plugin
 * file, and PluginConfig holds the merged result.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Configuration;
using System.Xml;
using System.Reflection;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Plugins
{
    #region 插件配置
    /// <summary>
    /// 插件配置
    /// </summary>
    public class PluginsCollectionConfig : List<PluginsCollectionConfig.PluginConfig>, IConfigurationSectionHandler
    {
        #region IConfigurationSectionHandler 成员

        /// <summary>
        /// Builds and returns a new collection instead of filling this instance, ignoring parent
        /// and configContext; the returned object is what GetSection hands back.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            PluginsCollectionConfig pluginsConfig = new PluginsCollectionConfig();
            #region XML节点处理
            // Only direct child elements named PluginConfig are read; a section with none of them
            // yields an empty collection.
            XmlNodeList configNodeList = section.SelectNodes("PluginConfig");
            if (configNodeList != null && configNodeList.Count > 0)
            {
                PluginConfig pluginConfig = null;
                XmlAttribute xmlAttrib = null;
                foreach (XmlNode pluginConfigNode in configNodeList)
                {
                    // Missing Name or FullName attributes leave those properties null.
                    pluginConfig = new PluginConfig();
                    xmlAttrib = pluginConfigNode.Attributes["Name"];
                    if (xmlAttrib != null)
                        pluginConfig.Name = xmlAttrib.Value;
                    xmlAttrib = pluginConfigNode.Attributes["FullName"];
                    if (xmlAttrib != null)
                        pluginConfig.FullName = xmlAttrib.Value;
                    // A plugin is added to the result only when ConfigPath is present; an element
                    // without it is dropped entirely.
                    xmlAttrib = pluginConfigNode.Attributes["ConfigPath"];
                    if (xmlAttrib != null)
                    {
                        pluginConfig.ConfigPath = xmlAttrib.Value;
                        string currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        // A relative value such as "Plugins\A\plugin.xml" is placed under the
                        // executable's folder, and RootPath becomes that file's folder;
                        // Path.Combine keeps an absolute value unchanged.
                        pluginConfig.ConfigPath = Path.Combine(currentDirectory, pluginConfig.ConfigPath);
                        pluginConfig.RootPath = Path.GetDirectoryName(pluginConfig.ConfigPath);
                        //读取配置文件
                        if (File.Exists(pluginConfig.ConfigPath))
                        {
                            // When the file does not exist, the plugin is still added with only
                            // Name, FullName, ConfigPath and RootPath set.
                            string strContextXML = File.ReadAllText(pluginConfig.ConfigPath);
                            try
                            {
                                // Any failure from here on is logged and swallowed, and fields set
                                // before it remain; for example, a null MainModulePath makes
                                // Path.Combine throw after Version and MainClass are already set,
                                // yet the plugin is still added.
                                PluginConfig.PluginXMLConfig pluginXML = SerializableHelper.Deserialize<PluginConfig.PluginXMLConfig>(strContextXML);
                                pluginConfig.Version = pluginXML.Version;
                                pluginConfig.MainClass = pluginXML.MainClass;
                                // The main module path is resolved against RootPath but, unlike
                                // the assemblies, its file is not checked for existence.
                                pluginConfig.MainModulePath = Path.Combine(pluginConfig.RootPath, pluginXML.MainModulePath);
                                if (pluginXML.Assemblys != null)
                                {
                                    // Each listed assembly is resolved against RootPath and kept
                                    // only if its file exists, so the list can be empty but
                                    // non-null; when the XML has no list, the property stays null.
                                    pluginConfig.Assemblys = new List<string>();
                                    foreach (string assembly in pluginXML.Assemblys)
                                    {
                                        string assemblyPath = assembly;
                                        string fullName = Path.Combine(pluginConfig.RootPath, assemblyPath);
                                        if (File.Exists(fullName))
                                        {
                                            pluginConfig.Assemblys.Add(fullName);
                                        }
                                    }
                                }
                                
                                if (pluginXML.PreAssemblys != null)
                                {
                                    // Preload assemblies follow the same rules: resolved against
                                    // RootPath, and missing files silently dropped.
                                    pluginConfig.PreAssemblys = new List<string>();
                                    foreach (string assembly in pluginXML.PreAssemblys)
                                    {
                                        string assemblyPath = assembly;
                                        string fullName = Path.Combine(pluginConfig.RootPath, assemblyPath);
                                        if (File.Exists(fullName))
                                        {
                                            pluginConfig.PreAssemblys.Add(fullName);
                                        }
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                Logger.Log.Error(ex);
                            }
                        }
                        // Added whether the per-plugin file was read fully, partly or not at all,
                        // so consumers must handle null Version, MainClass and lists.
                        pluginsConfig.Add(pluginConfig);
                    }
                }
            }
            #endregion
            return pluginsConfig;
        }
        #endregion

        #region 插件配置
        /// <summary>
        /// 插件配置
        /// </summary>
        public class PluginConfig
        {
            //插件名称
            private string _name;
            //插件根路径
            private string _rootPath;
            //插件配置存储路径
            private string _configPath;
            //插件主模块路径
            private string _mainModulePath;
            //插件版本号
            private string _version;
            //插件完全名称
            private string _FullName;
            //插件依赖程序集
            private List<string> assemblys;
            //插件预加载依赖程序集
            private List<string> preAssemblys;
            //插件主类
            private string _mainClass;
            /// <summary>
            /// 插件名称
            /// </summary>
            public string Name { get { return _name; } set { _name = value; } }
            /// <summary>
            /// 插件根路径
            /// </summary>
            public string RootPath { get { return _rootPath; } set { _rootPath = value; } }
            /// <summary>
            /// 插件配置存储路径
            /// </summary>
            public string ConfigPath { get { return _configPath; } set { _configPath = value; } }
            /// <summary>
            /// 插件的主模块路径
            /// </summary>
            public string MainModulePath { get { return _mainModulePath; } set { _mainModulePath = value; } }
            /// <summary>
            /// 插件版本号
            /// </summary>
            public string Version { get { return _version; } set { _version = value; } }
            /// <summary>
            /// 插件的完全名称
            /// </summary>
            public string FullName { get { return _FullName; } set { _FullName = value; } }
            /// <summary>
            /// 插件的主类
            /// </summary>
            public string MainClass { get { return _mainClass; } set { _mainClass = value; } }
            /// <summary>
            /// 插件依赖的程序集
            /// </summary>
            public List<string> Assemblys { get { return assemblys; } set { assemblys = value; } }

            /// <summary>
            /// 插件预加载依赖的程序集
            /// </summary>
            public List<string> PreAssemblys { get { return preAssemblys; } set { preAssemblys = value; } }


            /// <summary>
            /// 插件配置中XML
            /// </summary>
            [Serializable]
            public class PluginXMLConfig
            {
                //插件版本号
                private string _version;
                //插件主类
                private string _mainClass;
                //主模块路径
                private string _mainModulePath;
                //插件依赖程序集
                private List<string> assemblys;
                //插件依赖预加载程序集
                private List<string> preAssemblys;

                /// <summary>
                /// 插件版本号
                /// </summary>
                public string Version { get { return _version; } set { _version = value; } }
                /// <summary>
                /// 主类
                /// </summary>
                public string MainClass { get { return _mainClass; } set { _mainClass = value; } }
                /// <summary>
                /// 主模块路径
                /// </summary>
                public string MainModulePath { get { return _mainModulePath; } set { _mainModulePath = value; } }
                /// <summary>
                /// 集合体路经
                /// </summary>
                public List<string> Assemblys { get { return assemblys; } set { assemblys = value; } }
                public List<string> PreAssemblys { get { return preAssemblys; } set { preAssemblys = value; } }
            }
        }
        #endregion
    }
    #endregion



    public class PluginNames
    {
        public const string WeCourse = "WeCourse";
        public const string CoursewareEditor = "CoursewareEditor";
        public const string IntelligetClass = "IntelligetClass";
    }
}
