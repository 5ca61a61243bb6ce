using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.ManageUserBehavior.SensorsAnalytics;
using Quanevel.Common.Network;
using Xunit;

namespace CommonLibs.Tests
{
    /// <summary>
    /// A local behaviour server on 127.0.0.1 and a TeacherAssistant config pointing at it.
    /// </summary>
    public class BehaviorServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly BlockingCollection<KeyValuePair<string, string>> Requests = new BlockingCollection<KeyValuePair<string, string>>();
        public volatile int EffectiveStatus = 200;
        public string Url;

        public BehaviorServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            string dir = Path.Combine(Path.GetTempPath(), "behavior-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "TeacherAssistant.exe");
            File.WriteAllText(exe, "");
            File.WriteAllText(exe + ".config", "<?xml version=\"1.0\"?><configuration><appSettings>" +
                "<add key=\"AppUrlUserbehavior\" value=\"" + Url + "\"/>" +
                "<add key=\"UploadUserBehavior\" value=\"behavior/upload\"/>" +
                "<add key=\"UploadResBehavior\" value=\"behavior/res\"/>" +
                "<add key=\"QueryEffectiveActivity\" value=\"behavior/effective\"/>" +
                "<add key=\"XAPIDomain\" value=\"" + Url.TrimEnd('/') + "\"/>" +
                "</appSettings></configuration>");
            AppSettings.SetConfiguration(exe);
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = ctx.Request.Url.AbsolutePath;
                string answer = "{\"code\":0}";
                if (path == "/behavior/effective")
                {
                    ctx.Response.StatusCode = EffectiveStatus;
                    answer = "{\"result\":\"000000\",\"data\":{\"list\":[\"DL-PC001\"]}}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                Requests.Add(new KeyValuePair<string, string>(path, body));
            }
        }

        public KeyValuePair<string, string> Next(string path)
        {
            KeyValuePair<string, string> r;
            while (Requests.TryTake(out r, 15000))
            {
                if (r.Key == path) return r;
            }
            throw new TimeoutException("no request to " + path);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class UserBehaviorTests : IClassFixture<BehaviorServer>
    {
        readonly BehaviorServer server;

        public UserBehaviorTests(BehaviorServer server)
        {
            this.server = server;
            NetworkConnectivityHelper.IsOnline = true;
            MessageQueueManage.UserIdAndGuidValues = new Dictionary<int, string> { { 1, "u1" }, { 2, "g1" }, { 3, "v1" }, { 4, "p1" }, { 5, "acc1" } };
            while (server.Requests.TryTake(out _)) { }
        }

        [Fact]
        public void QueuedEventsArePostedInOneBatch_AndResourceEventsOnFlush()
        {
            MessageQueueManage.Chapter_Id = "ch1";
            MessageQueueManage.StartQueue(2);
            MessageQueueManage.MessageQueue("YYJC-PC001");
            MessageQueueManage.MessageQueue("YYJC-PC002");

            var batch = JObject.Parse(server.Next("/behavior/upload").Value);
            Assert.Equal("u1", (string)batch["user_id"]);
            Assert.Equal("acc1", (string)batch["account"]);
            Assert.Equal(new[] { "YYJC-PC001", "YYJC-PC002" }, batch["list"].Select(x => (string)x["event_id"]));
            Assert.Equal("ch1", (string)batch["list"][0]["chapter_id"]);

            ResMessageQueueManage.MessageQueue("r1", "lesson", 2, 1, 3, "teacher");
            ResMessageQueueManage.SendAllMsg();
            var res = JObject.Parse(server.Next("/behavior/res").Value);
            Assert.Equal("1", (string)res["client"]);
            Assert.Equal("lesson", (string)res["list"][0]["res_name"]);
            Assert.Equal("r1", (string)res["list"][0]["fid"]);
        }

        [Fact]
        public void FailedQueryKeepsEffectiveList_AndEffectiveEventsGoStraightOut()
        {
            server.EffectiveStatus = 200;
            MessageQueueManage.IntiEffectiveActivity("lp", "up");
            Assert.Equal(new[] { "DL-PC001" }, MessageQueueManage.EffectiveActivityList);
            Assert.Equal("lp", (string)JObject.Parse(server.Next("/behavior/effective").Value)["loginPlatformCode"]);

            server.EffectiveStatus = 500;
            MessageQueueManage.IntiEffectiveActivity("lp", "up");
            server.Next("/behavior/effective");
            Assert.Equal(new[] { "DL-PC001" }, MessageQueueManage.EffectiveActivityList);

            MessageQueueManage.MessageQueue("DL-PC001");
            var sent = JObject.Parse(server.Next("/behavior/upload").Value);
            Assert.Equal("DL-PC001", (string)sent["list"].Single()["event_id"]);
        }

        [Fact]
        public void TeacherAssistantApiPostsStatementToConfiguredLrs()
        {
            ManagexAPI.InitXAPIList();
            ManagexAPI.LoginUserSpace = "http://127.0.0.1/space";
            ManagexAPI.LoginUserName = "t1";
            ManagexAPI.TeacherAssistantAPI("新建作业", "http://127.0.0.1/hw/1", "作业1", "homework", new JObject { { "classId", "c9" } });

            var statement = JObject.Parse(server.Next("/xAPI/statements").Value);
            Assert.Equal("t1", (string)statement["actor"]["account"]["name"]);
            Assert.Equal("https://w3id.org/xapi/dod-isd/verbs/created", (string)statement["verb"]["id"]);
            Assert.Equal("http://127.0.0.1/hw/1", (string)statement["object"]["id"]);
            var meta = statement["context"]["extensions"][ManagexAPI.XAPIDomain + "/expapi/extensions/kc/metadatas"];
            Assert.Equal("c9", (string)meta["classId"]);
        }

        [Fact]
        public void ResourceApiPostsStatementToConfiguredLrs()
        {
            ManagexAPI.InitXAPIList();
            ManagexAPI.LoginUserSpace = "http://127.0.0.1/space";
            ManagexAPI.LoginUserName = "t1";
            ManagexAPI.ResourcexAPI("预览资源", "http://127.0.0.1/res/1", "课件1", "mp4");

            var statement = JObject.Parse(server.Next("/xAPI/statements").Value);
            Assert.Equal("http://xapi.eduplatform.example/expapi/verbs/launched", (string)statement["verb"]["id"]);
            Assert.Equal("http://127.0.0.1/res/1", (string)statement["object"]["id"]);
            Assert.Equal(ManagexAPI.XAPIDomain + "/expapi/activities/media", (string)statement["object"]["definition"]["type"]);
        }

        [Fact]
        public void SensorEventIsWrittenWithMappedFormatAndPlaceholderId()
        {
            SensorAnalyHelper.SensorAnalysizeDataUpload(new SensorAnalyModel { eventEnum = SensorAnalyEventEnum.EnterTA, resFormat = "MP4" });

            string dir = Path.Combine(Path.GetDirectoryName(typeof(SensorAnalyHelper).Assembly.Location), "SensorsAnalytics");
            var line = File.ReadAllLines(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log")).Last();
            var message = JObject.Parse(line);
            Assert.Equal("EnterTA", (string)message["event"]);
            Assert.Equal("视频", (string)message["properties"]["resFormat"]);
            Assert.Equal("tempId", (string)message["properties"]["object_id"]);
        }
    }
}
