// Part of the stand-in for the platform back end of TeacherAssistant (018): the resource centre
// (PreResourceManager's calls): my, shared (and 集备), classic and educational cloud resources from
// data/platform.json "resources", paged and filtered as the lists ask; collecting, counting,
// uploading, moving, deleting and unsharing change them for the run; the previewer asks whether
// one may be previewed or downloaded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        private readonly object resourceLock = new object();
        private int resourceSeq;

        partial void AddResourceRoutes()
        {
            routes["QueryResourceTypeUrl"] = r => SessionUser(r) == null ? Refuse("000003", "会话已失效")
                : Ok(new JProperty("data", store.ResourceTypes.DeepClone()));
            routes["QueryMyResourceListUrl"] = MyOrSharedResources;
            routes["QuerySHMyResourceListUrl"] = r => CatalogResources(r, "classic", false);
            routes["QueryEduCloudResListUrl"] = r => CatalogResources(r, "edu", false);
            routes["QueryMyPushClassicResourceListUrl"] = r => CatalogResources(r, "classic", true);
            routes["QueryMyPushEduResourceListUrl"] = r => CatalogResources(r, "edu", true);
            routes["CollectResourceUrl"] = r => CollectResource(r, false);
            routes["CollectionResDownUrl"] = r => CollectResource(r, true);
            routes["AddResourceViewCountUrl"] = r => Count(r, Resource(res => HasResId(res, Field(r.Body, "resId"))), "viewCount");
            routes["AddClassicResourceViewCountUrl"] = r => Count(r, Resource(res => (string)res["productCode"] == r.Rest), "viewCount");
            routes["AddClassicResDownCountUrl"] = r => Count(r, Resource(res => (string)res["courseId"] == Field(r.Body, "downId")), "downCount");
            routes["DeleteResourceUrl"] = r => ChangeOwn(r, (user, res) => store.Resources.Remove(res));
            routes["MoveResourceUrl"] = r => ChangeOwn(r, (user, res) => res["chapterId"] = Field(r.Body, "chapterId"));
            routes["CancleMyCloudShareUrl"] = r => ChangeOwn(r, (user, res) => { res["isShare"] = 0; res.Remove("sharedId"); });
            routes["UpdateResourceTypeUrl"] = r => UpdateResource(r, res => res["classfiitonId"] = Field(r.Body, "classfiitonId"));
            routes["UpdateResourceTitleUrl"] = r => UpdateResource(r, res => res["title"] = Field(r.Body, "name"));
            routes["UploadResourceUrl"] = r => UploadResource(r, false);
            routes["UploadJiBeiResourceUrl"] = r => UploadResource(r, true);
            routes["EditResourceUrl"] = EditResource;
            // the previewer's checks (CMSDomain): CanPreview?resId=, CanDownload?resId=
            routes["CanPreview"] = r => MayOpen(r, "canPreview");
            routes["CanDownload"] = r => MayOpen(r, "canDownload");
        }

        private static bool HasResId(JObject res, string resId) =>
            (string)res["resId"] == resId || ((res["resIdList"] as JArray) ?? new JArray()).Any(id => (string)id == resId);

        /// <summary>
        /// Whether the resource of a resource id (or fid) may be previewed or downloaded: every
        /// resource held here may (what "1"), the educational cloud's through the H5 player
        /// (isH5 "1"); an unknown one is refused, the reason in resultDesc as the previewer reads it.
        /// </summary>
        private JObject MayOpen(Request r, string what)
        {
            string id = r.Query["resId"];
            var res = Resource(x => HasResId(x, id) || (string)x["fid"] == id);
            if (res == null) return new JObject(new JProperty("result", "000004"), new JProperty("resultDesc", "资源不存在"));
            return new JObject(new JProperty("result", "000000"), new JProperty("resultDesc", "成功"), new JProperty("data", new JObject(
                new JProperty(what, "1"), new JProperty("isH5", (string)res["kind"] == "edu" ? "1" : "0"))));
        }

        /// <summary>The owner of a resource: who collected the copy, else who uploaded it.</summary>
        private static string Owner(JObject res) => (string)res["ownerId"] ?? (string)res["creatorId"];

        private JObject Resource(Func<JObject, bool> match)
        {
            lock (resourceLock) return store.Resources.Children<JObject>().FirstOrDefault(match);
        }

        /// <summary>One page of items: data.list and data.pageInfo (recordCount, totalPage).</summary>
        private static JObject Page(List<JObject> items, int page, int size)
        {
            if (page < 1) page = 1;
            if (size < 1) size = 10;
            var list = items.Skip((page - 1) * size).Take(size).Select(res =>
            {
                var item = (JObject)res.DeepClone();
                item.Remove("kind");
                item.Remove("format");
                item.Remove("ownerId");
                item.Remove("originId");
                return item;
            });
            return new JObject(new JProperty("list", new JArray(list)),
                new JProperty("pageInfo", new JObject(new JProperty("recordCount", items.Count),
                    new JProperty("totalPage", (items.Count + size - 1) / size))));
        }

        /// <summary>Format ("0" or none: all), chapter, type and title/keyword filters.</summary>
        private static bool Matches(JObject res, string chapterId, string format, string typeId, string title)
        {
            return (string.IsNullOrEmpty(chapterId) || (string)res["chapterId"] == chapterId)
                && (string.IsNullOrEmpty(format) || format == "0" || (string)res["format"] == format)
                && (string.IsNullOrEmpty(typeId) || (string)res["classfiitonId"] == typeId)
                && (string.IsNullOrEmpty(title) || ((string)res["title"] ?? "").Contains(title));
        }

        private bool CollectedBy(string userId, string courseId)
        {
            return store.Resources.Children<JObject>().Any(c => (string)c["originId"] == courseId && (string)c["ownerId"] == userId);
        }

        /// <summary>
        /// type "0": the user's own and collected resources (newest first); type "1": shared ones —
        /// shareType "0" the user's shares, "1" the school's 集备 resources, "7"/"8" the school's
        /// shared resources, others every shared resource — sorted by order (1 time, 2 downloads,
        /// 3 views, 4 collections), without what the user collected when ignoreCollect is "1".
        /// </summary>
        private JObject MyOrSharedResources(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string userId = (string)user["personId"];
            var body = r.Body;
            var pageInfo = body["pageInfo"] as JObject ?? new JObject();
            List<JObject> items;
            lock (resourceLock)
            {
                var mine = store.Resources.Children<JObject>().Where(res => (string)res["kind"] == "my"
                    && Matches(res, Field(body, "chapterId"), Field(body, "from"), Field(body, "courseType"), Field(body, "title")));
                if (Field(body, "type") == "1")
                {
                    string shareType = Field(body, "shareType");
                    string orgId = Field(body, "orgId");
                    mine = mine.Where(res => (int?)res["isShare"] == 1 && res["ownerId"] == null);
                    if (shareType == "0") mine = mine.Where(res => (string)res["creatorId"] == userId);
                    else if (shareType == "1") mine = mine.Where(res => (string)res["shareType"] == "1" && OrgOf((string)res["creatorId"]) == orgId);
                    else if (shareType == "7" || shareType == "8") mine = mine.Where(res => (string)res["shareType"] != "1" && OrgOf((string)res["creatorId"]) == orgId);
                    else mine = mine.Where(res => (string)res["shareType"] != "1");
                    if (Field(body, "ignoreCollect") == "1") mine = mine.Where(res => !CollectedBy(userId, (string)res["courseId"]));
                    string key = Field(body, "order") == "2" ? "downCount" : Field(body, "order") == "3" ? "viewCount" : Field(body, "order") == "4" ? "collectedCount" : null;
                    items = (key == null ? mine.OrderByDescending(res => (string)res["createTime"]) : mine.OrderByDescending(res => (int?)res[key] ?? 0)).ToList();
                }
                else
                {
                    items = mine.Where(res => Owner(res) == userId).OrderByDescending(res => (string)res["createTime"]).ToList();
                }
            }
            var data = Page(items, (int?)pageInfo["currPage"] ?? 1, (int?)pageInfo["pageSize"] ?? 10);
            data.Add("registerActivity", "0");
            return Ok(new JProperty("data", data));
        }

        private string OrgOf(string personId)
        {
            var person = store.UserById(personId);
            return person == null ? null : (string)person["orgId"];
        }

        /// <summary>
        /// Classic or educational cloud resources of query.chapterId, filtered by query.resType
        /// (format), classificationId and keyword, ordered by query.orderBy (5/15 collections and
        /// views, 10/25 downloads, 20 newest); pushed ones: the chapter's most viewed.
        /// </summary>
        private JObject CatalogResources(Request r, string kind, bool pushed)
        {
            if (SessionUser(r) == null && SessionOrUser(r) == null) return Refuse("000003", "会话已失效");
            var query = r.Body["query"] as JObject ?? new JObject();
            var page = r.Body["page"] as JObject ?? new JObject();
            string order = pushed ? "15" : (string)query["orderBy"];
            List<JObject> items;
            lock (resourceLock)
            {
                var found = store.Resources.Children<JObject>().Where(res => (string)res["kind"] == kind
                    && Matches(res, (string)query["chapterId"], pushed ? null : (string)query["resType"], pushed ? null : (string)query["classificationId"], pushed ? null : (string)query["keyword"]));
                string key = order == "5" ? "collectedCount" : order == "15" ? "viewCount" : order == "10" || order == "25" ? "downCount" : null;
                items = (key == null ? found.OrderByDescending(res => (string)res["createTime"]) : found.OrderByDescending(res => (int?)res[key] ?? 0)).ToList();
            }
            var data = Page(items, (int?)page["curPage"] ?? 1, (int?)page["numPerPage"] ?? 10);
            if (kind == "edu")
            {
                data.Add("canPreview", "1");
                data.Add("previewUrl", BaseAddress + "ResourceH5PlayUrl");
                data.Add("addViewCount", BaseAddress + "AddClassicResourceViewCountUrl");
            }
            return Ok(new JProperty("data", data));
        }

        /// <summary>
        /// Collects into the user's resources (type "1": a share by its share id, "2"/"3": a classic
        /// or cloud resource by its id, "0": the user's own, nothing to copy). Answers the copy's
        /// courseId; "000002" when already collected (a download, isLocal "1", gets the copy again),
        /// "000001" when there is nothing to collect.
        /// </summary>
        private JObject CollectResource(Request r, bool download)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string userId = (string)user["personId"];
            string id = Field(r.Body, "id"), type = Field(r.Body, "type");
            lock (resourceLock)
            {
                var res = store.Resources.Children<JObject>().FirstOrDefault(x => type == "1" ? (string)x["sharedId"] == id && (int?)x["isShare"] == 1
                    : (string)x["courseId"] == id || (string)x["resId"] == id || ((x["resIdList"] as JArray) ?? new JArray()).Any(v => (string)v == id));
                if (res == null) return Refuse("000001", "收藏失败");
                if (download) res["downCount"] = ((int?)res["downCount"] ?? 0) + 1;
                if (type == "0" || Owner(res) == userId) return Ok(new JProperty("data", new JObject(new JProperty("courseId", (string)res["courseId"]))));
                var copy = store.Resources.Children<JObject>().FirstOrDefault(c => (string)c["originId"] == (string)res["courseId"] && (string)c["ownerId"] == userId);
                if (copy != null)
                {
                    return download && Field(r.Body, "isLocal") == "1"
                        ? Ok(new JProperty("data", new JObject(new JProperty("courseId", (string)copy["courseId"]))))
                        : Refuse("000002", "该资源已收藏过");
                }
                copy = (JObject)res.DeepClone();
                copy["kind"] = "my";
                copy["originId"] = res["courseId"];
                copy["courseId"] = "M" + Interlocked.Increment(ref resourceSeq);
                copy["ownerId"] = userId;
                copy["source"] = type;
                copy["isShare"] = 0;
                copy["chapterId"] = Field(r.Body, "chapterId") ?? (string)res["chapterId"];
                copy["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                copy.Remove("sharedId");
                store.Resources.Add(copy);
                res["collectedCount"] = ((int?)res["collectedCount"] ?? 0) + 1;
                return Ok(new JProperty("data", new JObject(new JProperty("courseId", (string)copy["courseId"]))));
            }
        }

        private JObject Count(Request r, JObject res, string counter)
        {
            if (res == null) return Refuse("000004", "资源不存在");
            lock (resourceLock) res[counter] = ((int?)res[counter] ?? 0) + 1;
            return Ok();
        }

        /// <summary>Applies change to each of the user's resources named in list[].courseId (or courseId).</summary>
        private JObject ChangeOwn(Request r, Action<string, JObject> change)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            string userId = (string)user["personId"];
            var ids = (r.Body["list"] as JArray ?? new JArray(new JObject(new JProperty("courseId", Field(r.Body, "courseId")))))
                .Select(x => (string)x["courseId"]).ToList();
            lock (resourceLock)
            {
                var own = store.Resources.Children<JObject>().Where(res => ids.Contains((string)res["courseId"]) && Owner(res) == userId).ToList();
                if (own.Count == 0) return Refuse("000004", "资源不存在");
                own.ForEach(res => change(userId, res));
            }
            return Ok();
        }

        private JObject UpdateResource(Request r, Action<JObject> change)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            var res = Resource(x => (string)x["resId"] == Field(r.Body, "resId"));
            if (res == null) return Refuse("000004", "资源不存在");
            lock (resourceLock) change(res);
            return Ok();
        }

        /// <summary>A new resource of the user in courseChapterId; 集备 uploads are shared to the school at once.</summary>
        private JObject UploadResource(Request r, bool jiBei)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            int seq = Interlocked.Increment(ref resourceSeq);
            string ext = Field(r.Body, "fileExt") ?? "";
            var res = new JObject(
                new JProperty("kind", "my"), new JProperty("courseId", "U" + seq), new JProperty("resId", "URS" + seq),
                new JProperty("fid", Field(r.Body, "fId")), new JProperty("title", Field(r.Body, "title")),
                new JProperty("intro", Field(r.Body, "intro")), new JProperty("fileExt", ext),
                new JProperty("format", Format(ext)), new JProperty("fileSize", Field(r.Body, "fileSize")),
                new JProperty("fileLength", (long?)r.Body["fileLength"] ?? 0), new JProperty("md5", Field(r.Body, "md5")),
                new JProperty("thumbnailUrl", Field(r.Body, "thumbnailUrl")), new JProperty("chapterId", Field(r.Body, "courseChapterId")),
                new JProperty("classfiitonId", Field(r.Body, "classfiitonTypeId")), new JProperty("creatorId", (string)user["personId"]),
                new JProperty("creatorName", (string)user["name"]), new JProperty("createTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new JProperty("source", "0"), new JProperty("isShare", jiBei ? 1 : 0),
                new JProperty("downCount", 0), new JProperty("collectedCount", 0), new JProperty("viewCount", 0));
            if (jiBei)
            {
                res["shareType"] = "1";
                res["sharedId"] = "SHU" + seq;
            }
            lock (resourceLock) store.Resources.Add(res);
            return Ok(new JProperty("data", new JObject(new JProperty("courseId", "U" + seq), new JProperty("resId", "URS" + seq))));
        }

        /// <summary>The uploaded replacement of a resource's file (its courseId), title and type.</summary>
        private JObject EditResource(Request r)
        {
            var user = SessionUser(r);
            if (user == null) return Refuse("000003", "会话已失效");
            var res = Resource(x => (string)x["courseId"] == Field(r.Body, "courseId") && Owner(x) == (string)user["personId"]);
            if (res == null) return Refuse("000004", "资源不存在");
            lock (resourceLock)
            {
                foreach (var name in new[] { "title", "intro", "fileSize", "md5", "thumbnailUrl" })
                {
                    if (Field(r.Body, name) != null) res[name] = Field(r.Body, name);
                }
                res["fid"] = Field(r.Body, "fId") ?? (string)res["fid"];
                res["fileExt"] = Field(r.Body, "fileExt") ?? (string)res["fileExt"];
                res["format"] = Format((string)res["fileExt"]);
                res["fileLength"] = (long?)r.Body["fileLength"] ?? (long?)res["fileLength"] ?? 0;
                if (Field(r.Body, "classfiitonTypeId") != null) res["classfiitonId"] = Field(r.Body, "classfiitonTypeId");
            }
            return Ok(new JProperty("data", new JObject(new JProperty("courseId", (string)res["courseId"]), new JProperty("resId", (string)res["resId"]))));
        }

        /// <summary>The format key of an extension, as the client files it (GetResFormatByExt).</summary>
        private static string Format(string ext)
        {
            switch ((ext ?? "").Trim('.').ToLowerInvariant())
            {
                case "doc": case "docx": case "wps": case "txt": case "rtf": case "pdf":
                case "ppt": case "pptx": case "xls": case "xlsx": case "edux": return "1";
                case "jpg": case "jpeg": case "png": case "bmp": case "gif": return "2";
                case "mp4": case "avi": case "wmv": case "flv": case "mov": case "mkv": return "3";
                case "mp3": case "wav": case "wma": case "aac": return "4";
                case "zip": case "rar": case "7z": return "5";
                case "html": case "htm": return "6";
                case "swf": return "7";
                default: return "8";
            }
        }
    }
}
