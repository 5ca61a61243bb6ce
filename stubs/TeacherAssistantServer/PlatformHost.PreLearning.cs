// Part of the stand-in for the platform back end of TeacherAssistant (018): the pre-learning guide
// (导学) calls of PreLearningManager (create, list, edit, move, delete, share, collect, push and
// the push history). Guides live in memory while the server runs. A collected guide stays its
// owner's; the collector's list shows it with the source of the collect ("1" shared, "2" classic).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        private readonly List<JObject> guidances = new List<JObject>();
        /// <summary>Collects: {userId, guidanceId, source, collectTime}.</summary>
        private readonly List<JObject> guidanceCollects = new List<JObject>();
        /// <summary>Pushes: {historyId, guidanceId, classId, pushedClass, pushDate, studentList}.</summary>
        private readonly List<JObject> guidancePushes = new List<JObject>();
        private readonly object guidanceLock = new object();

        partial void AddPreLearningRoutes()
        {
            routes["QueryMyGuidance"] = QueryGuidances;
            routes["QueryClassicGuidance"] = ClassicGuidances;
            routes["AddGuidance"] = r => SaveGuidance(r, false, false);
            routes["CreateAndPush"] = r => SaveGuidance(r, false, true);
            routes["UpdateGuidance"] = r => SaveGuidance(r, true, false);
            routes["UpdateAndPush"] = r => SaveGuidance(r, true, true);
            routes["GetGuidance"] = GetGuidance;
            routes["DeleteGuidance"] = DeleteGuidances;
            routes["MoveGuidance"] = MoveGuidances;
            routes["EditTitle"] = r => OwnGuidance(r, g => { g["title"] = Field(r.Body, "title"); return Ok(); });
            routes["ShareGuidance"] = r => OwnGuidance(r, g => ShareScope(g, Field(r.Body, "guidanceType"), false));
            routes["UpdateShareGuidance"] = r => OwnGuidance(r, g => ShareScope(g, Field(r.Body, "guidanceType"), true));
            routes["CancleMyGuidanceShareUrl"] = CancelShares;
            routes["CollectGuidance"] = CollectGuidance;
            routes["CancleMyGuidanceCollectUrl"] = CancelCollects;
            routes["PublishGuidance"] = r => OwnGuidance(r, g => Push(g, r.Body["classList"] as JArray));
            routes["HistoryPushByPage"] = PushHistory;
            routes["DeletePublish"] = DeletePush;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>One page of a list: data {list, pageInfo}; pageInfo {currPage (from 1), pageSize} of the body.</summary>
        private static JObject Page(Request r, IList<JObject> list)
        {
            var info = r.Body["pageInfo"] as JObject;
            int page = Math.Max(1, (int?)info?["currPage"] ?? 1), size = Math.Max(1, (int?)info?["pageSize"] ?? 10);
            return Ok(new JProperty("data", new JObject(
                new JProperty("list", new JArray(list.Skip((page - 1) * size).Take(size).Select(g => g.DeepClone()))),
                new JProperty("pageInfo", new JObject(
                    new JProperty("recordCount", list.Count),
                    new JProperty("totalPage", (list.Count + size - 1) / size))))));
        }

        /// <summary>A guide as a list shows it: the owner's record, with the source and counts for the caller.</summary>
        private JObject GuidanceFor(JObject g, string source)
        {
            var item = (JObject)g.DeepClone();
            item["source"] = source;
            item["pushCount"] = guidancePushes.Count(p => (string)p["guidanceId"] == (string)g["guidanceId"]).ToString();
            item["favtimes"] = guidanceCollects.Count(c => (string)c["guidanceId"] == (string)g["guidanceId"]).ToString();
            return item;
        }

        /// <summary>
        /// type "0": the caller's guides of the chapter (his own and those he collected);
        /// type "1": shared guides by shareType: "4" the ones he shared, "1" his school's, "2" his
        /// area's, "0" the whole platform's. order "2": most collected first, else newest first.
        /// </summary>
        private JObject QueryGuidances(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string me = (string)user["personId"], chapterId = Field(r.Body, "chapterId");
            var school = store.School((string)user["orgId"]);
            lock (guidanceLock)
            {
                List<JObject> list;
                if (Field(r.Body, "type") == "0")
                {
                    list = guidances.Where(g => (string)g["userId"] == me).Select(g => GuidanceFor(g, "0"))
                        .Concat(guidanceCollects.Where(c => (string)c["userId"] == me)
                            .Select(c => new { c, g = guidances.FirstOrDefault(g => (string)g["guidanceId"] == (string)c["guidanceId"]) })
                            .Where(x => x.g != null).Select(x => GuidanceFor(x.g, (string)x.c["source"])))
                        .Where(g => string.IsNullOrEmpty(chapterId) || (string)g["chapterId"] == chapterId).ToList();
                }
                else
                {
                    string shareType = Field(r.Body, "shareType");
                    list = guidances.Where(g => (string)g["isShare"] == "1" && (string.IsNullOrEmpty(chapterId) || (string)g["chapterId"] == chapterId))
                        .Where(g => shareType == "4" ? (string)g["userId"] == me
                                  : shareType == "1" ? (string)g["shareType"] == "1" && (string)g["orgId"] == (string)user["orgId"]
                                  : shareType == "2" ? (string)g["shareType"] == "2" && school != null && (string)g["areaId"] == (string)school["areaCode"]
                                  : (string)g["shareType"] == "3")
                        .Select(g => GuidanceFor(g, "0")).ToList();
                }
                list = (Field(r.Body, "order") == "2"
                    ? list.OrderByDescending(g => int.Parse((string)g["favtimes"]))
                    : list.OrderByDescending(g => (string)g["createDate"], StringComparer.Ordinal)).ToList();
                return Page(r, list);
            }
        }

        /// <summary>精品导学: the chapter's guides shared with the whole platform, most collected first.</summary>
        private JObject ClassicGuidances(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            string chapterId = Field(r.Body, "chapterId");
            lock (guidanceLock)
            {
                return Page(r, guidances.Where(g => (string)g["isShare"] == "1" && (string)g["shareType"] == "3" && (string)g["chapterId"] == chapterId)
                    .Select(g => GuidanceFor(g, "0")).OrderByDescending(g => int.Parse((string)g["favtimes"])).ToList());
            }
        }

        /// <summary>
        /// A new guide {chapterId, chapterName, title, content, needAnswer, answerType, resourceList,
        /// questionList, subject and textbook} or an edit {guidanceId, ...}; with push, classList too.
        /// </summary>
        private JObject SaveGuidance(Request r, bool edit, bool push)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            if (string.IsNullOrWhiteSpace(Field(r.Body, "content"))) return Refuse("000002", "学习任务不能为空");
            if (push && !(r.Body["classList"] is JArray)) return Refuse("000002", "请选择班级");
            lock (guidanceLock)
            {
                JObject g;
                if (edit)
                {
                    g = guidances.FirstOrDefault(x => (string)x["guidanceId"] == Field(r.Body, "guidanceId"));
                    if (g == null || (string)g["userId"] != (string)user["personId"]) return Refuse("000004", "导学不存在");
                }
                else
                {
                    if (string.IsNullOrEmpty(Field(r.Body, "chapterId"))) return Refuse("000002", "请选择章节");
                    var school = store.School((string)user["orgId"]);
                    g = new JObject(
                        new JProperty("guidanceId", Guid.NewGuid().ToString("N")),
                        new JProperty("userId", (string)user["personId"]),
                        new JProperty("userName", (string)user["name"]),
                        new JProperty("orgId", (string)user["orgId"]),
                        new JProperty("orgName", school == null ? "" : (string)school["name"]),
                        new JProperty("areaId", school == null ? "" : (string)school["areaCode"]),
                        new JProperty("createDate", Now()),
                        new JProperty("isShare", "0"),
                        new JProperty("shareType", ""),
                        new JProperty("viewCount", 0));
                    foreach (var key in new[] { "chapterId", "chapterName", "subjectId", "subjectName", "textbookId", "textbookName" })
                        g[key] = Field(r.Body, key);
                    guidances.Add(g);
                }
                foreach (var key in new[] { "title", "content", "needAnswer", "answerType" })
                    g[key] = Field(r.Body, key);
                g["updateDate"] = Now();
                if (r.Body["resourceList"] is JArray || !edit) g["resourceList"] = r.Body["resourceList"]?.DeepClone() ?? new JArray();
                g["checkList"] = new JArray(((r.Body["questionList"] as JArray) ?? new JArray()).Select(q => new JObject(new JProperty("quesId", (string)q["questionId"]))));
                var answer = push ? Push(g, (JArray)r.Body["classList"]) : Ok();
                answer["data"] = GuidanceFor(g, "0");
                return answer;
            }
        }

        /// <summary>Pushes a guide to classes [{classId, className, studentList}], one history entry a class.</summary>
        private JObject Push(JObject g, JArray classList)
        {
            if (classList == null || classList.Count == 0) return Refuse("000002", "请选择班级");
            foreach (var c in classList)
            {
                guidancePushes.Add(new JObject(
                    new JProperty("historyId", Guid.NewGuid().ToString("N")),
                    new JProperty("guidanceId", (string)g["guidanceId"]),
                    new JProperty("classId", (string)c["classId"]),
                    new JProperty("pushedClass", (string)c["className"]),
                    new JProperty("pushDate", Now()),
                    new JProperty("studentList", c["studentList"]?.DeepClone() ?? new JArray())));
            }
            g["studentList"] = new JArray(guidancePushes.Where(p => (string)p["guidanceId"] == (string)g["guidanceId"]).SelectMany(p => p["studentList"]).Select(s => s.DeepClone()));
            g["joinList"] = g["joinList"] ?? new JArray();
            return Ok();
        }

        /// <summary>GetGuidance {guidanceId}: the guide with its resources, exercises and students.</summary>
        private JObject GetGuidance(Request r)
        {
            lock (guidanceLock)
            {
                var g = guidances.FirstOrDefault(x => (string)x["guidanceId"] == Field(r.Body, "guidanceId"));
                return g == null ? Refuse("000004", "导学不存在") : Ok(new JProperty("data", GuidanceFor(g, "0")));
            }
        }

        /// <summary>A call on one guide {guidanceId} of the caller's own.</summary>
        private JObject OwnGuidance(Request r, Func<JObject, JObject> action)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            lock (guidanceLock)
            {
                var g = guidances.FirstOrDefault(x => (string)x["guidanceId"] == Field(r.Body, "guidanceId"));
                if (g == null || (string)g["userId"] != (string)user["personId"]) return Refuse("000004", "导学不存在");
                return action(g);
            }
        }

        /// <summary>Shares with scope "1" school, "2" area or "3" the platform; an update needs a shared guide.</summary>
        private JObject ShareScope(JObject g, string scope, bool update)
        {
            if (scope != "1" && scope != "2" && scope != "3") return Refuse("000002", "分享范围无效");
            if (update != ((string)g["isShare"] == "1")) return Refuse("000002", update ? "导学未分享" : "导学已分享");
            g["isShare"] = "1";
            g["shareType"] = scope;
            g["shareTime"] = Now();
            return Ok();
        }

        private static IEnumerable<string> Ids(JObject body, string name)
        {
            return (body[name] as JArray ?? new JArray()).Select(t => t.Type == JTokenType.Object ? (string)t["guidanceId"] : (string)t);
        }

        /// <summary>Deletes the caller's guides {list:[{guidanceId}]}; a pushed one stays (its pushes are revoked first).</summary>
        private JObject DeleteGuidances(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var ids = Ids(r.Body, "list").ToList();
            lock (guidanceLock)
            {
                var own = guidances.Where(g => ids.Contains((string)g["guidanceId"]) && (string)g["userId"] == (string)user["personId"]).ToList();
                if (own.Count != ids.Count) return Refuse("000004", "导学不存在");
                if (own.Any(g => guidancePushes.Any(p => (string)p["guidanceId"] == (string)g["guidanceId"]))) return Refuse("000002", "已推送的导学不能删除");
                foreach (var g in own) guidances.Remove(g);
                guidanceCollects.RemoveAll(c => ids.Contains((string)c["guidanceId"]));
                return Ok();
            }
        }

        private JObject MoveGuidances(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            if (string.IsNullOrEmpty(Field(r.Body, "chapterId"))) return Refuse("000002", "请选择章节");
            var ids = Ids(r.Body, "list").ToList();
            lock (guidanceLock)
            {
                var own = guidances.Where(g => ids.Contains((string)g["guidanceId"]) && (string)g["userId"] == (string)user["personId"]).ToList();
                if (own.Count != ids.Count) return Refuse("000004", "导学不存在");
                foreach (var g in own)
                {
                    g["chapterId"] = Field(r.Body, "chapterId");
                    g["chapterName"] = Field(r.Body, "chapterName");
                }
                return Ok();
            }
        }

        private JObject CancelShares(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var ids = Ids(r.Body, "ids").ToList();
            lock (guidanceLock)
            {
                var own = guidances.Where(g => ids.Contains((string)g["guidanceId"]) && (string)g["userId"] == (string)user["personId"] && (string)g["isShare"] == "1").ToList();
                if (own.Count == 0) return Refuse("000004", "导学未分享");
                foreach (var g in own)
                {
                    g["isShare"] = "0";
                    g["shareType"] = "";
                }
                return Ok();
            }
        }

        /// <summary>Collects another teacher's shared guide: 000002 when collected already.</summary>
        private JObject CollectGuidance(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string me = (string)user["personId"], id = Field(r.Body, "guidanceId");
            lock (guidanceLock)
            {
                var g = guidances.FirstOrDefault(x => (string)x["guidanceId"] == id && (string)x["isShare"] == "1");
                if (g == null) return Refuse("000004", "导学不存在");
                if ((string)g["userId"] == me) return Refuse("000005", "不能收藏自己的导学");
                if (guidanceCollects.Any(c => (string)c["userId"] == me && (string)c["guidanceId"] == id)) return Refuse("000002", "该导学已收藏过");
                guidanceCollects.Add(new JObject(new JProperty("userId", me), new JProperty("guidanceId", id),
                    new JProperty("source", Field(r.Body, "source") == "2" ? "2" : "1"), new JProperty("collectTime", Now())));
                return Ok();
            }
        }

        private JObject CancelCollects(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var ids = Ids(r.Body, "ids").ToList();
            lock (guidanceLock)
            {
                return guidanceCollects.RemoveAll(c => (string)c["userId"] == (string)user["personId"] && ids.Contains((string)c["guidanceId"])) > 0
                    ? Ok() : Refuse("000004", "未收藏该导学");
            }
        }

        private JObject PushHistory(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            lock (guidanceLock)
            {
                return Page(r, guidancePushes.Where(p => (string)p["guidanceId"] == Field(r.Body, "guidanceId"))
                    .OrderByDescending(p => (string)p["pushDate"], StringComparer.Ordinal).ToList());
            }
        }

        /// <summary>Revokes a push {historyId} of the caller's guide.</summary>
        private JObject DeletePush(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            lock (guidanceLock)
            {
                var p = guidancePushes.FirstOrDefault(x => (string)x["historyId"] == Field(r.Body, "historyId"));
                var g = p == null ? null : guidances.FirstOrDefault(x => (string)x["guidanceId"] == (string)p["guidanceId"]);
                if (g == null || (string)g["userId"] != (string)user["personId"]) return Refuse("000004", "推送记录不存在");
                guidancePushes.Remove(p);
                return Ok();
            }
        }
    }
}
