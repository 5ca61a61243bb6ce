// Part of the stand-in for the platform back end of TeacherAssistant (018): the courseware (备课)
// calls of CoursewareManager. The coursewares live in memory for the run of the server: each has
// its creator, chapter, share scope and the file (fId, md5) the client uploaded for it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        private readonly List<JObject> coursewares = new List<JObject>();

        partial void AddCoursewareRoutes()
        {
            routes["QueryMyCoursewareListUrl"] = CoursewareList;
            routes["GetDemoCourseware"] = r => SessionOrUser(r) == null ? Refuse("000003", "会话已失效")
                : Ok(new JProperty("data", new JObject(new JProperty("list", new JArray()),
                    new JProperty("pageInfo", new JObject(new JProperty("recordCount", 0), new JProperty("totalPage", 0))))));
            routes["addOrModifyPreparation"] = SaveCourseware;
            routes["addCMSFileToCourse"] = r => WithCourseware(r, "id", c => { c["resId"] = Field(r.Body, "fileId"); c["md5"] = Field(r.Body, "md5"); c["fileSize"] = (long?)r.Body["fileSize"] ?? 0; c["fileExt"] = Field(r.Body, "fileExt"); Touch(c); });
            routes["GetFileResourceTime"] = r =>
            {
                var c = Courseware(Field(r.Body, "id"));
                return c == null ? Refuse("000004", "课件不存在") : Ok(new JProperty("data", new JObject(new JProperty("createTime", c["timestamp"]))));
            };
            routes["DeleteCoursewareUrl"] = r => WithCourseware(r, "id", c => coursewares.Remove(c));
            routes["MoveCoursewareUrl"] = r => WithCourseware(r, "id", c => c["chapterId"] = Field(r.Body, "chapterId"));
            routes["UpdateCoursewareTitleUrl"] = r => WithCourseware(r, "perresId", c => { c["title"] = Field(r.Body, "title"); c["intro"] = Field(r.Body, "intro"); });
            routes["ShareCoursewareUrl"] = r => WithCourseware(r, "id", c => { c["isShare"] = "1"; c["shareType"] = Field(r.Body, "shareType"); });
            routes["AddViewCountUrl"] = r => WithCourseware(r, "perresId", c => c["previewTimes"] = ((int?)c["previewTimes"] ?? 0) + 1);
            routes["CollectionCoursewareUrl"] = Collect;
            routes["CollectionClassicalCoursewareUrl"] = Collect;
        }

        private JObject Courseware(string id)
        {
            lock (coursewares) return coursewares.FirstOrDefault(c => (string)c["id"] == id || (string)c["perresId"] == id);
        }

        private static void Touch(JObject c)
        {
            c["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            c["updateDate"] = c["timestamp"];
        }

        /// <summary>Runs change on the courseware the body names (by idField) for a signed-in user.</summary>
        private JObject WithCourseware(Request r, string idField, Action<JObject> change)
        {
            if (SessionOrUser(r) == null) return Refuse("000003", "会话已失效");
            lock (coursewares)
            {
                var c = Courseware(Field(r.Body, idField));
                if (c == null) return Refuse("000004", "课件不存在");
                change(c);
            }
            return Ok();
        }

        /// <summary>
        /// The chapter's coursewares: type "1" the shared ones (of the scope asked), "3" the
        /// classic ones, else the caller's own; one page of them.
        /// </summary>
        private JObject CoursewareList(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string type = Field(r.Body, "type"), chapterId = Field(r.Body, "chapterId"), shareType = Field(r.Body, "shareType");
            var pageInfo = r.Body["pageInfo"] as JObject;
            int page = Math.Max(1, (int?)pageInfo?["currPage"] ?? 1), size = Math.Max(1, (int?)pageInfo?["pageSize"] ?? 10);
            List<JObject> found;
            lock (coursewares)
            {
                found = coursewares.Where(c => (string)c["chapterId"] == chapterId && (
                        type == "1" ? (string)c["isShare"] == "1" && (string.IsNullOrEmpty(shareType) || (string)c["shareType"] == shareType)
                        : type == "3" ? (string)c["classic"] == "1"
                        : (string)c["creatorId"] == (string)user["personId"]))
                    .Select(c => (JObject)c.DeepClone()).ToList();
            }
            return Ok(new JProperty("data", new JObject(
                new JProperty("list", new JArray(found.Skip((page - 1) * size).Take(size))),
                new JProperty("pageInfo", new JObject(new JProperty("recordCount", found.Count), new JProperty("totalPage", (found.Count + size - 1) / size))))));
        }

        /// <summary>Adds a courseware (no id) or changes the caller's one; answers its id and time.</summary>
        private JObject SaveCourseware(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            JObject c;
            lock (coursewares)
            {
                string id = Field(r.Body, "id");
                c = id == null ? null : Courseware(id);
                if (c == null)
                {
                    c = new JObject(new JProperty("id", id ?? Guid.NewGuid().ToString("N")), new JProperty("createTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    c["perresId"] = c["id"];
                    c["uploadTime"] = c["createTime"];
                    coursewares.Add(c);
                }
                else if ((string)c["creatorId"] != (string)user["personId"])
                {
                    return Refuse("000005", "不能修改他人的课件");
                }
                foreach (var name in new[] { "title", "intro", "creatorName", "sectionId", "sectionName", "chapterId", "chapterName", "subjectId", "subjectName", "textbookId", "textbookName", "orgId", "orgName", "areaId", "fileExt" })
                {
                    if (r.Body[name] != null) c[name] = r.Body[name];
                }
                c["fileSize"] = (long?)r.Body["fileSize"] ?? 0;
                c["resId"] = Field(r.Body, "fId");
                c["creatorId"] = (string)user["personId"];
                c["source"] = "0";
                Touch(c);
            }
            return Ok(new JProperty("data", new JObject(new JProperty("id", c["id"]), new JProperty("perresId", c["perresId"]), new JProperty("createTime", c["createTime"]))));
        }

        /// <summary>A copy of the courseware for the caller ("data": its id); 000002 when collected before.</summary>
        private JObject Collect(Request r)
        {
            var user = SessionOrUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string userId = (string)user["personId"];
            lock (coursewares)
            {
                var c = Courseware(Field(r.Body, "id"));
                if (c == null) return Refuse("000001", "课件不存在");
                if (coursewares.Any(x => (string)x["creatorId"] == userId && (string)x["collectedFrom"] == (string)c["id"]))
                    return Refuse("000002", "已收藏");
                var copy = (JObject)c.DeepClone();
                copy["id"] = copy["perresId"] = Guid.NewGuid().ToString("N");
                copy["creatorId"] = userId;
                copy["collectedFrom"] = c["id"];
                copy["source"] = Field(r.Body, "source") ?? "2";
                copy["isShare"] = "0";
                copy["classic"] = "0";
                coursewares.Add(copy);
                c["favTimes"] = ((int?)c["favTimes"] ?? 0) + 1;
                return Ok(new JProperty("data", (string)copy["id"]));
            }
        }
    }
}
