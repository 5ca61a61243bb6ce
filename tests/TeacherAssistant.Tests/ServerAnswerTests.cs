using System;
using System.Net;
using Quanevel.Common.Network;
using TeacherAssistant.Models.AssociateBook;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// How the program reads the platform's answers: success is the result code 000000, not a
    /// working request (the login refusals hang on this).
    /// </summary>
    public class ServerAnswerTests
    {
        [Fact]
        public void ResultCodeDecidesSuccessAndPagesAreRead()
        {
            string url;
            var listener = StandIn.Serve(ctx => StandIn.Write(ctx.Response, ctx.Request.Url.AbsolutePath == "/login"
                ? "{\"result\":\"301003\",\"resultStr\":\"密码错误\"}"
                : "{\"result\":\"000000\",\"data\":{\"list\":[{\"chapterId\":\"c1\",\"chapterTitle\":\"第一章\",\"chapterPId\":\"0\"}],\"pageInfo\":{\"recordCount\":1,\"totalPage\":1}}}"), out url);
            try
            {
                var refused = HttpHelperEx.HttpPost(url + "login", "{\"userName\":\"t\"}");
                Assert.False(refused.IsSucceed);
                Assert.Equal("301003", refused.Result);
                Assert.Equal("密码错误", refused.ResultMsg);

                var page = HttpHelperEx.HttpPost(url + "catalog", "{}", 5000).GetPageData<Chapter>();
                Assert.Equal("第一章", page.DataList[0].ChapterTitle);
                Assert.Equal(1, page.PageInfo.RecordCount);
            }
            finally
            {
                listener.Close();
            }

            // Nothing listens any more: no answer, no success, and an empty page rather than a throw.
            var unreachable = HttpHelperEx.HttpGet(url + "catalog", 2000);
            Assert.Null(unreachable.JsonString);
            Assert.False(unreachable.IsSucceed);
            Assert.Empty(unreachable.GetPageData<Chapter>().DataList);
        }
    }
}
