using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using TeacherAssistant.Models.PreResource;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// Resource centre: the pages the resource lists read from the platform (my resources, the
    /// classic and the educational cloud lists) as the program parses them into ResFile and
    /// ClassicFile. PreResourceManager's calls read App.User (a WPF Application), which does not
    /// load under Mono, so the calls are made here with the body the manager builds.
    /// </summary>
    public class PreResourceTests
    {
        private static TeacherAssistantServer.PlatformHost StartHost(out string session)
        {
            var store = StandIn.Store();
            session = store.OpenSession(store.UserById("U1001"));
            var host = new TeacherAssistantServer.PlatformHost(store, StandIn.FreePort());
            host.Start();
            return host;
        }

        /// <summary>GetMyResource's body (type "0": the user's own resources, newest first).</summary>
        private static string MyResourceQuery(string session, string chapterId, int page, int size)
        {
            return new JObject(
                new JProperty("pageInfo", new JObject(new JProperty("currPage", page), new JProperty("pageSize", size))),
                new JProperty("userSessionId", session), new JProperty("userId", "U1001"), new JProperty("from", "0"),
                new JProperty("type", "0"), new JProperty("title", ""), new JProperty("order", "3"),
                new JProperty("chapterId", chapterId)).ToString();
        }

        /// <summary>GetClassicResource's and GetEduCloudResource's body.</summary>
        private static string CatalogQuery(string session, int page, int size)
        {
            return new JObject(
                new JProperty("page", new JObject(new JProperty("curPage", page), new JProperty("numPerPage", size))),
                new JProperty("query", new JObject(new JProperty("chapterId", "F01-1"), new JProperty("resType", "0"),
                    new JProperty("keyword", ""), new JProperty("classificationId", ""), new JProperty("orderBy", "15"))),
                new JProperty("ignoreCollect", "1"), new JProperty("userSessionId", session), new JProperty("userId", "U1001")).ToString();
        }

        [Fact]
        public void MyAndClassicResourcesArePagedIntoTheListModels()
        {
            string session;
            using (var host = StartHost(out session))
            {
                var first = HttpHelperEx.HttpPost(host.BaseAddress + "QueryMyResourceListUrl", MyResourceQuery(session, "F01-1", 1, 2)).GetPageData<ResFile>();
                Assert.Equal(3, first.PageInfo.RecordCount);
                Assert.Equal(2, first.PageInfo.TotalPage);
                Assert.Equal(new[] { "R003", "R002" }, first.DataList.ConvertAll(r => r.CourseId));
                var second = HttpHelperEx.HttpPost(host.BaseAddress + "QueryMyResourceListUrl", MyResourceQuery(session, "F01-1", 2, 2)).GetPageData<ResFile>();
                var shared = Assert.Single(second.DataList);
                Assert.Equal("FID001", shared.Fid);
                Assert.Equal("SH001", shared.SharedId);
                Assert.Equal(2, shared.CollectedCount);
                Assert.Equal(1, shared.isShare);

                // Classic resources, most viewed first: the first resource id is what is counted
                // and collected.
                var classic = HttpHelperEx.HttpPost(host.BaseAddress + "QuerySHMyResourceListUrl", CatalogQuery(session, 1, 2)).GetPageData<ClassicFile>();
                Assert.Equal(3, classic.PageInfo.RecordCount);
                Assert.Equal("C101", classic.DataList[0].CourseId);
                Assert.Equal("RS101", classic.DataList[0].ResIdList[0]);
                Assert.Equal("P101", classic.DataList[0].ProductCode);
                Assert.Null(classic.CanPreview);

                // The cloud list also says whether and where its resources are previewed and counted.
                var cloud = HttpHelperEx.HttpPost(host.BaseAddress + "QueryEduCloudResListUrl", CatalogQuery(session, 1, 10)).GetPageData<ClassicFile>();
                Assert.Equal("E201", Assert.Single(cloud.DataList).CourseId);
                Assert.Equal("1", cloud.CanPreview);
                Assert.Equal(host.BaseAddress + "AddClassicResourceViewCountUrl", cloud.AddViewCount);
            }
        }

        [Fact]
        public void EmptyChapterRefusedSessionAndNoServerGiveEmptyPages()
        {
            string session, address;
            using (var host = StartHost(out session))
            {
                address = host.BaseAddress;
                // A chapter without own resources: an empty list with a total of 0, not a failure.
                var empty = HttpHelperEx.HttpPost(address + "QueryMyResourceListUrl", MyResourceQuery(session, "F01-2", 1, 10));
                Assert.True(empty.IsSucceed);
                Assert.Empty(empty.GetPageData<ResFile>().DataList);
                Assert.Equal(0, empty.GetPageData<ResFile>().PageInfo.RecordCount);

                // An expired session is refused: no page info, so the lists show nothing.
                var refused = HttpHelperEx.HttpPost(address + "QueryMyResourceListUrl", MyResourceQuery("expired", "F01-1", 1, 10));
                Assert.False(refused.IsSucceed);
                Assert.Equal("000003", refused.Result);
                Assert.Empty(refused.GetPageData<ResFile>().DataList);
                Assert.Null(refused.GetPageData<ResFile>().PageInfo);
            }
            var unreachable = HttpHelperEx.HttpPost(address + "QueryMyResourceListUrl", MyResourceQuery(session, "F01-1", 1, 10), 2000);
            Assert.False(unreachable.IsSucceed);
            Assert.Empty(unreachable.GetPageData<ResFile>().DataList);
        }
    }
}
