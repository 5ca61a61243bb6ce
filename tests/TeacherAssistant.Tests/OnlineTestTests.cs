using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The online test: exercises added, listed and pushed to a class as a check through
    /// OnlineTestManager (the stand-in platform at the program's own addresses), and the check's
    /// analysis as the platform computes it, read into the program's models part by part
    /// (PushedCheck, which the manager returns, is a WPF view model and does not load under Mono).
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
            using (var platform = new StartTests.Platform())
            {
                platform.SignIn("teacher1");
                string url = new Uri(AppConfig.AddQuestion).GetLeftPart(UriPartial.Authority) + "/";
                var manager = OnlineTestManager.Instance;
                var chapter = new TeachingChapter { ChapterId = "c1", ObjectName = "第一章" };
                // A single choice (right option B) and a fill-in with two blanks.
                Assert.True(manager.AddExercise(chapter, new Exercise { QuestionType = 0, Level = 1, Title = "1+1=?",
                    Options = new ObservableCollection<ChoiceItem> { new ChoiceItem("A", "1", false), new ChoiceItem("B", "2", true) } }));
                Assert.True(manager.AddExercise(chapter, new Exercise { QuestionType = 3, Level = 2, Title = "__和__", Answer = "春##春天@@秋" }));

                // The chapter's own exercises, all types and difficulties.
                var mine = manager.GetmyQuesList("c1", 0, -1, "-1", 1, 20);
                Assert.Equal(2, mine.PageInfo.RecordCount);
                Exercise choice = mine.DataList[0], blank = mine.DataList[1];
                Assert.True(choice.HasOptions);
                Assert.Equal("B", choice.RightAnswer);
                Assert.False(blank.HasOptions);
                Assert.Equal("春或春天 秋", blank.GetShowAnswer());

                // Pushed to class C01 (two students), 40 and 60 points.
                var c01 = new Class { ClassId = "C01", ClassName = "七年级(1)班" };
                c01.StudentList.Add(new Student { UserId = "U3001", RealName = "张同学" });
                c01.StudentList.Add(new Student { UserId = "U3002", RealName = "陈同学" });
                Assert.True(manager.PushExercise(chapter, new List<string> { choice.QuestionId, blank.QuestionId }, new List<int> { 40, 60 },
                    "第一章-检测", new List<Class> { c01 }, 0));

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
