using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Quanevel.Common.NetTask.WinForm.DownloadPluginStart;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.ToolCenter.Services;
using TeacherAssistant.Core;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The stand-in platform's answers at the program's configured addresses, computed from its data
    /// and the calls made, as the program's own managers read them.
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
            // the chapters of a textbook
            var chapters = AssociateBookManager.Instance.GetBookChapersOnline(new TeachingChapter { Id = "F01", TextbookId = "F01" });
            Assert.Equal(new[] { "F01-1", "F01-1-1", "F01-2" }, chapters.Select(c => c.ChapterId));

            // the random check: by chapter, types and difficulty, leaving out those already taken; by exam point; the guide's six
            var chapter = new TeachingChapter { PeriodId = "2", SubjectId = "02", ChapterId = "F01-1" };
            var manager = OnlineTestManager.Instance;
            var easy = new Difficulty { MinDegree = 0.6, MaxDegree = 1 };
            var drawn = manager.RandomQueryQuesList("t0,t1", easy, chapter, 10, "", "").DataList.Select(q => q.QuesId).OrderBy(q => q).ToList();
            Assert.Equal(new[] { "Q101", "Q102" }, drawn);
            Assert.Equal("Q102", manager.RandomQueryQuesList("t0,t1", easy, chapter, 10, "", "Q101").DataList.Single().QuesId);
            Assert.Single(manager.RandomQueryQuesList("t0,t1", easy, chapter, 1, "", "").DataList);
            Assert.Equal(new[] { "Q103", "Q104" }, manager.RandomQueryQuesList("t0,t1", new Difficulty { MaxDegree = 1 }, chapter, 10, "K02", "").DataList.Select(q => q.QuesId).OrderBy(q => q));
            Assert.Equal(4, manager.RandomSixQuestions("", chapter).DataList.Count);

            // the drawn check, pushed to a class
            var c01 = new Class { ClassId = "C01", ClassName = "七年级(1)班" };
            c01.StudentList.Add(new Student { UserId = "U3001", RealName = "张同学" });
            Assert.True(manager.PushExercise(chapter, drawn, new List<int> { 40, 60 }, "第一章-检测", new List<Class> { c01 }, 1));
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
            // the notices, read and unread
            var read = MessageManager.GetMessageInfo(1, false).MessageList;
            Assert.Equal(new[] { "M02", "M03" }, read.list.Select(m => m.MessageID));
            Assert.Equal(2, read.Count);
            Assert.Equal("M03", MessageManager.GetMessageInfo(1, false, "升级").MessageList.list.Single().MessageID);
            Assert.Equal("期末教研安排", MessageManager.GetMessageInfo(1, true).MessageList.list.Single().Theme);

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
        public void NetworkTextbookCatalogueAndPagesComeFromTheBook()
        {
            // asked at BZHTDomain and read as the network textbook reader (ReferenceViewModel, WPF) asks and reads them
            T Ask<T>(string key, object body, T template)
            {
                var answered = new ManualResetEventSlim();
                T answer = default(T);
                JsonPsotSerialize.BeginInvoke(ConfigurationManager.AppSettings["BZHTDomain"] + ConfigurationManager.AppSettings[key], body, template, (e, m) => { answer = m; answered.Set(); }, 10000);
                answered.Wait(15000);
                return answer;
            }
            var catalog = Ask("QueryCatalog", new { BookId = "F01" }, new { result = "", resultDesc = "", ebookName = "", suffixUrl = "", data = new List<CatalogJson>() });
            Assert.Equal("01数学七年级上册", catalog.ebookName);
            Assert.Equal(new[] { "0:1-2", "F01-1:2-2", "0:3-3" }, catalog.data.Select(c => c.ParentId + ":" + c.StartExecuteCode + "-" + c.EndExecuteCode));
            Assert.Empty(Ask("QueryCatalog", new { BookId = "F02" }, catalog).data);

            var page = Ask("QueryPageInfo", new { BookId = "F01", PageNo = "2" }, new { result = "", resultDesc = "", data = new PageInfoJson() });
            byte[] image = new WebClient().DownloadData(page.data.PageImageUrl);
            Assert.Equal(page.data.ImageSize, image.Length.ToString());
            // the page's address as the reader joins it when it adds pages
            Assert.Equal(image, new WebClient().DownloadData(ConfigurationManager.AppSettings["BookPagesDomain"] + "/" + catalog.suffixUrl + "/2/2.jpg"));
            Assert.NotEqual("000000", Ask("QueryPageInfo", new { BookId = "F01", PageNo = "4" }, page).result);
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
