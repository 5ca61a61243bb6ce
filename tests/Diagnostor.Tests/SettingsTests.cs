using System;
using System.IO;
using System.Text;
using System.Xml;
using MireRa.Diagnostor;
using MireRa.Diagnostor.Models;
using MireRa.Diagnostor.Properties;
using Newtonsoft.Json;
using Xunit;

namespace Diagnostor.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The shipped config edited the way App.SaveSelectedDiagnostics edits it (product as its
        /// number, the selection as Base64 of XOR-ed JSON) is read back by Settings in a new
        /// AppDomain, as the restarted tool reads it.
        /// </summary>
        [Fact]
        public void SavedPreferenceIsReadAfterRestart()
        {
            var selection = new[] { "MireRa.Diagnostor.Diagnostics.FrameworkDiagnostic" };
            var config = new XmlDocument();
            config.Load(typeof(Settings).Assembly.Location + ".config");
            void Set(string name, string value) => config.SelectSingleNode($"/configuration/applicationSettings/{typeof(Settings).FullName}/setting[@name=\"{name}\"]/value").InnerText = value;
            Set(nameof(Settings.Product), ((int)Product.互动课堂).ToString());
            Set(nameof(Settings.Diagnostics), Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(selection)).XOR(0)));
            // The restarted domain runs this assembly; Mono's settings provider reads the entry assembly's config.
            var file = typeof(SettingsTests).Assembly.Location + ".config";
            config.Save(file);

            var domain = AppDomain.CreateDomain("restarted", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                domain.ExecuteAssembly(typeof(SettingsTests).Assembly.Location);
                Assert.Equal(Product.互动课堂, (Product)domain.GetData(nameof(Settings.Product)));
                var diagnostics = (string)domain.GetData(nameof(Settings.Diagnostics));
                Assert.Equal(selection, JsonConvert.DeserializeObject<string[]>(Encoding.UTF8.GetString(Convert.FromBase64String(diagnostics).XOR(0))));
                Assert.StartsWith("http://127.0.0.1:", (string)domain.GetData(nameof(Settings.DownloadAddress)));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Entry point of the restarted domain: hands the settings it reads back to the test.
        /// </summary>
        private static void Main()
        {
            AppDomain.CurrentDomain.SetData(nameof(Settings.Product), Settings.Default.Product);
            AppDomain.CurrentDomain.SetData(nameof(Settings.Diagnostics), Settings.Default.Diagnostics);
            AppDomain.CurrentDomain.SetData(nameof(Settings.DownloadAddress), Settings.Default.DownloadAddress);
        }
    }
}
