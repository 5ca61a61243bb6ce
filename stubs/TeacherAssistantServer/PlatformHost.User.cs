// Part of the stand-in for the platform back end of TeacherAssistant (018): the teacher's personal
// centre (what he collected and shared: the guides and coursewares of PlatformHost.PreLearning.cs
// and .Courseware.cs, the resources kept here; taking them back),
// the client's usage records, the tasks they fulfil (a daily sign-in) and claiming a task's points.
// All of it lives in memory while the server runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        /// <summary>The sign-in task: done by a login record of the day, claimed once a day.</summary>
        private const string SignInTaskId = "T001";
        private const int SignInCredit = 5;

        /// <summary>The resources a user collected or shared, by "userId|kind".</summary>
        private readonly ConcurrentDictionary<string, List<JObject>> personal = new ConcurrentDictionary<string, List<JObject>>();

        /// <summary>The client's usage records: {userId, eventCode, sourceType, time}.</summary>
        private readonly List<JObject> usage = new List<JObject>();

        /// <summary>Claimed tasks, "userId|taskId|day".</summary>
        private readonly ConcurrentDictionary<string, bool> claimed = new ConcurrentDictionary<string, bool>();

        partial void AddUserRoutes()
        {
            // the personal centre: the guides and coursewares of their parts, the resources kept here
            AddIfMissing("GetMyCollectGuidance", CollectedGuidances);
            AddIfMissing("GetmyShareGuidanceUrl", SharedGuidances);
            AddIfMissing("GetMySharePreparationUrl", SharedCoursewares);
            AddIfMissing("CancelSharePreparationUrl", CancelCoursewareShare);
            AddIfMissing("GetMyCloudCollectUrl", r => PersonalPage(r, "resCollect"));
            AddIfMissing("GetMyCloudShareUrl", r => PersonalPage(r, "resShare"));
            AddIfMissing("CancleMyCloudCollectUrl", r => TakeBack(r, "resCollect", Field(r.Body, "courseId")));
            AddIfMissing("CancleMyCloudShareUrl", r => TakeBack(r, "resShare", Field(r.Body, "courseId")));
            AddIfMissing("CollectResourceUrl", r => Remember(r, "resCollect", "userName", "chapterId"));
            AddIfMissing("ShareResourceUrl", r => Remember(r, "resShare", "resType"));
            // usage records (each login sends one), the tasks and their points
            routes["UserBehaviorAdd"] = RecordUsage;
            routes["score/tasks"] = Tasks;
            routes["score/receive"] = ReceiveReward;
        }

        private void AddIfMissing(string key, Func<Request, JObject> handler)
        {
            if (!routes.ContainsKey(key)) routes[key] = handler;
        }

        /// <summary>One page of items, as {list, pageInfo}.</summary>
        private static JObject PageOf(Request r, IList<JObject> items)
        {
            var pageInfo = r.Body["pageInfo"] as JObject;
            int page = Math.Max(1, pageInfo == null ? 1 : (int?)pageInfo["currPage"] ?? 1);
            int size = Math.Max(1, pageInfo == null ? 20 : (int?)pageInfo["pageSize"] ?? 20);
            return Ok(new JProperty("data", new JObject(
                new JProperty("list", new JArray(items.Skip((page - 1) * size).Take(size).Select(i => i.DeepClone()))),
                new JProperty("pageInfo", new JObject(new JProperty("recordCount", items.Count),
                    new JProperty("totalPage", (items.Count + size - 1) / size))))));
        }

        /// <summary>The guides the caller collected (the guide as it is now, newest collect first).</summary>
        private JObject CollectedGuidances(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            lock (guidanceLock)
            {
                return PageOf(r, guidanceCollects.Where(c => (string)c["userId"] == (string)user["personId"]).Reverse()
                    .Select(c => guidances.FirstOrDefault(g => (string)g["guidanceId"] == (string)c["guidanceId"]))
                    .Where(g => g != null).ToList());
            }
        }

        /// <summary>The caller's own guides he shares.</summary>
        private JObject SharedGuidances(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            lock (guidanceLock)
            {
                return PageOf(r, guidances.Where(g => (string)g["userId"] == (string)user["personId"] && (string)g["isShare"] == "1").Reverse().ToList());
            }
        }

        /// <summary>The caller's coursewares he shares; a share is known by the courseware's id.</summary>
        private JObject SharedCoursewares(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            lock (coursewares)
            {
                return PageOf(r, coursewares.Where(c => (string)c["creatorId"] == (string)user["personId"] && (string)c["isShare"] == "1")
                    .Select(c => { var copy = (JObject)c.DeepClone(); copy["shareId"] = c["id"]; return copy; }).ToList());
            }
        }

        private JObject CancelCoursewareShare(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            lock (coursewares)
            {
                var c = coursewares.FirstOrDefault(x => (string)x["id"] == Field(r.Body, "shareId") &&
                                                        (string)x["creatorId"] == (string)user["personId"] && (string)x["isShare"] == "1");
                if (c == null) return Refuse("000004", "课件未分享");
                c["isShare"] = "0";
                c["shareType"] = "";
                return Ok();
            }
        }

        private List<JObject> Personal(JObject user, string kind)
        {
            return personal.GetOrAdd((string)user["personId"] + "|" + kind, k => new List<JObject>());
        }

        /// <summary>A resource collected or shared: kept (once) under its courseId with the fields sent.</summary>
        private JObject Remember(Request r, string kind, params string[] fields)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string id = Field(r.Body, "courseId");
            if (string.IsNullOrEmpty(id)) return Refuse("000002", "缺少courseId");
            var list = Personal(user, kind);
            lock (list)
            {
                if (list.Any(i => (string)i["courseId"] == id)) return Refuse("000002", "已存在");
                var item = new JObject(new JProperty("courseId", id),
                    new JProperty("sharedId", kind == "resShare" ? Guid.NewGuid().ToString("N") : null),
                    new JProperty("createTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
                foreach (var f in fields) item[f] = Field(r.Body, f);
                list.Add(item);
            }
            return Ok();
        }

        /// <summary>One page of the caller's collected or shared resources, newest first.</summary>
        private JObject PersonalPage(Request r, string kind)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var list = Personal(user, kind);
            lock (list) return PageOf(r, list.AsEnumerable().Reverse().ToList());
        }

        /// <summary>Takes a resource back; refused when it is not in the list.</summary>
        private JObject TakeBack(Request r, string kind, string courseId)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var list = Personal(user, kind);
            int removed;
            lock (list) removed = list.RemoveAll(i => (string)i["courseId"] == courseId);
            return removed == 0 ? Refuse("000004", "记录不存在") : Ok();
        }

        /// <summary>A usage record of the client: {event_code, user_id, source_type?}.</summary>
        private JObject RecordUsage(Request r)
        {
            string userId = Field(r.Body, "user_id");
            if (string.IsNullOrEmpty(userId) || store.UserById(userId) == null) return Refuse("000003", "用户不存在");
            lock (usage)
            {
                usage.Add(new JObject(new JProperty("userId", userId), new JProperty("eventCode", Field(r.Body, "event_code")),
                    new JProperty("sourceType", Field(r.Body, "source_type")), new JProperty("time", DateTime.Now)));
            }
            return Ok();
        }

        /// <summary>The uses recorded for a user on a day (all users when userId is null).</summary>
        private List<JObject> Uses(Func<JObject, bool> which)
        {
            lock (usage) return usage.Where(which).ToList();
        }

        /// <summary>The sign-in task: status 1 signed in today and not claimed, 2 still to do, 3 claimed.</summary>
        private string SignInStatus(string userId)
        {
            string day = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (claimed.ContainsKey(userId + "|" + SignInTaskId + "|" + day)) return "3";
            bool signedIn = Uses(u => (string)u["userId"] == userId && ((DateTime)u["time"]).Date == DateTime.Today).Count > 0;
            return signedIn ? "1" : "2";
        }

        private JObject Tasks(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            string status = SignInStatus((string)user["personId"]);
            return Ok(new JProperty("data", new JArray(new JObject(
                new JProperty("taskid", SignInTaskId), new JProperty("name", "每日登录"), new JProperty("cycle", "1"),
                new JProperty("completenum", status == "2" ? "0" : "1"), new JProperty("runnumber", "1"),
                new JProperty("credit", SignInCredit.ToString(CultureInfo.InvariantCulture)),
                new JProperty("experience", SignInCredit.ToString(CultureInfo.InvariantCulture)),
                new JProperty("status", status)))));
        }

        /// <summary>Claims a done task's points: they go to the user's credit and experience.</summary>
        private JObject ReceiveReward(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "用户不存在");
            string userId = (string)user["personId"];
            if (Field(r.Body, "taskid") != SignInTaskId) return new JObject(new JProperty("result", "000002"), new JProperty("message", "任务不存在"));
            string status = SignInStatus(userId);
            if (status != "1")
                return new JObject(new JProperty("result", "000006"), new JProperty("message", status == "3" ? "今日已领取" : "任务未完成"));
            if (!claimed.TryAdd(userId + "|" + SignInTaskId + "|" + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), true))
                return new JObject(new JProperty("result", "000006"), new JProperty("message", "今日已领取"));
            lock (user)
            {
                user["credit"] = (int)user["credit"] + SignInCredit;
                user["experience"] = (int)user["experience"] + SignInCredit;
            }
            return new JObject(new JProperty("result", "000000"), new JProperty("message", "领取成功"),
                new JProperty("credit", SignInCredit.ToString(CultureInfo.InvariantCulture)), new JProperty("credit_language", "积分+" + SignInCredit),
                new JProperty("experience", SignInCredit.ToString(CultureInfo.InvariantCulture)), new JProperty("experience_language", "经验+" + SignInCredit));
        }
    }
}
