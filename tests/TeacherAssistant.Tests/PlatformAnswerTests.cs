using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.ToolCenter.Services;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.AssociateBook;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The stand-in platform's answers at the program's configured addresses, computed from its data
    /// and the calls made, as the program's own managers read them. (AssociateBookManager and
    /// MessageManager read the user through the WPF App and do not load under Mono: their calls are
    /// made here as they make them and read with their models.)
    /// </summary>
    public class PlatformAnswerTests : IClassFixture<StartTests.Platform>
    {
        private readonly StartTests.Platform platform;

        public PlatformAnswerTests(StartTests.Platform platform)
        {
            this.platform = platform;
            platform.SignIn("teacher1");
        }

        [Fact]
        public void ChaptersAndRandomDrawsComeFromTheTextbooks()
        {
            // the chapters of a textbook, as GetBookChapersOnline asks and reads them
            var body = new JObject(new JProperty("parentType", "0"), new JProperty("userSessionId", AppState.User.USessionId), new JProperty("parentId", "F01"), new JProperty("retType", "0"));
            var chapters = HttpHelperEx.HttpPost(AppConfig.QueryCatalogUrl, body.ToString(), 10000, "application/json;charset=utf-8").GetPageData<Chapter>();
            Assert.Equal(new[] { "F01-1", "F01-1-1", "F01-2" }, chapters.DataList.Select(c => c.ChapterId));

            // the random check: by chapter, types and difficulty, leaving out those already taken; by exam point; the guide's six
            var chapter = new TeachingChapter { PeriodId = "2", SubjectId = "02", ChapterId = "F01-1" };
            var manager = OnlineTestManager.Instance;
            var easy = new Difficulty { MinDegree = 0.6, MaxDegree = 1 };
            Assert.Equal(new[] { "Q101", "Q102" }, manager.RandomQueryQuesList("t0,t1", easy, chapter, 10, "", "").DataList.Select(q => q.QuesId).OrderBy(q => q));
            Assert.Equal("Q102", manager.RandomQueryQuesList("t0,t1", easy, chapter, 10, "", "Q101").DataList.Single().QuesId);
            Assert.Single(manager.RandomQueryQuesList("t0,t1", easy, chapter, 1, "", "").DataList);
            Assert.Equal(new[] { "Q103", "Q104" }, manager.RandomQueryQuesList("t0,t1", new Difficulty { MaxDegree = 1 }, chapter, 10, "K02", "").DataList.Select(q => q.QuesId).OrderBy(q => q));
            Assert.Equal(4, manager.RandomSixQuestions("", chapter).DataList.Count);
        }

        [Fact]
        public void CollectedExerciseIsReportedAsCollected()
        {
            var manager = OnlineTestManager.Instance;
            var chapter = new TeachingChapter { ChapterId = "fav", ObjectName = "收藏" };
            Assert.True(manager.AddExercise(chapter, new Exercise { QuestionType = 0, Level = 1, Title = "2+2=?" }));
            string id = manager.GetmyQuesList("fav", 0, -1, "-1", 1, 20).DataList.Single().QuestionId;
            Assert.Equal(0, manager.IsExerciseCollected(id).GetData<int>());

            platform.SignIn("teacher5");
            Assert.Equal(0, manager.IsExerciseCollected(id).GetData<int>());
            Assert.True(manager.CollectExercise(id, "5", "1").IsSucceed);
            Assert.Equal(1, manager.IsExerciseCollected(id).GetData<int>());
            Assert.False(manager.IsExerciseCollected("none").IsSucceed);
        }

        [Fact]
        public void NoticesActivitiesSyncAndNetworkTestAnswerFromTheData()
        {
            // the notices as MessageManager asks for them (status 0 read, 1 unread) and reads them
            Func<int, string, MessageListModel> notices = (status, key) => HttpHelperEx.HttpPost(AppConfig.MessageQueryList, new JObject(
                new JProperty("usessionid", AppState.User.USessionId), new JProperty("currPage", 1), new JProperty("pageSize", 8),
                new JProperty("status", status), new JProperty("key", key)).ToString(), 10000, "application/json;charset=utf-8").JObject.ToObject<MessageListModel>();
            var read = notices(0, "");
            Assert.Equal(new[] { "M02", "M03" }, read.list.Select(m => m.MessageID));
            Assert.Equal(2, read.Count);
            Assert.Equal("M03", notices(0, "升级").list.Single().MessageID);
            Assert.Equal("期末教研安排", notices(1, "").list.Single().Theme);

            // the platform's current activities
            Assert.Equal("A01", UserManager.Instance.GetNewActivities().Single().Id);

            // the user sync: the saved list goes up and is emptied; an unknown user is refused and kept
            string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users", "syninfo.dat");
            if (File.Exists(saved)) File.Delete(saved);
            Assert.True(UserManager.Instance.SaveSynUserInfo(AppState.User, "2026-12-01 10:00:00"));
            Assert.True(UserManager.Instance.SynUserInfo());
            Assert.Equal("2026-12-01 10:00:00", (string)platform.Store.UserById("U1001")["synTime"]);
            var stranger = platform.SignIn("teacher1");
            stranger.Personid = "U9999";
            UserManager.Instance.SaveSynUserInfo(stranger, "2026-12-01 11:00:00");
            Assert.False(UserManager.Instance.SynUserInfo());
            Assert.False(UserManager.Instance.SynUserInfo());
            File.Delete(saved);

            Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), NetworkStatus.IsNetworkAvailable());
        }

        [Fact]
        public void ToolsAndPreviewChecksAreReadAtTheConfiguredAddresses()
        {
            var tool = ToolManager.Instance.GetServerToolList(AppState.User).Single();
            Assert.Equal("1", tool.Type);
            Assert.Equal("1", ToolManager.Instance.GetServerToolInfo(tool.Id).Type);

            string message;
            bool? isH5;
            Assert.True(PreviewControlResource.CanPreview("RS201", out message, out isH5));
            Assert.True(isH5);
            Assert.True(PreviewControlResource.CanDownload("FID002", out message));
            Assert.False(PreviewControlResource.CanPreview("RS999", out message, out isH5));
            Assert.Equal("资源不存在", message);
        }
    }
}
