// Part of the stand-in for the platform back end of TeacherAssistant (018): the online test (在线检测)
// calls of OnlineTestManager: the teacher's exercises (add, edit, list, delete, move, share,
// collect, correction), the checks made of them (save, push to classes, list, rename, move,
// delete, push history) and the completion analysis of a check. Everything lives in memory while
// the server runs. Of the platform's classic bank (精品题库) only its random draws are served, from
// the textbooks' "exercises" in platform.json, and a check may hold them; its other lists are empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        /// <summary>Exercises: {questionId, userId, chapterId, type, difficulty, content, analysis, answer, optionList, shareType, favtimes}.</summary>
        private readonly List<JObject> questions = new List<JObject>();
        /// <summary>Checks: {paperId, userId, chapterId, title, createDate, publishStatus, questionIdList, questionScoreList}.</summary>
        private readonly List<JObject> papers = new List<JObject>();
        /// <summary>Pushes of a check: {pushId, paperId, title, createDate, members [{memberId, studentId, studentName, className, finished, score}]}.</summary>
        private readonly List<JObject> paperPushes = new List<JObject>();
        private readonly object testLock = new object();
        private int testIds;

        partial void AddOnlineTestRoutes()
        {
            routes["AddQuestion"] = AddQuestion;
            routes["UpdateQuestion"] = r => OwnQuestion(r, q => { FillQuestion(q, r.Body); return Ok(); });
            routes["GetMyQuestionList"] = MyQuestions;
            routes["GetShareQuestionList"] = SharedQuestions;
            routes["DelQuestions"] = r => OwnItems(r, "questionIdList", questions, "questionId", q => questions.Remove(q));
            routes["MoveQuestions"] = r => OwnItems(r, "questionIdList", questions, "questionId", q => q["chapterId"] = Field(r.Body, "chapterId"));
            routes["ShareQuestion"] = r => OwnQuestion(r, q => { q["shareType"] = Field(r.Body, "shareType") ?? "1"; return Ok(); });
            routes["UpdatesShareType"] = r => OwnQuestion(r, q => { q["shareType"] = Field(r.Body, "shareType") ?? "1"; return Ok(); });
            routes["CancelShareExseciseUrl"] = r => OwnItems(r, "questionIdList", questions, "questionId", q => q["shareType"] = "0");
            routes["FavQuestion"] = CollectQuestion;
            routes["QuestionHaveFav"] = r => OtherQuestion(r, (q, me) => Ok(new JProperty("data", Collectors(q).Values<string>().Contains(me) ? 1 : 0)));
            routes["SaveQuestionErrorRec"] = r => string.IsNullOrEmpty(Field(r.Body, "questionId")) || string.IsNullOrEmpty(Field(r.Body, "content"))
                ? Refuse("000002", "缺少纠错内容") : Ok();
            // checks
            routes["SaveExamPaper"] = r => SavePaper(r, null, false);
            routes["PublishExam"] = r => SavePaper(r, null, true);
            routes["SaveExamPaperInUpdate"] = r => SavePaper(r, Field(r.Body, "paperId"), false);
            routes["PublishExamPaperInUpdate"] = r => SavePaper(r, Field(r.Body, "paperId"), true);
            routes["PublishExamPaperInList"] = r => OwnPaper(r, p => PushPaper(p, r.Body["classList"] as JArray));
            routes["ExamPapersList"] = PaperList;
            routes["PublishedExam"] = PaperList;
            routes["UpdatePaperTitle"] = r => OwnPaper(r, p => { p["title"] = Field(r.Body, "title"); return Ok(); });
            routes["MoveExamPaper"] = r => OwnItems(r, "paperIdList", papers, "paperId", p => p["chapterId"] = Field(r.Body, "chapterId"));
            routes["DelExam"] = DeletePapers;
            routes["ListExamPaperByOriginalId"] = PaperPushes;
            routes["AnalyzeView"] = r => OwnPaper(r, p => Ok(new JProperty("data", Analysis(p))));
            routes["AnalyzeDetail"] = MemberDetail;
            routes["OnlineTestDetail"] = MemberPage;
            // the classic bank (EDUDomain): random draws (a check, the six of a guide) from the textbooks' exercises
            routes["GetClassicExerciseList"] = r => Ok(new JProperty("data", new JObject(new JProperty("list", new JArray()), new JProperty("total", 0))));
            routes["RandomQuery"] = r => RandomDraw(r, (int?)r.Body["pageSize"] ?? 10);
            routes["RandomQuestion"] = r => RandomDraw(r, 6);
            routes["ChangeQues"] = r => Ok(new JProperty("data", new JObject(new JProperty("list", new JArray()))));
            routes["QueryCount"] = r => Ok(new JProperty("data", new JObject(new JProperty("list", new JArray()))));
            routes["GetExampointByChapterId"] = r => Ok(new JProperty("data", new JObject(new JProperty("list", new JArray()))));
            routes["GetQuestionDetailById"] = r => Refuse("000002", "题目不存在");
        }

        private string NextTestId(string prefix)
        {
            return prefix + (++testIds).ToString("D4");
        }

        /// <summary>The type, difficulty, content, analysis, answer and options a body sends.</summary>
        private static void FillQuestion(JObject q, JObject body)
        {
            q["type"] = (int?)body["type"] ?? 0;
            q["difficulty"] = (int?)body["difficulty"] ?? 0;
            q["content"] = Field(body, "content");
            q["analysis"] = Field(body, "analysis");
            q["answer"] = Field(body, "answer");
            q["optionList"] = body["optionList"] is JArray options ? options.DeepClone() : new JArray();
        }

        private JObject AddQuestion(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            if (string.IsNullOrEmpty(Field(r.Body, "content"))) return Refuse("000002", "题目内容不能为空");
            lock (testLock)
            {
                var q = new JObject(
                    new JProperty("questionId", NextTestId("Q")),
                    new JProperty("userId", (string)user["personId"]),
                    new JProperty("chapterId", Field(r.Body, "chapterId")),
                    new JProperty("fromInfo", Field(r.Body, "textbookName")),
                    new JProperty("createDate", Now()),
                    new JProperty("shareType", "0"),
                    new JProperty("favorite", "0"),
                    new JProperty("favtimes", "0"));
                FillQuestion(q, r.Body);
                questions.Add(q);
                return Ok(new JProperty("data", new JObject(new JProperty("questionId", (string)q["questionId"]))));
            }
        }

        /// <summary>Runs an action on the caller's exercise the body names (questionId).</summary>
        private JObject OwnQuestion(Request r, Func<JObject, JObject> action)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            lock (testLock)
            {
                var q = questions.FirstOrDefault(x => (string)x["questionId"] == Field(r.Body, "questionId"));
                if (q == null || (string)q["userId"] != (string)user["personId"]) return Refuse("000002", "题目不存在");
                return action(q);
            }
        }

        /// <summary>Runs an action on each of the caller's items a list of ids names; refused when one is not the caller's.</summary>
        private JObject OwnItems(Request r, string listName, List<JObject> items, string idName, Action<JObject> action)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            var ids = (r.Body[listName] as JArray)?.Values<string>().ToList() ?? new List<string>();
            if (ids.Count == 0) return Refuse("000002", "请至少选择一项");
            lock (testLock)
            {
                var found = items.Where(x => ids.Contains((string)x[idName]) && (string)x["userId"] == (string)user["personId"]).ToList();
                if (found.Count != ids.Distinct().Count()) return Refuse("000002", "不存在或不是本人的");
                found.ForEach(action);
                return Ok();
            }
        }

        /// <summary>The caller's exercises (and those collected), by chapter, difficulty and type (-1 or empty: all), in the order added.</summary>
        private JObject MyQuestions(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            string me = (string)user["personId"], chapter = Field(r.Body, "chapterId"), type = Field(r.Body, "quesType");
            int difficulty = (int?)r.Body["difficulty"] ?? -1;
            lock (testLock)
            {
                var list = questions.Where(q => (string)q["userId"] == me || (q["collectors"] as JArray)?.Values<string>().Contains(me) == true)
                    .Where(q => string.IsNullOrEmpty(chapter) || (string)q["chapterId"] == chapter)
                    .Where(q => difficulty < 0 || (int)q["difficulty"] == difficulty)
                    .Where(q => string.IsNullOrEmpty(type) || type == "-1" || type.Split(',').Contains(((int)q["type"]).ToString()))
                    .Select(q => QuestionFor(q, me)).ToList();
                return Page(r, list);
            }
        }

        /// <summary>Exercises others shared (shareType other than "0"), by chapter, type and difficulty.</summary>
        private JObject SharedQuestions(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            string me = (string)user["personId"], chapter = Field(r.Body, "chapterId"), type = Field(r.Body, "quesType");
            int difficulty = (int?)r.Body["difficulty"] ?? -1;
            lock (testLock)
            {
                var list = questions.Where(q => (string)q["shareType"] != "0")
                    .Where(q => string.IsNullOrEmpty(chapter) || (string)q["chapterId"] == chapter)
                    .Where(q => difficulty < 0 || (int)q["difficulty"] == difficulty)
                    .Where(q => string.IsNullOrEmpty(type) || type == "-1" || type.Split(',').Contains(((int)q["type"]).ToString()))
                    .Select(q => QuestionFor(q, me)).ToList();
                return Page(r, list);
            }
        }

        /// <summary>An exercise as a list shows it to a caller: "2" in favorite when the caller collected it.</summary>
        private static JObject QuestionFor(JObject q, string userId)
        {
            var item = (JObject)q.DeepClone();
            item.Remove("collectors");
            item["favorite"] = (string)q["userId"] == userId ? "0" : "2";
            return item;
        }

        /// <summary>Runs an action on any exercise the body names (questionId) with the caller's id.</summary>
        private JObject OtherQuestion(Request r, Func<JObject, string, JObject> action)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            lock (testLock)
            {
                var q = questions.FirstOrDefault(x => (string)x["questionId"] == Field(r.Body, "questionId"));
                return q == null ? Refuse("000002", "题目不存在") : action(q, (string)user["personId"]);
            }
        }

        /// <summary>Who collected an exercise (kept with it).</summary>
        private static JArray Collectors(JObject q)
        {
            return (JArray)(q["collectors"] ?? (q["collectors"] = new JArray()));
        }

        private JObject CollectQuestion(Request r)
        {
            return OtherQuestion(r, (q, me) =>
            {
                if ((string)q["userId"] == me) return Refuse("000002", "不能收藏自己的习题");
                var collectors = Collectors(q);
                if (collectors.Values<string>().Contains(me)) return Refuse("000002", "已收藏");
                collectors.Add(me);
                q["favtimes"] = collectors.Count.ToString();
                return Ok(new JProperty("data", new JObject(new JProperty("favNum", collectors.Count), new JProperty("score", (double?)r.Body["quesScore"] ?? 0))));
            });
        }

        /// <summary>
        /// A random draw of at most count exercises of the classic bank: of the textbooks of the
        /// body's periodId and subjectId, of its chapterId (or exampointId with treeType 1), of the
        /// types questypeId lists ("t0,t1"; none: all), with a degree from minDegree to maxDegree
        /// (0 to 1 when not sent), none of notIncludeQuesIds.
        /// </summary>
        private JObject RandomDraw(Request r, int count)
        {
            var b = r.Body;
            string point = Field(b, "treeType") == "1" ? Field(b, "exampointId") : null;
            var types = (Field(b, "questypeId") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var excluded = (Field(b, "notIncludeQuesIds") ?? "").Split(',');
            double min = (double?)b["minDegree"] ?? 0, max = (double?)b["maxDegree"] ?? 1;
            var drawn = ClassicExercises(Matching(b))
                .Where(q => point != null ? (string)q["exampointId"] == point : (string)q["chapterId"] == Field(b, "chapterId"))
                .Where(q => (types.Length == 0 || types.Contains((string)q["questypeId"])) && !excluded.Contains((string)q["quesId"]))
                .Where(q => (double)q["degree"] >= min && (double)q["degree"] <= max)
                .OrderBy(q => Guid.NewGuid()).Take(count).Select(q => q.DeepClone());
            return Ok(new JProperty("data", new JObject(new JProperty("list", new JArray(drawn)))));
        }

        /// <summary>The classic bank's exercises of the books.</summary>
        private static IEnumerable<JObject> ClassicExercises(IEnumerable<JObject> books)
        {
            return books.SelectMany(book => book["exercises"]?.Children<JObject>() ?? Enumerable.Empty<JObject>());
        }

        /// <summary>
        /// An exercise a check holds: a teacher's, or one of the classic bank in the shape of a
        /// teacher's (its types t0, t1, t2 are 单选 0, 多选 1, 填空 3; its degree, from 1 easiest,
        /// is the difficulty 0 to 4); null when there is none such.
        /// </summary>
        private JObject PaperQuestion(string id)
        {
            var q = questions.FirstOrDefault(x => (string)x["questionId"] == id);
            var c = q == null ? ClassicExercises(store.Books).FirstOrDefault(x => (string)x["quesId"] == id) : null;
            return c == null ? q : new JObject(
                new JProperty("questionId", id), new JProperty("type", Array.IndexOf(new[] { "t0", "t1", "", "t2" }, (string)c["questypeId"])),
                new JProperty("difficulty", (int)Math.Min(4, (1 - (double)c["degree"]) * 5)), new JProperty("content", (string)c["quesContent"]),
                new JProperty("answer", (string)c["answers"]), new JProperty("optionList", new JArray(c["optList"].Children<JObject>().Select(o => new JObject(
                    new JProperty("orderABC", (string)o["optTag"]), new JProperty("content", (string)o["opt"]),
                    new JProperty("isRight", ((string)c["answers"]).Contains((string)o["optTag"]) ? "1" : "0"))))));
        }

        /// <summary>
        /// Saves a check (new, or paperId's) of exercises (teachers' or the classic bank's) and
        /// scores, and pushes it to the classes sent when push. Refused without exercises, with
        /// scores that do not match them, with an exercise that does not exist, and a push without
        /// classes.
        /// </summary>
        private JObject SavePaper(Request r, string paperId, bool push)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            var ids = (r.Body["questionIdList"] as JArray)?.Values<string>().ToList() ?? new List<string>();
            var scores = (r.Body["questionScoreList"] as JArray)?.Values<int>().ToList() ?? new List<int>();
            if (ids.Count == 0) return Refuse("000002", "请至少选择一道习题");
            if (scores.Count != ids.Count) return Refuse("000002", "分值与习题数不一致");
            // Ids may carry ":1"/":0" (taken from the check being edited or not).
            var plainIds = ids.Select(i => i.Split(':')[0]).ToList();
            var classes = r.Body["classList"] as JArray;
            if (push && (classes == null || classes.Count == 0)) return Refuse("000002", "请选择推送的班级");
            lock (testLock)
            {
                if (plainIds.Any(i => PaperQuestion(i) == null)) return Refuse("000002", "题目不存在");
                JObject paper;
                if (paperId == null)
                {
                    paper = new JObject(new JProperty("paperId", NextTestId("P")), new JProperty("userId", (string)user["personId"]),
                        new JProperty("createDate", Now()), new JProperty("publishStatus", 0));
                    papers.Add(paper);
                }
                else
                {
                    paper = papers.FirstOrDefault(p => (string)p["paperId"] == paperId && (string)p["userId"] == (string)user["personId"]);
                    if (paper == null) return Refuse("000002", "检测不存在");
                }
                paper["title"] = Field(r.Body, "title");
                paper["chapterId"] = Field(r.Body, "chapterId");
                paper["questionIdList"] = new JArray(plainIds);
                paper["questionScoreList"] = new JArray(scores);
                if (push) PushPaper(paper, classes);
                return Ok(new JProperty("data", new JObject(new JProperty("paperId", (string)paper["paperId"]))));
            }
        }

        /// <summary>A push of a check to the students of the classes sent ([{id, name, studentList [{studentId, studentName}]}]).</summary>
        private JObject PushPaper(JObject paper, JArray classes)
        {
            if (classes == null || classes.Count == 0) return Refuse("000002", "请选择推送的班级");
            var members = new JArray();
            foreach (var c in classes.Children<JObject>())
            {
                foreach (var s in (c["studentList"] as JArray ?? new JArray()).Children<JObject>())
                {
                    members.Add(new JObject(
                        new JProperty("memberId", NextTestId("M")),
                        new JProperty("studentId", (string)s["studentId"]),
                        new JProperty("studentName", (string)s["studentName"]),
                        new JProperty("className", (string)c["name"]),
                        new JProperty("finished", false),
                        new JProperty("score", 0)));
                }
            }
            if (members.Count == 0) return Refuse("000002", "所选班级没有学生");
            paperPushes.Add(new JObject(new JProperty("pushId", NextTestId("H")), new JProperty("paperId", (string)paper["paperId"]),
                new JProperty("title", (string)paper["title"]), new JProperty("createDate", Now()), new JProperty("members", members)));
            paper["publishStatus"] = 1;
            return Ok();
        }

        /// <summary>Runs an action on the caller's check the body names (paperId).</summary>
        private JObject OwnPaper(Request r, Func<JObject, JObject> action)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            lock (testLock)
            {
                var p = papers.FirstOrDefault(x => (string)x["paperId"] == Field(r.Body, "paperId"));
                if (p == null || (string)p["userId"] != (string)user["personId"]) return Refuse("000002", "检测不存在");
                return action(p);
            }
        }

        /// <summary>The caller's checks of a chapter, newest first; "published" 0 or 1 picks unpushed or pushed ones (PublishedExam: pushed).</summary>
        private JObject PaperList(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            string chapter = Field(r.Body, "chapterId");
            int published = r.Body["published"] == null ? 1 : (int?)r.Body["published"] ?? -1;
            lock (testLock)
            {
                var list = papers.Where(p => (string)p["userId"] == (string)user["personId"])
                    .Where(p => string.IsNullOrEmpty(chapter) || (string)p["chapterId"] == chapter)
                    .Where(p => published < 0 || (int)p["publishStatus"] == published)
                    .Reverse()
                    .Select(p => new JObject(
                        new JProperty("paperId", (string)p["paperId"]), new JProperty("title", (string)p["title"]),
                        new JProperty("chapterId", (string)p["chapterId"]), new JProperty("createDate", (string)p["createDate"]),
                        new JProperty("publishStatus", (int)p["publishStatus"]))).ToList();
                return Page(r, list);
            }
        }

        private JObject DeletePapers(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            var ids = (r.Body["paperIdList"] as JArray)?.Values<string>().ToList() ?? new List<string>();
            lock (testLock)
            {
                // A pushed check is kept: its push records must be withdrawn first.
                if (papers.Any(p => ids.Contains((string)p["paperId"]) && (int)p["publishStatus"] == 1)) return Refuse("000002", "已推送的检测不能删除");
            }
            return OwnItems(r, "paperIdList", papers, "paperId", p => papers.Remove(p));
        }

        private JObject PaperPushes(Request r)
        {
            return OwnPaper(r, p => Page(r, paperPushes.Where(h => (string)h["paperId"] == (string)p["paperId"]).Reverse()
                .Select(h => new JObject(new JProperty("paperId", (string)h["pushId"]), new JProperty("title", (string)h["title"]),
                    new JProperty("createDate", (string)h["createDate"]), new JProperty("publishStatus", 1))).ToList()));
        }

        /// <summary>
        /// The analysis of a check: its exercises in order with their scores, and for every
        /// student it was pushed to whether the work is finished and the score.
        /// </summary>
        private JObject Analysis(JObject paper)
        {
            var ids = paper["questionIdList"].Values<string>().ToList();
            var scores = paper["questionScoreList"].Values<int>().ToList();
            var list = new JArray();
            for (int i = 0; i < ids.Count; i++)
            {
                var q = PaperQuestion(ids[i]);
                if (q == null) continue; // deleted since
                var item = (JObject)q.DeepClone();
                item.Remove("collectors");
                item["weight"] = scores[i];
                list.Add(item);
            }
            var students = new JArray(paperPushes.Where(h => (string)h["paperId"] == (string)paper["paperId"])
                .SelectMany(h => h["members"].Children<JObject>())
                .Select(m => new JObject(
                    new JProperty("memberId", (string)m["memberId"]), new JProperty("studentName", (string)m["studentName"]),
                    new JProperty("className", (string)m["className"]), new JProperty("isFinished", (bool)m["finished"]),
                    new JProperty("score", (double)m["score"]))));
            return new JObject(
                new JProperty("paperId", (string)paper["paperId"]), new JProperty("title", (string)paper["title"]),
                new JProperty("publishStatus", (int)paper["publishStatus"]),
                new JProperty("questionList", list), new JProperty("studentList", students));
        }

        private JObject MemberDetail(Request r)
        {
            if (SessionOrUser(r) == null) return Refuse("000003", "用户不存在");
            string memberId = Field(r.Body, "memberId");
            lock (testLock)
            {
                if (!paperPushes.SelectMany(h => h["members"].Children<JObject>()).Any(m => (string)m["memberId"] == memberId))
                {
                    return Refuse("000002", "答题记录不存在");
                }
            }
            return Ok(new JProperty("data", new JObject(new JProperty("memberId", memberId),
                new JProperty("detailUrl", BaseAddress + "OnlineTestDetail/" + memberId))));
        }

        /// <summary>The page detailUrl names: the student, the check and the state of the work (OnlineTestDetail/memberId).</summary>
        private JObject MemberPage(Request r)
        {
            lock (testLock)
            {
                var push = paperPushes.FirstOrDefault(h => h["members"].Children<JObject>().Any(m => (string)m["memberId"] == r.Rest));
                if (push == null)
                {
                    r.Status = 404;
                    return Refuse("000002", "答题记录不存在");
                }
                var m = push["members"].Children<JObject>().First(x => (string)x["memberId"] == r.Rest);
                r.Html = "<html><head><meta charset=\"utf-8\"/></head><body><h3>" + System.Net.WebUtility.HtmlEncode((string)push["title"]) + "</h3><p>"
                    + System.Net.WebUtility.HtmlEncode((string)m["className"] + " " + (string)m["studentName"]) + "</p><p>"
                    + ((bool)m["finished"] ? "得分：" + (double)m["score"] : "未完成") + "</p></body></html>";
                return Ok();
            }
        }
    }
}
