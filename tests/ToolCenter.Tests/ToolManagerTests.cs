using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.ToolCenter.Services;
using Xunit;

namespace ToolCenter.Tests
{
    public class ToolManagerTests
    {
        class User : IUser
        {
            public string UserId { get { return "u1"; } }
            public string UserName { get { return "teacher"; } }
            public string RealName { get { return "Teacher"; } }
            public string USessionId { get { return "s1"; } }
            public string PlatformCode { get { return "p1"; } }
            public string LoginPlatformCode { get { return "lp1"; } }
            public string SchoolId { get { return "school"; } }
        }

        static readonly LocalServer Server = new LocalServer(Answer);
        static volatile bool failing;
        static string listBody;

        static ToolManagerTests()
        {
            // ToolManager reads its addresses from appSettings once, when it loads (HTDomain +
            // QueryToolListUrl...); the server's port is only known now, so they are set here.
            typeof(ToolManager).GetField("QueryToolListUrl").SetValue(null, Server.Url + "tool/list");
            typeof(ToolManager).GetField("QueryToolDetailUrl").SetValue(null, Server.Url + "tool/detail");
            typeof(ToolManager).GetField("Version").SetValue(null, "3.0.0");
        }

        static void Answer(System.Net.HttpListenerContext ctx)
        {
            string json;
            if (failing)
            {
                ctx.Response.StatusCode = 500;
                return;
            }
            if (ctx.Request.Url.AbsolutePath == "/tool/list")
            {
                listBody = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                json = "{\"code\":\"0\",\"data\":[" +
                       "{\"id\":\"t1\",\"name\":\"录屏\",\"toolType\":\"2\",\"toolCode\":\"101\",\"fileSize\":2048,\"toolConfig\":\"{\\\"FileName\\\":\\\"TRecorder.exe\\\"}\"}," +
                       "{\"id\":\"t2\",\"name\":\"介绍\",\"toolType\":\"4\",\"toolCode\":\"005\",\"introUrl\":\"http://127.0.0.1/intro\"}]}";
            }
            else
            {
                json = "{\"data\":{\"id\":\"" + ctx.Request.QueryString["id"] + "\",\"name\":\"录屏\",\"previewImg\":[{\"mgUrl\":\"a.png\"}]}}";
            }
            var bytes = Encoding.UTF8.GetBytes(json);
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        [Fact]
        public void ToolListAndDetailAreReadFromTheServer()
        {
            failing = false;
            var list = ToolManager.Instance.GetServerToolList(new User());

            Assert.Equal(new[] { "t1", "t2" }, list.Select(t => t.Id));
            Assert.Equal("2", list[0].Type);
            Assert.Equal(2048, list[0].FileSize);
            Assert.Contains("TRecorder.exe", list[0].ToolConfig);
            Assert.Equal("http://127.0.0.1/intro", list[1].Url);
            var request = JObject.Parse(listBody);
            Assert.Equal("u1", (string)request["userId"]);
            Assert.Equal("3.0.0", (string)request["versionCode"]);
            Assert.Equal(100, (int)request["pageInfo"]["pageSize"]);

            var detail = ToolManager.Instance.GetServerToolInfo("t1");
            Assert.Equal("t1", detail.Id);
            Assert.Equal("a.png", detail.Imagelist.Single().ImagePath);
        }

        [Fact]
        public void ServerErrorGivesNoList()
        {
            failing = true;
            try
            {
                Assert.Null(ToolManager.Instance.GetServerToolList(new User()));
                Assert.Null(ToolManager.Instance.GetServerToolInfo("t1"));
            }
            finally
            {
                failing = false;
            }
        }
    }
}
