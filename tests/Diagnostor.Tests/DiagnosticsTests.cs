using System;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using MireRa.Diagnostor.Diagnostics;
using MireRa.Diagnostor.Models;
using MireRa.Office.Runtime;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Diagnostor.Tests
{
    /// <summary>
    /// The checks' decisions on registry contents the tests write (Mono keeps its own registry).
    /// One class, so the tests that share keys do not run at the same time.
    /// </summary>
    public class DiagnosticsTests
    {
        private const string Adobe = @"Software\Adobe";

        /// <summary>
        /// AddInManager.IsConnected(OfficeApplication.PowerPoint, name); the enum is internal to MireRa.
        /// </summary>
        private static bool IsConnected(string name)
        {
            var method = typeof(AddInManager).GetMethod("IsConnected", BindingFlags.NonPublic | BindingFlags.Static);
            return (bool)method.Invoke(null, new[] { Enum.Parse(method.GetParameters()[0].ParameterType, "PowerPoint"), name });
        }

        private static RegistryKey Machine32 => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

        [Fact]
        public void PdfReaderPassesWithAnInstallPathAndOffersItsFixWithout()
        {
            var diagnostic = new PDFReaderDiagnostic();
            try
            {
                Machine32.DeleteSubKeyTree(Adobe, false);
                diagnostic.DetectionAsync();
                Assert.Equal(Status.检测失败, diagnostic.Status);
                Assert.Equal("无法打印试卷和进行试卷录制。", diagnostic.Warning);
                Assert.True(diagnostic.Command.CanExecute(null));

                // The report writes each check through the interface's opt-in JSON members.
                var json = JObject.FromObject(diagnostic);
                Assert.Equal(new[] { "Currently", "Name", "Required", "Warning" }, json.Properties().Select(property => property.Name).OrderBy(name => name, StringComparer.Ordinal));
                Assert.Equal("PDF 阅读器", (string)json["Name"]);
                Assert.Equal("无法打印试卷和进行试卷录制。", (string)json["Warning"]);
                Assert.Null(json["Status"]);

                using (var key = Machine32.CreateSubKey(Adobe + @"\Acrobat Reader\DC\InstallPath"))
                    key.SetValue("", @"C:\Reader");
                diagnostic.DetectionAsync();
                Assert.Equal(Status.检测通过, diagnostic.Status);
                Assert.Equal("已安装", diagnostic.Currently);
                Assert.False(diagnostic.Command.CanExecute(null));
            }
            finally
            {
                Machine32.DeleteSubKeyTree(Adobe, false);
            }
        }

        [Fact]
        public void AddInIsConnectedOnlyWhileItsLoadBehaviorSaysSo()
        {
            const string name = "Diagnostor.Tests.AddIn";
            var path = $@"Software\Microsoft\Office\PowerPoint\Addins\{name}";
            try
            {
                Assert.False(IsConnected(name));
                using (var key = Registry.CurrentUser.CreateSubKey(path))
                    key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
                Assert.True(IsConnected(name));
                // Office sets 2 when it turns a failing add-in off.
                using (var key = Registry.CurrentUser.CreateSubKey(path))
                    key.SetValue("LoadBehavior", 2, RegistryValueKind.DWord);
                Assert.False(IsConnected(name));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }
    }
}
