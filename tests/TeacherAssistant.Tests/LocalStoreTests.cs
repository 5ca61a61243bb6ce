using System.IO;
using System.Linq;
using TeacherAssistant.Core.DbContext;
using TeacherAssistant.Models.Beike;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The local SQLite store the managers keep their downloaded coursewares in (TDbContext), read
    /// with the managers' own SQL: arguments bind by position (@0, @1, ...), and the text columns
    /// still match the numbers the SQL compares them with (IsUploading=2).
    /// </summary>
    public class LocalStoreTests
    {
        [Fact]
        public void CoursewareRecordsAreWrittenReadBackChangedAndDeleted()
        {
            TDbContext.DbPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "TeacherAssistant.db");
            var demo = new LocalCourseware { Id = "c1", UserId = "u1", TextbookId = "b1", ChapterId = "ch1", IsUploading = "2", LoginPlantFormCode = "p1", FilePath = @"Users\u1\Courseware\c1" };
            using (var db = new TDbContext())
            {
                db.Database.Insert(demo);
                db.Database.Insert(new LocalCourseware { Id = "c2", UserId = "u1", TextbookId = "b1", ChapterId = "ch2", IsUploading = "3", LoginPlantFormCode = "p1" });

                var mine = db.Database.Query<LocalCourseware>("select * from LocalCourseware where UserId = @0 and TextbookId =@1 and ChapterId =@2 and LoginPlantFormCode =@3", "u1", "b1", "ch1", "p1").ToList();
                Assert.Equal(@"Users\u1\Courseware\c1", mine.Single().FilePath);
                Assert.NotNull(db.Database.FirstOrDefault<LocalCourseware>("select * from LocalCourseware where Id = @0 and IsUploading=2", "c1"));

                demo.ChapterId = "ch9";
                db.Database.Update(demo);
                Assert.Equal("ch9", db.Database.FirstOrDefault<LocalCourseware>("select * from LocalCourseware where UserId = @0 and Id =@1 and LoginPlantFormCode =@2", "u1", "c1", "p1").ChapterId);

                Assert.Equal(1, db.Database.Delete("LocalCourseware", "IsUploading", null, 3));
                db.Database.Delete(demo);
                Assert.Empty(db.Database.Query<LocalCourseware>("select * from LocalCourseware where UserId = @0", "u1"));
            }
            Directory.Delete(Path.GetDirectoryName(TDbContext.DbPath), true);
        }
    }
}
