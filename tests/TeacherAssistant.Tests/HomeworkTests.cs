using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// Homework: what the homework page reads from the platform (the list the manager parses into
    /// Homeworks) after a homework is set, and the local copies of homework files (HomeworkManager's
    /// own SQL). HomeworkManager's server calls read App.User (a WPF Application), which does not
    /// load under Mono, so the set/list calls are made here with the body the manager builds.
    /// </summary>
    public class HomeworkTests
    {
        [Fact]
        public void HomeworkSetForAClassIsListedAndRefusedWithoutOne()
        {
            using (var host = new TeacherAssistantServer.PlatformHost(StandIn.Store(), StandIn.FreePort()))
            {
                host.Start();
                var add = new JObject(new JProperty("userId", "U1001"), new JProperty("hwType", "1"),
                    new JProperty("planFinishTime", "2030-01-01 08:00:00"), new JProperty("hwContent", "朗读第一课"),
                    new JProperty("isPublic", "Y"), new JProperty("userName", "李老师"),
                    new JProperty("classes", new JArray(new JObject(new JProperty("classId", "C01"), new JProperty("className", "七年级(1)班"),
                        new JProperty("studentList", new JArray(new JObject(new JProperty("studentId", "U3001"), new JProperty("studentName", "张同学"))))))));

                Assert.Equal("000000", HttpHelperEx.HttpPost(host.BaseAddress + "HomeworkAddUrl", add.ToString()).Result);
                add.Remove("classes");
                Assert.NotEqual("000000", HttpHelperEx.HttpPost(host.BaseAddress + "HomeworkAddUrl", add.ToString()).Result);

                var list = new JObject(new JProperty("userId", "U1001"), new JProperty("searchTime", DateTime.Now.ToString("yyyy-MM")), new JProperty("orderColum", "createtime"));
                var homework = HttpHelperEx.HttpPost(host.BaseAddress + "HomeWorkListPageNoCmsUrl", list.ToString()).GetData<Homeworks>().HomeWorkes.Single();
                Assert.Equal("C01", homework.CId);
                Assert.Equal("朗读第一课", homework.HwContent);
                Assert.Equal("0", homework.CompeletNum);
                Assert.False(string.IsNullOrEmpty(homework.HwId));
            }
        }

        [Fact]
        public void LocalHomeworkCopyIsFoundPerUserAndPlatformUpdatedAndDeleted()
        {
            var manager = HomeworkManager.Instance;
            string user = "hw-" + Guid.NewGuid().ToString("N");
            var copy = new LocalHomeWork { Id = "f1", UserId = user, LoginPlantFormCode = "p1", FilePath = @"Users\x\Homework\f1\a.docx", FileExt = "docx" };
            Assert.False(manager.ExistLocalHomeWork(user, "f1", "p1"));
            manager.AddLocalHomeWork(copy);

            Assert.True(manager.ExistLocalHomeWork(user, "f1", "p1"));
            Assert.False(manager.ExistLocalHomeWork(user, "f1", "p2"));
            Assert.Null(manager.GetLocalHomeWorkList(user, "f1", "p2"));
            copy.FileExt = "pdf";
            manager.UpdateLocalHomeWork(copy);
            Assert.Equal("pdf", manager.GetLocalHomeWorkList(user, "f1", "p1").FileExt);

            manager.DeleteLocalHomeWork(copy);
            Assert.False(manager.ExistLocalHomeWork(user, "f1", "p1"));
        }
    }
}
