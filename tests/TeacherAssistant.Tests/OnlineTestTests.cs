using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using TeacherAssistant.Models.OnlineTest;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The online test: exercises added, pushed to a class as a check, and the check's analysis as
    /// the platform computes it, read into the program's models. OnlineTestManager reads App.User (a
    /// WPF Application) and PushedCheck is a WPF view model, which do not load under Mono, so the
    /// calls are made here with the bodies the manager builds and the analysis is read part by part.
    /// </summary>
    public class OnlineTestTests
    {
        private static TeacherAssistantServer.PlatformHost StartHost()
        {
            var host = new TeacherAssistantServer.PlatformHost(StandIn.Store(), StandIn.FreePort());
            host.Start();
            return host;
        }

        private static JObject Body(params object[] content)
        {
            var body = new JObject(new JProperty("userId", "U1001"));
            foreach (var item in content) body.Add(item);
            return body;
        }

        private static JProperty Page(int currPage, int pageSize)
        {
            return new JProperty("pageInfo", new JObject(new JProperty("currPage", currPage), new JProperty("pageSize", pageSize)));
        }

        [Fact]
        public void ExercisePushedToAClassGivesItsAnalysis()
        {
            using (var host = StartHost())
            {
                string url = host.BaseAddress;
                // AddExercise: a single choice (right option B) and a fill-in with two blanks.
                Assert.True(HttpHelperEx.HttpPost(url + "AddQuestion", Body(new JProperty("chapterId", "c1"), new JProperty("type", 0),
                    new JProperty("difficulty", 1), new JProperty("content", "1+1=?"), new JProperty("answer", "B"),
                    new JProperty("optionList", new JArray(
                        new JObject(new JProperty("content", "1"), new JProperty("orderABC", "A"), new JProperty("isRight", "0")),
                        new JObject(new JProperty("content", "2"), new JProperty("orderABC", "B"), new JProperty("isRight", "1"))))).ToString()).IsSucceed);
                Assert.True(HttpHelperEx.HttpPost(url + "AddQuestion", Body(new JProperty("chapterId", "c1"), new JProperty("type", 3),
                    new JProperty("difficulty", 2), new JProperty("content", "__和__"), new JProperty("answer", "春##春天@@秋")).ToString()).IsSucceed);

                // GetmyQuesList of the chapter, all types and difficulties.
                var mine = HttpHelperEx.HttpPost(url + "GetMyQuestionList", Body(new JProperty("chapterId", "c1"), new JProperty("dataType", 0),
                    new JProperty("difficulty", -1), new JProperty("quesType", "-1"), Page(1, 20)).ToString()).GetPageData<Exercise>();
                Assert.Equal(2, mine.PageInfo.RecordCount);
                Exercise choice = mine.DataList[0], blank = mine.DataList[1];
                Assert.True(choice.HasOptions);
                Assert.Equal("B", choice.RightAnswer);
                Assert.False(blank.HasOptions);
                Assert.Equal("春或春天 秋", blank.GetShowAnswer());

                // PushExercise to class C01 (two students), 40 and 60 points.
                var push = Body(new JProperty("title", "第一章-检测"), new JProperty("chapterId", "c1"), new JProperty("questionIdType", 0),
                    new JProperty("questionIdList", new JArray(choice.QuestionId, blank.QuestionId)), new JProperty("questionScoreList", new JArray(40, 60)),
                    new JProperty("classList", new JArray(new JObject(new JProperty("id", "C01"), new JProperty("name", "七年级(1)班"),
                        new JProperty("studentList", new JArray(
                            new JObject(new JProperty("studentId", "U3001"), new JProperty("studentName", "张同学")),
                            new JObject(new JProperty("studentId", "U3002"), new JProperty("studentName", "陈同学"))))))));
                Assert.True(HttpHelperEx.HttpPost(url + "PublishExam", push.ToString(), 20000).IsSucceed);

                // GetExamPapersList (all) shows the check as pushed; CompleteStatusAnalysis reads it.
                var papers = HttpHelperEx.HttpPost(url + "ExamPapersList", Body(new JProperty("chapterId", "c1"), new JProperty("published", -1), Page(1, 10)).ToString());
                var paper = (JObject)papers.JObject["data"]["list"].Single();
                Assert.Equal(1, (int)paper["publishStatus"]);
                var analysis = HttpHelperEx.HttpPost(url + "AnalyzeView", Body(new JProperty("paperId", (string)paper["paperId"])).ToString());
                Assert.True(analysis.IsSucceed);
                var questions = analysis.JObject["data"]["questionList"].ToObject<List<Exercise>>();
                Assert.Equal(new[] { choice.QuestionId, blank.QuestionId }, questions.Select(q => q.QuestionId));
                Assert.Equal(new[] { 40, 60 }, questions.Select(q => q.Weight));
                var students = analysis.JObject["data"]["studentList"].ToObject<List<StudentAnalysis>>();
                Assert.Equal(new[] { "张同学", "陈同学" }, students.Select(s => s.StudentName));
                Assert.All(students, s => Assert.False(s.IsFinished));
            }
        }

        [Fact]
        public void EmptyListsAndRefusedOrFailedRequests()
        {
            string url;
            using (var host = StartHost())
            {
                url = host.BaseAddress;
                // A chapter with no exercises: an empty page, not a failure.
                var empty = HttpHelperEx.HttpPost(url + "GetMyQuestionList", Body(new JProperty("chapterId", "none"), Page(1, 20)).ToString());
                Assert.True(empty.IsSucceed);
                Assert.Empty(empty.GetPageData<Exercise>().DataList);

                // A check without exercises, or pushed to no class, is refused with the reason.
                var noExercise = HttpHelperEx.HttpPost(url + "PublishExam", Body(new JProperty("title", "t"), new JProperty("questionIdList", new JArray()),
                    new JProperty("questionScoreList", new JArray())).ToString());
                Assert.False(noExercise.IsSucceed);
                Assert.False(string.IsNullOrEmpty(noExercise.ResultMsg));
                Assert.False(HttpHelperEx.HttpPost(url + "AnalyzeView", Body(new JProperty("paperId", "P9999")).ToString()).IsSucceed);
            }

            // No server: no answer, no success and an empty list.
            var failed = HttpHelperEx.HttpPost(url + "GetMyQuestionList", Body(Page(1, 20)).ToString(), 2000);
            Assert.False(failed.IsSucceed);
            Assert.Empty(failed.GetPageData<Exercise>().DataList);
        }

        [Fact]
        public void PageDataIsReadByTheNamesThePageSends()
        {
            // A page's text may hold '&'; the value then ends only where a name the page sends follows.
            string data = "quesType=0&quesTitle=<p>A&amp;B</p>&quesAnswer=A";
            var names = new List<string> { "quesType", "quesTitle", "quesAnswer" };
            Assert.Equal("<p>A&amp;B</p>", CefBrowserHelper.GetParameter(data, "quesTitle", names));
            Assert.Equal("A", data.GetParameter("quesAnswer"));
            Assert.Null(data.GetParameter("op"));
        }
    }
}
