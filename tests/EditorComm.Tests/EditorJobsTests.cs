using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Plugin;
using TeacherAssistantServer;
using Xunit;

namespace EditorComm.Tests
{
    /// <summary>
    /// TeacherAssistant's calls into the editor: the chapter tree it hands over, and the editor's own calls
    /// (book store, chapter tree, subject tools, resource library) answered by the TeacherAssistant stand-in.
    /// </summary>
    public class EditorJobsTests
    {
        static EditorJobsTests()
        {
            MonoConfig.KeepClientConfiguration();
        }

        private class Chapter : ITeachingChapter
        {
            public string Id { get; set; }
            public string ChapterId { get; set; }
            public string ObjectName { get; set; }
            public string TextbookId { get; set; }
            public string TextbookName { get; set; }
            public string SubjectId { get; set; }
            public string SubjectName { get; set; }
            public string PeriodId { get; set; }
            public string GradeId { get; set; }
            public string VolumeId { get; set; }
        }

        [Fact]
        public void HostChaptersKeepTheirNames()
        {
            var chapters = DataConvertor.ChapterTreeConvertor(new List<ITeachingChapter> { new Chapter { Id = "F01-1", ObjectName = "第一章 有理数" } });
            Assert.Equal(new[] { "F01-1|第一章 有理数" }, chapters.Select(c => c.Id + "|" + c.Title).ToArray());
        }

        [Fact]
        public void EditorCallsAreAnsweredFromThePlatformData()
        {
            var store = PlatformStore.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "platform.json"));
            using (var host = new PlatformHost(store, new Uri(ConfigurationManager.AppSettings["WebAPIDomain"]).Port))
            {
                host.Start();
                var books = ModelFactory<BookStoreXmlModel>.GetModel();
                Assert.Equal(new[] { "01数学七年级上册|02|7|1", "01语文七年级上册|01|7|1" },
                    books.EbookModels.Select(b => b.CourseWareName + "|" + b.Subjectid + "|" + b.GradeId + "|" + b.VersionId).ToArray());
                Assert.EndsWith("ResourceDownUrlFormat?fId=EBF01", books.EbookModels[0].FileSavePath);

                var tree = ModelFactory<ChapterXmlModel>.GetModel(new { m1 = 7, versiontype = 1, subjectid = "02" });
                Assert.Equal("F01|01数学七年级上册", tree.ID + "|" + tree.TiTle);
                Assert.Equal(new[] { "F01-1|F01|1-40", "F01-2|F01|41-80" }, tree.Chapters.Select(c => c.Id + "|" + c.ParentId + "|" + c.Start + "-" + c.End).ToArray());
                Assert.Equal("1.1 正数和负数|2-12", tree.Chapters[0].Chapters.Single().Title + "|" + tree.Chapters[0].Chapters[0].Start + "-" + tree.Chapters[0].Chapters[0].End);

                var tools = ModelFactory<SubjectToolsInfoXmlModel>.GetModel(new { currentpage = 2, pagesize = 2 });
                Assert.Equal(new[] { "有理数的加法法则|3|2" }, tools.SubjectToolsModels.Select(t => t.CoursewareName + "|" + t.Count + "|" + t.CurrentPage).ToArray());

                // The library of CallResourceControl: the caller's own 课件 (className 3) of a chapter.
                string session = store.OpenSession(store.UserById("U1001"));
                var own = ModelFactory<MediaResourcesInfoJsonModel>.GetModel(new
                {
                    JSON = new JObject(new JProperty("pageInfo", new JObject(new JProperty("currPage", 1), new JProperty("pageSize", 10))),
                        new JProperty("userSessionId", session), new JProperty("userId", "U1001"), new JProperty("chapterId", "F01-1"),
                        new JProperty("isShare", "0"), new JProperty("className", "3"), new JProperty("keyWord", "")).ToString()
                });
                Assert.Equal("000000", own.ReturnCode);
                Assert.Equal(new[] { "RS001|有理数的概念.pptx|10" }, own.MediaResourcesModels.Select(m => m.Course_ware_id + "|" + m.File_name + "|" + m.PageSize).ToArray());
            }
        }
    }
}
