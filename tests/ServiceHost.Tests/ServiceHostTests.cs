using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using WindowsServiceHost.SilentUpdate;
using Xunit;

namespace ServiceHost.Tests
{
    public class ServiceHostTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "ServiceHostTests_" + Guid.NewGuid().ToString("N"));
        readonly string install;
        readonly string packages;
        readonly int servicePort = FreePort();
        readonly int updatePort = FreePort();
        Process server;
        AppDomain domain;

        public ServiceHostTests()
        {
            install = Path.Combine(root, "TeacherAssistant");
            packages = Path.Combine(root, "Packages");
            Directory.CreateDirectory(install);
            Directory.CreateDirectory(packages);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(bin, "*.dll"))
                File.Copy(file, Path.Combine(install, Path.GetFileName(file)));
            File.Copy(Path.Combine(bin, "WindowsServiceHost.exe"), Path.Combine(install, "WindowsServiceHost.exe"));
            File.WriteAllText(Path.Combine(install, "WindowsServiceHost.exe.config"),
                File.ReadAllText(Path.Combine(bin, "WindowsServiceHost.exe.config")).Replace("127.0.0.1:8090", "127.0.0.1:" + servicePort));
            File.WriteAllText(Path.Combine(install, "TeacherAssistant.exe"), "old build");
            File.WriteAllText(Path.Combine(install, "TeacherAssistant.exe.config"),
                "<configuration><appSettings>" +
                "<add key=\"Version\" value=\"1.0.0\" /><add key=\"SlientUpdateTag\" value=\"1\" />" +
                "<add key=\"HTDomain\" value=\"http://127.0.0.1:" + updatePort + "\" /><add key=\"GetCheckNewSilentUrl_2\" value=\"/checkNewSilent\" />" +
                "<add key=\"SlientUpdateTime\" value=\"30\" /><add key=\"SlientUpdateCopyTime\" value=\"1\" />" +
                "</appSettings></configuration>");
        }

        [Fact]
        public void JudgeService_answers_its_four_operations_over_http()
        {
            var runner = Runner();
            runner.StartService();
            try
            {
                string url = "http://127.0.0.1:" + servicePort + "/";
                using (var web = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // Nothing registers TeacherAssistant here: not installed, no program to start.
                    Assert.Equal("\"1\"", web.DownloadString(url + "TeacherAssistant"));
                    Assert.Equal("\"000001\"", web.DownloadString(url + "StartProgram?xml=" + Uri.EscapeDataString("TeacherAssistant://x/")));
                    web.Headers[HttpRequestHeader.ContentType] = "application/json";
                    web.UploadString(url + "SaveUserData", "\"user data\"");
                    // The saved data is handed out only while TeacherAssistant runs.
                    Assert.Equal("\"\"", web.DownloadString(url + "QueryUserData"));
                }
            }
            finally
            {
                runner.StopService();
            }
        }

        [Fact]
        public void Newer_version_is_downloaded_unzipped_and_copied_in()
        {
            MakePackage("1.0.1", ("TeacherAssistant.exe", "new build"), ("Plugins/New.dll", "plug-in"));
            StartUpdateServer();
            var runner = Runner();

            Assert.True(runner.CheckForUpdate());
            WaitFor(() => File.Exists(Path.Combine(install, "silentUpdate", "Zip", "UnZipOK1.0.1.txt")));
            Assert.Equal("plug-in", File.ReadAllText(Path.Combine(install, "silentUpdate", "update", "1.0.1", "Plugins", "New.dll")));

            runner.CopyIn();
            WaitFor(() => InstalledVersion() == "1.0.1");
            Assert.Equal("new build", File.ReadAllText(Path.Combine(install, "TeacherAssistant.exe")));
            Assert.Equal("plug-in", File.ReadAllText(Path.Combine(install, "Plugins", "New.dll")));
            Assert.False(Directory.Exists(Path.Combine(install, "silentUpdate", "Zip")));
            // The copy timer goes on ticking: with the marker gone it copies nothing again.
            runner.CopyIn();
            Assert.Single(Regex.Matches(LogText(), "静默升级完成"));
        }

        [Fact]
        public void Package_with_folder_entries_is_unzipped()
        {
            // Ordinary archivers write an entry for each folder as well.
            MakePackage("1.0.1", ("Plugins/", ""), ("Plugins/New.dll", "plug-in"), ("TeacherAssistant.exe", "new build"));
            StartUpdateServer();

            Assert.True(Runner().CheckForUpdate());
            WaitFor(() => File.Exists(Path.Combine(install, "silentUpdate", "Zip", "UnZipOK1.0.1.txt")));
            Assert.Equal("plug-in", File.ReadAllText(Path.Combine(install, "silentUpdate", "update", "1.0.1", "Plugins", "New.dll")));
        }

        [Fact]
        public void Equal_version_is_not_updated()
        {
            MakePackage("1.0.0", ("TeacherAssistant.exe", "same build"));
            StartUpdateServer();

            Assert.False(Runner().CheckForUpdate());
            Assert.False(Directory.Exists(Path.Combine(install, "silentUpdate", "Zip")));
            Assert.Equal("1.0.0", InstalledVersion());
        }

        [Fact]
        public void Broken_package_is_left_uninstalled()
        {
            File.WriteAllText(Path.Combine(packages, "1.0.2.zip"), "not a zip archive");
            StartUpdateServer();
            var runner = Runner();

            Assert.True(runner.CheckForUpdate());
            WaitFor(() => LogText().Contains("静默升级解压失败"));
            runner.CopyIn();

            Assert.False(File.Exists(Path.Combine(install, "silentUpdate", "Zip", "UnZipOK1.0.2.txt")));
            Assert.Equal("old build", File.ReadAllText(Path.Combine(install, "TeacherAssistant.exe")));
            Assert.Equal("1.0.0", InstalledVersion());
        }

        [Fact]
        public void Signing_timestamp_is_unix_time_while_daylight_saving_time_is_on()
        {
            // The zone is read when a domain first asks; one of these two keeps summer time on any date.
            string zone = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney").IsDaylightSavingTime(DateTime.UtcNow) ? "Australia/Sydney" : "Europe/Berlin";
            string old = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", zone);
            try
            {
                domain = AppDomain.CreateDomain("TZ", null, AppDomain.CurrentDomain.SetupInformation);
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("stamp", SmartCampusAPIHelper.ToJavaTimestamp()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", old);
            }
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Assert.InRange(long.Parse((string)domain.GetData("stamp")), now - 60000, now);
        }

        ServiceRunner Runner()
        {
            domain = AppDomain.CreateDomain("WindowsServiceHost", null, new AppDomainSetup
            {
                ApplicationBase = install,
                ConfigurationFile = Path.Combine(install, "WindowsServiceHost.exe.config"),
            });
            return (ServiceRunner)domain.CreateInstanceAndUnwrap(typeof(ServiceRunner).Assembly.FullName, typeof(ServiceRunner).FullName);
        }

        void MakePackage(string version, params (string name, string text)[] files)
        {
            using (var zip = new ZipOutputStream(File.Create(Path.Combine(packages, version + ".zip"))))
            {
                foreach (var file in files)
                {
                    zip.PutNextEntry(new ZipEntry(file.name));
                    byte[] data = Encoding.UTF8.GetBytes(file.text);
                    zip.Write(data, 0, data.Length);
                }
            }
        }

        void StartUpdateServer()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            string args = updatePort + " \"" + packages + "\"";
            server = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + args : args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Assert.StartsWith("listening", server.StandardOutput.ReadLine());
        }

        string InstalledVersion()
        {
            string file = Path.Combine(install, "silentUpdate", "versionNow.text");
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        string LogText()
        {
            string dir = Path.Combine(install, "Log");
            var text = new StringBuilder();
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                    using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        text.Append(reader.ReadToEnd());
            return text.ToString();
        }

        static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(100);
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (server != null && !server.HasExited)
                server.Kill();
            if (domain != null)
            {
                try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            }
            try { Directory.Delete(root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
