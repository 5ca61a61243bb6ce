using System;
using System.IO;
using System.Linq;
using Quanevel.Common.ManageMyResource;
using Xunit;

namespace CommonLibs.Tests
{
    public class MyResourceTests
    {
        static MyResourceTests()
        {
            // The store is DB/Course.db under the program folder; each run starts with a new file.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB", "Course.db"));
        }

        readonly string user = Guid.NewGuid().ToString("N");
        readonly string root = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));

        MyResourceEx Saved(string courseId, string title)
        {
            Directory.CreateDirectory(root);
            MyResourceManager.BuildMyResourcePath(user, root, root);
            var mr = new MyResourceEx { UserId = user, CourseId = courseId, Title = title, FileExt = "pptx", ChapterId = "ch1", PlatformCode = "pc", ClassfiitonId = "jl02" };
            string path = MyResourceManager.SaveRes(mr);
            Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', Path.DirectorySeparatorChar)));
            File.WriteAllText(path, "slides");
            return mr;
        }

        [Fact]
        public void ResourceIsSavedListedUpdatedAndDeleted()
        {
            var mr = Saved(user + "c1", "O'Neil lesson");
            Assert.Equal(mr.ResFullPath, MyResourceManager.CheckRes(mr.CourseId, user));

            var listed = MyResourceManager.GetOfflineResource(user, "ch1", "pc", Keyword: "O'Neil").Single();
            Assert.Equal("O'Neil lesson", listed.Title);
            Assert.Equal("2", listed.FileType);

            Assert.True(MyResourceManager.UpdateChapterId(mr.CourseId, user, "ch2"));
            Assert.Empty(MyResourceManager.GetOfflineResource(user, "ch1", "pc"));
            Assert.Equal(mr.CourseId, MyResourceManager.GetOfflineResource(user, "ch2", "pc").Single().CourseId);

            Assert.True(MyResourceManager.DeleteResByCourseIdAndUserId(mr.CourseId, user));
            Assert.False(File.Exists(mr.ResFullPath));
            Assert.Equal("0", MyResourceManager.CheckRes(mr.CourseId, user));
        }

        [Fact]
        public void RecordWhoseFileIsGoneIsDroppedAndMissingRecordsAreRefused()
        {
            var mr = Saved(user + "c2", "gone");
            File.Delete(mr.ResFullPath);

            Assert.Equal("0", MyResourceManager.CheckRes(mr.CourseId, user));
            Assert.False(MyResourceManager.UpdateRes(mr));
            Assert.Null(MyResourceManager.GetFullRes(mr.CourseId, user));
            Assert.False(MyResourceManager.DeleteResByCourseIdAndUserId(mr.CourseId, user));
        }

        [Fact]
        public void UpdatedRecordWhoseTitleHasCharactersStrippedFromTheFileNameIsKept()
        {
            var mr = Saved(user + "c3", "Unit 1: intro");
            Assert.True(MyResourceManager.UpdateRes(mr));
            Assert.Equal(mr.ResFullPath, MyResourceManager.CheckRes(mr.CourseId, user));
        }

        [Fact]
        public void ExtensionIsTakenFromTheTitleWhenFileExtIsMissing()
        {
            Directory.CreateDirectory(root);
            MyResourceManager.BuildMyResourcePath(user, root, root);
            var mr = new MyResourceEx { UserId = user, CourseId = user + "c4", Title = "notes.pptx", ChapterId = "ch1", PlatformCode = "pc", ClassfiitonId = "jl02" };
            string path = MyResourceManager.SaveRes(mr);
            Assert.EndsWith("\\notes.pptx", path);
            Assert.Equal("2", mr.FileType);
        }
    }
}
