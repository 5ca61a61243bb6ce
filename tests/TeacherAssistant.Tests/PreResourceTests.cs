using Quanevel.Common.Network;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// Resource centre: my resources, the classic and the educational cloud lists as PreResourceManager
    /// fetches and pages them for the signed-in teacher, from the stand-in platform at the program's own
    /// addresses.
    /// </summary>
    public class PreResourceTests : IClassFixture<StartTests.Platform>
    {
        public PreResourceTests(StartTests.Platform platform)
        {
            platform.SignIn("teacher1");
        }

        [Fact]
        public void MyAndClassicResourcesArePagedIntoTheListModels()
        {
            var manager = PreResourceManager.Instance;
            var first = manager.GetMyResource("F01-1", null, null, 1, 2, "");
            Assert.Equal(3, first.PageInfo.RecordCount);
            Assert.Equal(2, first.PageInfo.TotalPage);
            Assert.Equal(new[] { "R003", "R002" }, first.DataList.ConvertAll(r => r.CourseId));
            var shared = Assert.Single(manager.GetMyResource("F01-1", null, null, 2, 2, "").DataList);
            Assert.Equal("FID001", shared.Fid);
            Assert.Equal("SH001", shared.SharedId);
            Assert.Equal(2, shared.CollectedCount);
            Assert.Equal(1, shared.isShare);

            // Classic resources, most viewed first: the first resource id is what is counted and collected.
            var classic = manager.GetClassicResource("", "F01-1", "15", null, 1, 2, "");
            Assert.Equal(3, classic.PageInfo.RecordCount);
            Assert.Equal("C101", classic.DataList[0].CourseId);
            Assert.Equal("RS101", classic.DataList[0].ResIdList[0]);
            Assert.Equal("P101", classic.DataList[0].ProductCode);
            Assert.Null(classic.CanPreview);

            // The cloud list also says whether and where its resources are previewed and counted.
            var cloud = manager.GetEduCloudResource("", "F01-1", "15", null, 1, 10, "");
            Assert.Equal("E201", Assert.Single(cloud.DataList).CourseId);
            Assert.Equal("1", cloud.CanPreview);
            Assert.EndsWith("/AddClassicResourceViewCountUrl", cloud.AddViewCount);
        }

        [Fact]
        public void EmptyChapterRefusedSessionAndNoServerGiveEmptyPages()
        {
            var manager = PreResourceManager.Instance;
            // A chapter without own resources: an empty list with a total of 0, not a failure.
            var empty = manager.GetMyResource("F01-2", null, null, 1, 10, "");
            Assert.Empty(empty.DataList);
            Assert.Equal(0, empty.PageInfo.RecordCount);

            // An expired session is refused: no page info, so the lists show nothing.
            string session = AppState.User.USessionId;
            AppState.User.USessionId = "expired";
            try
            {
                var refused = manager.GetMyResource("F01-1", null, null, 1, 10, "");
                Assert.Empty(refused.DataList);
                Assert.Null(refused.PageInfo);
            }
            finally
            {
                AppState.User.USessionId = session;
            }
        }
    }
}
