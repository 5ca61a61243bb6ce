// Part of the stand-in for the platform back end of TeacherAssistant (018): the homework calls of
// HomeworkManager (set, list, days with homework, completion, delete) and the classroom calls of
// ClassroomManager (a recorded classroom uploaded, listed by chapter, its detail, pushed to
// classes and taken back). Homework and classrooms live in memory
// while the server runs, one entry per class it was set for; a student counts as having handed it
// in once an answer of his is recorded (none until a student client answers).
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
        private readonly ConcurrentDictionary<string, JObject> homework = new ConcurrentDictionary<string, JObject>();

        partial void AddHomeworkRoutes()
        {
            routes["HomeworkAddUrl"] = AddHomework;
            routes["HomeWorkListPageNoCmsUrl"] = HomeworkList;
            routes["HomeworkHWTime"] = HomeworkDays;
            routes["HomeworkStudentCompleteUrl"] = HomeworkCompletion;
            routes["HomeworkDeleteUrl"] = DeleteHomework;
            routes["UploadClassroomUrl"] = UploadClassroom;
            routes["QueryMyClassroomListUrl"] = ClassroomList;
            routes["QueryMyClassRoomDetailUrl"] = r => ClassroomCall(r, "id", c => Ok(new JProperty("data", c.DeepClone())));
            routes["PushClassroomUrl"] = r => ClassroomCall(r, "id", c =>
            {
                c["pushStatus"] = "1";
                c["pushTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                return Ok();
            });
            routes["CancelPushClassroomUrl"] = r => ClassroomCall(r, "id", c =>
            {
                c["pushStatus"] = "0";
                return Ok();
            });
        }

        private readonly ConcurrentDictionary<string, JObject> classrooms = new ConcurrentDictionary<string, JObject>();

        /// <summary>A recorded classroom: {classId, classname, chapterId, title, resourceId, classTime, push ...}; answers its id as data.cid.</summary>
        private JObject UploadClassroom(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            if (string.IsNullOrEmpty(Field(r.Body, "chapterId"))) return Refuse("000002", "缺少章节");
            string id = Guid.NewGuid().ToString("N");
            classrooms[id] = new JObject(
                new JProperty("id", id), new JProperty("classId", Field(r.Body, "classId")), new JProperty("className", Field(r.Body, "classname")),
                new JProperty("chapterId", Field(r.Body, "chapterId")), new JProperty("title", Field(r.Body, "title")),
                new JProperty("context", Field(r.Body, "context")), new JProperty("createUserid", (string)user["personId"]),
                new JProperty("creator", (string)user["name"]), new JProperty("classTime", Field(r.Body, "classTime")),
                new JProperty("pushStatus", Field(r.Body, "push") == "1" ? "1" : "0"),
                new JProperty("resList", new JArray()), new JProperty("praiseCount", "0"), new JProperty("viewCount", "0"));
            return Ok(new JProperty("data", new JObject(new JProperty("cid", id))));
        }

        /// <summary>The teacher's classrooms of a chapter, newest first, a page of them (pageInfo.currPage from 1, pageSize 0 = all).</summary>
        private JObject ClassroomList(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var all = classrooms.Values.Where(c => (string)c["createUserid"] == (string)user["personId"] && (string)c["chapterId"] == Field(r.Body, "chapterId"))
                                       .OrderByDescending(c => (string)c["classTime"], StringComparer.Ordinal).ToList();
            var page = r.Body["pageInfo"] as JObject;
            int size = page == null ? 0 : (int?)page["pageSize"] ?? 0;
            int current = Math.Max(1, page == null ? 1 : (int?)page["currPage"] ?? 1);
            var shown = size > 0 ? all.Skip((current - 1) * size).Take(size) : all;
            return Ok(new JProperty("data", new JObject(
                new JProperty("list", new JArray(shown.Select(c => c.DeepClone()))),
                new JProperty("pageInfo", new JObject(new JProperty("recordCount", all.Count),
                    new JProperty("totalPage", size > 0 ? (all.Count + size - 1) / size : 1))))));
        }

        /// <summary>A call on one of the caller's classrooms (by the id in field idField).</summary>
        private JObject ClassroomCall(Request r, string idField, Func<JObject, JObject> action)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            JObject c;
            if (!classrooms.TryGetValue(Field(r.Body, idField) ?? "", out c) || (string)c["createUserid"] != (string)user["personId"])
                return Refuse("000004", "课堂不存在");
            lock (c)
            {
                return action(c);
            }
        }

        /// <summary>The homework of a teacher (by user id) and class, or null.</summary>
        private JObject FindHomework(string userId, string hwId, string classId)
        {
            JObject hw;
            return homework.TryGetValue(hwId + "|" + classId, out hw) && (string)hw["userId"] == userId ? hw : null;
        }

        /// <summary>{userId, hwType, planFinishTime, hwContent, classes:[{classId, className, studentList}], fileResource, resourceIds}</summary>
        private JObject AddHomework(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var classes = r.Body["classes"] as JArray;
            if (classes == null || classes.Count == 0) return Refuse("000002", "请选择班级");
            if (string.IsNullOrWhiteSpace(Field(r.Body, "hwContent")) && r.Body["fileResource"] == null && r.Body["resourceIds"] == null)
                return Refuse("000002", "作业内容不能为空");
            string hwId = Guid.NewGuid().ToString("N");
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            var files = new JArray((r.Body["fileResource"] as JArray ?? new JArray()).Select(f => new JObject(
                new JProperty("resourceId", (string)f["fid"]), new JProperty("fid", (string)f["fid"]),
                new JProperty("fileType", (string)f["fileType"]), new JProperty("resourceOldName", (string)f["resourceOldName"]),
                new JProperty("resourceExt", (string)f["resourceExt"]))));
            foreach (var c in classes)
            {
                homework[hwId + "|" + (string)c["classId"]] = new JObject(
                    new JProperty("hwId", hwId),
                    new JProperty("cId", (string)c["classId"]),
                    new JProperty("className", (string)c["className"]),
                    new JProperty("userId", (string)user["personId"]),
                    new JProperty("hwType", Field(r.Body, "hwType")),
                    new JProperty("hwContent", Field(r.Body, "hwContent")),
                    new JProperty("planFinishTime", Field(r.Body, "planFinishTime")),
                    new JProperty("createTime", now),
                    new JProperty("resourceList", files.DeepClone()),
                    new JProperty("students", c["studentList"] ?? new JArray()),
                    new JProperty("answers", new JArray()));
            }
            return Ok();
        }

        private IEnumerable<JObject> HomeworkOf(JObject user)
        {
            return homework.Values.Where(h => (string)h["userId"] == (string)user["personId"])
                                  .OrderByDescending(h => (string)h["createTime"], StringComparer.Ordinal);
        }

        /// <summary>The teacher's homework set in the month (searchTime, yyyy-MM...) or all, with the number handed in.</summary>
        private JObject HomeworkList(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string month = Field(r.Body, "searchTime");
            month = string.IsNullOrEmpty(month) ? "" : month.Substring(0, Math.Min(7, month.Length));
            var list = HomeworkOf(user).Where(h => ((string)h["createTime"]).StartsWith(month, StringComparison.Ordinal))
                .Select(h =>
                {
                    var item = (JObject)h.DeepClone();
                    item.Remove("students");
                    item.Remove("answers");
                    item["compeletNum"] = ((JArray)h["answers"]).Count.ToString(CultureInfo.InvariantCulture);
                    return item;
                });
            return Ok(new JProperty("data", new JObject(new JProperty("homeWorkes", new JArray(list)))));
        }

        /// <summary>The days (yyyy-MM-dd) on which the teacher set homework.</summary>
        private JObject HomeworkDays(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            return Ok(new JProperty("data", new JArray(HomeworkOf(user).Select(h => ((string)h["createTime"]).Substring(0, 10)).Distinct())));
        }

        /// <summary>The class's students split into those who handed it in (commit) and the others (noCommit).</summary>
        private JObject HomeworkCompletion(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var hw = FindHomework((string)user["personId"], Field(r.Body, "hwId"), Field(r.Body, "cid"));
            if (hw == null) return Refuse("000004", "作业不存在");
            var answered = new HashSet<string>(((JArray)hw["answers"]).Select(a => (string)a["studentId"]));
            Func<JToken, bool, JObject> student = (s, commit) => new JObject(
                new JProperty("sid", (string)s["studentId"]), new JProperty("sName", (string)s["studentName"]),
                new JProperty("isCommit", commit ? "1" : "0"));
            var students = (JArray)hw["students"];
            return Ok(new JProperty("data", new JObject(
                new JProperty("commit", new JArray(students.Where(s => answered.Contains((string)s["studentId"])).Select(s => student(s, true)))),
                new JProperty("noCommit", new JArray(students.Where(s => !answered.Contains((string)s["studentId"])).Select(s => student(s, false)))))));
        }

        private JObject DeleteHomework(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var hw = FindHomework((string)user["personId"], Field(r.Body, "hwId"), Field(r.Body, "cid"));
            JObject removed;
            return hw != null && homework.TryRemove((string)hw["hwId"] + "|" + (string)hw["cId"], out removed) ? Ok() : Refuse("000004", "作业不存在");
        }
    }
}
