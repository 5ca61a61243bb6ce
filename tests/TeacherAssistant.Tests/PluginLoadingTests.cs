using System;
using System.IO;
using System.Xml;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using TeacherAssistant.Plugins;
using TeacherAssistant.Plugins.Interface;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The plug-in installed by the test. (003's ShellModule holds a WPF window field, which Mono
    /// cannot load.)
    /// </summary>
    public class TestModule : IPluginModule
    {
        public static IPluginHost InitialisedWith;

        public void Initialization(IPluginHost host)
        {
            InitialisedWith = host;
        }

        public void Unmount(IPluginHost host)
        {
        }
    }

    public class PluginLoadingTests
    {
        private class Host : IPluginHost
        {
            public IEventFacade EventFacade { get; } = new EventFacade();
            public IUser User { get { return null; } }
        }

        private static PluginsCollectionConfig ReadSection(string root, string name)
        {
            var doc = new XmlDocument();
            doc.LoadXml(string.Format("<PluginsConfig><PluginConfig Name=\"{0}\" ConfigPath=\"{1}\" /></PluginsConfig>",
                name, Path.Combine(root, "Plugins", name, "plugin.xml")));
            return (PluginsCollectionConfig)new PluginsCollectionConfig().Create(null, null, doc.DocumentElement);
        }

        [Fact]
        public void PluginFromPluginXmlIsLoadedAndInitialised()
        {
            var root = Path.Combine(Path.GetTempPath(), "ta-plugins-" + Guid.NewGuid().ToString("N"));
            var dir = Path.Combine(root, "Plugins", "WeCourse");
            Directory.CreateDirectory(dir);
            var dll = typeof(TestModule).Assembly.Location;
            File.Copy(dll, Path.Combine(dir, Path.GetFileName(dll)));
            File.WriteAllText(Path.Combine(dir, "plugin.xml"),
                "<PluginXMLConfig><Version>1.0</Version><MainClass>TeacherAssistant.Tests.TestModule</MainClass>" +
                "<MainModulePath>" + Path.GetFileName(dll) + "</MainModulePath></PluginXMLConfig>");

            var configs = ReadSection(root, "WeCourse");
            Assert.Single(configs);
            Assert.Equal("TeacherAssistant.Tests.TestModule", configs[0].MainClass);
            Assert.Equal(Path.Combine(dir, Path.GetFileName(dll)), configs[0].MainModulePath);

            var host = new Host();
            PluginContext.Current = host;
            PluginsManager.Instance.Configs = configs;
            PluginsManager.Instance.LoadPlugins();

            Assert.True(PluginsManager.Instance.PluginModuleDict.ContainsKey("WeCourse"));
            Assert.Equal("TeacherAssistant.Tests.TestModule", PluginsManager.Instance.PluginModuleDict["WeCourse"].GetType().FullName);
            Assert.Same(host, TestModule.InitialisedWith);
            // A plug-in whose plugin.xml is missing is listed but not loaded.
            Assert.False(PluginsManager.Instance.InitConfig("CoursewareEditor"));
        }

        [Fact]
        public void BookStoreOpenMessageDoesNotReachBookOpenHandlers()
        {
            IEventFacade events = new EventFacade();
            bool bookOpened = false;
            events.AddAction(TeacherAssistant.Events.EventNames.Book_Func_Open, p => { bookOpened = true; });
            events.Action(TeacherAssistant.Events.EventNames.BookStorn_Func_Open, null);
            Assert.False(bookOpened);
        }
    }
}
