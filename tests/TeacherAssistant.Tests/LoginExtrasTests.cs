using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Modules.Authorization;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Services;
using TeacherAssistant.Models;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// Beneath the personal centre and the tool center: the tasks the platform lists and the
    /// interactive class's licence (Authority), each read from a platform started here.
    /// </summary>
    public class LoginExtrasTests
    {
        /// <summary>A platform on a free port answering each call by answer(path, body).</summary>
        private static HttpListener Serve(Func<string, JObject, string> answer, out string url)
        {
            return StandIn.Serve(ctx => StandIn.Write(ctx.Response, answer(ctx.Request.Url.AbsolutePath.Trim('/'),
                JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd()))), out url);
        }

        [Fact]
        public void InteractiveClassLicenceRefusedGrantsNoSeats()
        {
            string url;
            var listener = Serve((path, body) =>
            {
                switch ((string)body["userId"])
                {
                    case "U2": return "{\"result\":\"000000\",\"data\":{\"state\":1,\"needVerify\":true,\"maxClientCount\":40}}";
                    case "U4": return "{\"result\":\"000000\",\"data\":{\"state\":0,\"needVerify\":false,\"maxClientCount\":0}}";
                    default: return "{\"result\":\"000003\",\"resultStr\":\"用户不存在\"}";
                }
            }, out url);
            var authority = new Authority();
            try
            {
                // Out of its dates: no seats, whatever count the answer carries.
                authority.Load(url + "ClientAuthorityUrl", "U2", "S1");
                Assert.Equal(AuthState.OverDue, authority.State);
                Assert.Null(authority.AuthInfo);

                // No edu-cloud account: nothing to verify against (the tool center then sets no limit).
                authority.Load(url + "ClientAuthorityUrl", "U4", null);
                Assert.Equal(AuthState.NotActive, authority.State);
                Assert.False(authority.NeedVerify);
                Assert.Null(authority.AuthInfo);

                authority.Load(url + "ClientAuthorityUrl", "U9", null);
                Assert.Equal(AuthState.NotActive, authority.State);
                Assert.True(authority.NeedVerify);
            }
            finally
            {
                listener.Close();
            }

            // The service cannot be reached: not active, and to be verified.
            authority.Load(url + "ClientAuthorityUrl", "U4", null);
            Assert.Equal(AuthState.NotActive, authority.State);
            Assert.True(authority.NeedVerify);
        }

        [Fact]
        public void TaskStatusDecidesWhetherItsPointsAreToClaim()
        {
            // The platform's status: 1 done and unclaimed, 2 still to do, 3 claimed. (Read from
            // JSON the task rows reach WPF types through Json.NET's reflection, so they are built
            // here with the status as sent.)
            var tasks = new List<MyTaskInfo>
            {
                new MyTaskInfo { TaskId = "T1", Status = "1" },
                new MyTaskInfo { TaskId = "T2", Status = "2" },
                new MyTaskInfo { TaskId = "T3", Status = "3" },
                new MyTaskInfo { TaskId = "T4", Status = null },
            };
            tasks.ForEach(MyTaskViewModel.SetTaskState);

            Assert.True(tasks[0].IsToGetScore);
            Assert.False(tasks[0].IsToDoTask);
            Assert.True(tasks[1].IsToDoTask);
            Assert.False(tasks[1].IsToGetScore);
            Assert.True(tasks[2].IsTaskCompleted);
            Assert.False(tasks[2].IsToDoTask);
            // An unknown status offers nothing to do or to claim.
            Assert.False(tasks[3].IsToDoTask || tasks[3].IsToGetScore || tasks[3].IsTaskCompleted);
        }

        [Fact]
        public void WorkspaceUrlIsBuiltFromTheGivenAddress()
        {
            var user = new User { Personid = "U7", USessionId = "S7",
                ClientCurrentInterfaceInfo = new ClientInterfaceInfo { WorkspaceUrl = "http://b/current?app=2&uid=" } };
            Assert.Equal("http://a/ws?app=1&uid=U7&usid=S7", UserManager.Instance.GetWorkspaceUrl("http://a/ws?app=1&uid=old&usid=x", user));
        }
    }
}
