using System;
using System.Linq;
using System.Net;
using System.Threading;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// Platform answers that leave lists out, as the program's managers read them: homework answers
    /// without their lists, and an answer without download addresses.
    /// </summary>
    public class MissingListAnswerTests
    {
        /// <summary>A server at the program's configured platform address, answering each call by its path.</summary>
        private static HttpListener ServeAtConfiguredPlatform(Func<string, string> answer)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(new Uri(AppConfig.HomeworkDetailUrl).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    StandIn.Write(ctx.Response, answer(ctx.Request.Url.AbsolutePath.Trim('/')));
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void SignIn()
        {
            AppState.User = new User { Personid = "U1001", USessionId = "S1", PlatformCode = "P1", PlatformData = new PlantForm { LoginPlantFormCode = "P1" } };
        }

        [Fact]
        public void HomeworkAnswersWithoutListsOrAnswersKeepEveryStudent()
        {
            SignIn();
            // S1 answered with no evaluation or resource list yet; S2's answer list is empty.
            using (var server = ServeAtConfiguredPlatform(path => "{\"result\":\"000000\",\"data\":{\"students\":[" +
                "{\"cid\":\"C01\",\"sid\":\"S1\",\"sName\":\"甲\",\"answers\":[{\"aid\":\"A1\",\"answerTime\":\"2030-01-01 08:00:00\",\"descriptions\":\"答\"}]}," +
                "{\"cid\":\"C01\",\"sid\":\"S2\",\"sName\":\"乙\",\"answers\":[]}]}}"))
            {
                var looked = HomeworkManager.Instance.GetHomeworkDetail20("U1001", "H1", "C01", "1");
                Assert.Equal(new[] { "S1", "S2" }, looked.Select(s => s.Sid));
                Assert.Equal("2030-01-01 08:00:00", looked[0].AnswerTime);
                Assert.Empty(looked[0].EIDList);
                Assert.Empty(looked[0].ResourceList);

                var detail = HomeworkManager.Instance.GetHomeworkDetail("U1001", "H1", "C01", "1");
                Assert.Equal(new[] { "S1", "S2" }, detail.Select(s => s.Sid));
                Assert.Empty(detail[1].AnswerList);
            }
        }

        [Fact]
        public void AnswerWithoutDownloadAddressesGivesAnEmptyMap()
        {
            SignIn();
            using (var server = ServeAtConfiguredPlatform(path => "{\"result\":\"000000\",\"data\":{}}"))
            {
                Assert.Empty(ResourceInfoManager.Instance.GetResourceInfoDicByFids(new[] { "f1" }));
            }
        }
    }
}
