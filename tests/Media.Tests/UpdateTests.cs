using System;
using System.IO;
using Update;
using Xunit;

namespace Media.Tests
{
    public class UpdateRunner : MarshalByRefObject
    {
        /// <summary>versionCode|package of the offered version, "none", or "error: " and the message.</summary>
        public string Check()
        {
            try
            {
                NewVersionJson found = UpdateService.GetNewVersion();
                if (found == null)
                {
                    return UpdateService.newVersion == null ? "none" : "newVersion kept";
                }
                return found.versionCode + "|" + UpdateService.GetPackageUrl(found);
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message;
            }
        }
    }

    public class UpdateTests
    {
        static string Check(Server server)
        {
            var runner = Settings.Run<UpdateRunner>(
                "<add key='HTDomain' value='" + server.Prefix + "'/>" +
                "<add key='GetCheckNewUrl' value='api/checkNew'/>" +
                "<add key='Version' value='1.0.0'/><add key='SoftType' value='01'/><add key='UpgradeFlag' value='1'/>");
            return runner.Check();
        }

        [Fact]
        public void UpdateCheckFindsNewerVersionAndItsPackage()
        {
            using (var server = new Server())
            {
                server.Answer = "{\"result\":\"000000\",\"isNew\":\"1\",\"data\":{\"versionCode\":\"1.0.2\",\"fileUrl\":\"\",\"upgradePackage\":\"" + server.Prefix + "package/1.0.2.zip\"}}";

                Assert.Equal("1.0.2|" + server.Prefix + "package/1.0.2.zip", Check(server));
                Assert.Equal("/api/checkNew", server.LastUrl);
                Assert.Contains("\"versionCode\":\"1.0.0\"", server.LastBody);
                Assert.Contains("\"softType\":\"01\"", server.LastBody);
            }
        }

        [Fact]
        public void UpdateCheckWithoutNewerVersionOrWithErrorAnswer()
        {
            using (var server = new Server())
            {
                server.Answer = "{\"result\":\"000000\",\"isNew\":\"0\"}";
                Assert.Equal("none", Check(server));

                server.Answer = "{\"result\":\"100001\",\"resultDesc\":\"bad softType\"}";
                Assert.StartsWith("error: 接口返回错误", Check(server));
            }
        }

        [Fact]
        public void DownloadWritesPackageAndReportsProgress()
        {
            using (var server = new Server())
            {
                server.AnswerBytes = new byte[200000];
                new Random(1).NextBytes(server.AnswerBytes);
                string file = Path.Combine(Path.GetTempPath(), "Media.Tests", Guid.NewGuid().ToString("N"), "1.0.2.zip");
                long last = 0, total = 0;
                var download = new Download(server.Prefix + "package/1.0.2.zip", file);
                download.ProgressChanged += (received, length) => { last = received; total = length; };

                download.Start();

                Assert.Equal(server.AnswerBytes, File.ReadAllBytes(file));
                Assert.Equal(200000, last);
                Assert.Equal(200000, total);
                Assert.False(File.Exists(file + ".tmp"));
            }
        }
    }
}
