using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// Homework: a homework set for a class through HomeworkManager and read back in the month's list
    /// (the stand-in platform at the program's own addresses), and the local copies of homework files
    /// (HomeworkManager's own SQL).
    /// </summary>
    public class HomeworkTests : IClassFixture<StartTests.Platform>
    {
        private readonly StartTests.Platform platform;

        public HomeworkTests(StartTests.Platform platform)
        {
            this.platform = platform;
        }

        [Fact]
        public void HomeworkSetForAClassIsListedAndRefusedWithoutOne()
        {
            platform.SignIn("teacher1");
            var manager = HomeworkManager.Instance;
            var classes = new List<Class> { new Class { ClassId = "C01", ClassName = "七年级(1)班" } };
            classes[0].StudentList.Add(new Student { UserId = "U3001", RealName = "张同学" });

            Assert.True(manager.AddHomework("1", "2030-01-01 08:00:00", "朗读第一课", null, classes, null));
            Assert.False(manager.AddHomework("1", "2030-01-01 08:00:00", "朗读第一课", null, null, null));

            var homework = manager.GetAllHomeworkList(AppState.User.UserId, DateTime.Now.ToString("yyyy-MM")).Single();
            Assert.Equal("C01", homework.CId);
            Assert.Equal("朗读第一课", homework.HwContent);
            Assert.Equal("0", homework.CompeletNum);
            Assert.False(string.IsNullOrEmpty(homework.HwId));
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
