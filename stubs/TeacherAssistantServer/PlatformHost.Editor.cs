// Part of the stand-in for the platform back end of TeacherAssistant (018): the courseware
// editor's own calls (024 DAL.NetModel, under WebAPIDomain). The book store's e-books (data
// "ebooks", each naming its textbook of "books") and their chapter trees, the subject tools (data
// "subjectTools") answer in the editor's XML form (root > body > one element per item, the paging
// in body's attributes); the resource library (cloudList) is the resource centre's list in JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        partial void AddEditorRoutes()
        {
            routes["netbk/queryEbook"] = r => Xml(r, Paged(r, store.Section("ebooks").Children<JObject>().Select(Ebook).ToList()));
            routes["netbk/querychapterinfo"] = ChapterInfo;
            routes["netbk/querySubjectToolInfo"] = r => Xml(r, Paged(r, store.Section("subjectTools").Children<JObject>().Select(SubjectTool).ToList()));
            routes["coursecenter_api/cloud/cloudList"] = CloudList;
        }

        /// <summary>Answers XML instead of JSON (the editor's models parse the text).</summary>
        private static JObject Xml(Request r, XElement body)
        {
            r.Bytes = Encoding.UTF8.GetBytes(new XElement("root", body).ToString(SaveOptions.DisableFormatting));
            return null;
        }

        /// <summary>The page asked for (currentpage, pagesize; all when none) in a body with its count.</summary>
        private static XElement Paged(Request r, List<XElement> items)
        {
            int page, size;
            if (!int.TryParse(Field(r.Body, "currentpage"), out page) || page < 1) page = 1;
            if (!int.TryParse(Field(r.Body, "pagesize"), out size) || size < 1) size = Math.Max(items.Count, 1);
            return new XElement("body", new XAttribute("count", items.Count), new XAttribute("currentpage", page),
                new XAttribute("pagesize", size), items.Skip((page - 1) * size).Take(size));
        }

        /// <summary>A stored file's download address (the CMS address hands it out by its fId).</summary>
        private string FileUrl(JToken fid) => BaseAddress + "ResourceDownUrlFormat?fId=" + Uri.EscapeDataString((string)fid ?? "");

        /// <summary>An e-book: its name and subject from its textbook, the file and cover from its fIds.</summary>
        private XElement Ebook(JObject e)
        {
            var book = store.Book((string)e["folderId"]) ?? new JObject();
            return new XElement("ebook",
                new XElement("course_ware_name", (string)book["folderName"]),
                new XElement("course_ware_id", (string)e["courseWareId"]),
                new XElement("grade_name", (string)e["gradeName"]),
                new XElement("grade_id", (string)e["gradeId"]),
                new XElement("version_name", (string)e["versionName"]),
                new XElement("version_id", (string)e["versionId"]),
                new XElement("file_save_path", FileUrl(e["fid"])),
                new XElement("rjs_subject_id", (string)book["subjectId"]),
                new XElement("file_size", (string)e["fileSize"]),
                new XElement("first_page_url", FileUrl(e["coverFid"])),
                new XElement("update_time", (string)e["updateTime"]));
        }

        /// <summary>
        /// The chapter tree of the e-book of grade m1, version versiontype and subject subjectid:
        /// its textbook's chapters nested by chapterPId (the top ones under the book's id, as
        /// ChapterManage links them), with the pages the e-book gives each.
        /// </summary>
        private JObject ChapterInfo(Request r)
        {
            var ebook = store.Section("ebooks").Children<JObject>().FirstOrDefault(e => (string)e["gradeId"] == Field(r.Body, "m1")
                && (string)e["versionId"] == Field(r.Body, "versiontype") && (string)store.Book((string)e["folderId"])?["subjectId"] == Field(r.Body, "subjectid"));
            var book = ebook == null ? null : store.Book((string)ebook["folderId"]);
            if (book == null) return Xml(r, new XElement("body"));
            var chapters = book["chapters"].Children<JObject>().ToList();
            Func<string, IEnumerable<XElement>> children = null;
            children = parent => chapters.Where(c => (string)c["chapterPId"] == parent).Select(c =>
            {
                var pages = ebook["chapterPages"]?[(string)c["chapterId"]] as JArray ?? new JArray(0, 0);
                var below = children((string)c["chapterId"]).ToList();
                return new XElement("chapter", new XAttribute("id", (string)c["chapterId"]), new XAttribute("title", (string)c["chapterTitle"]),
                    new XAttribute("parentid", parent == "0" ? (string)book["folderId"] : parent), new XAttribute("isparent", below.Count > 0 ? "1" : "0"),
                    new XAttribute("start", pages[0]), new XAttribute("end", pages[1]),
                    new XAttribute("showstart", pages[0]), new XAttribute("showend", pages[1]), below);
            });
            var tree = children("0").ToList();
            return Xml(r, new XElement("body", new XElement("book", new XAttribute("id", (string)book["folderId"]),
                new XAttribute("title", (string)book["folderName"]), new XAttribute("pagecount", (string)ebook["pageCount"] ?? "0"),
                new XAttribute("isparent", tree.Count > 0 ? "1" : "0"), tree)));
        }

        private XElement SubjectTool(JObject t)
        {
            return new XElement("subjecttool",
                new XElement("course_ware_author", (string)t["author"]),
                new XElement("course_ware_id", (string)t["courseWareId"]),
                new XElement("course_ware_name", (string)t["courseWareName"]),
                new XElement("first_page_url", FileUrl(t["coverFid"])),
                new XElement("src_source", (string)t["srcSource"]),
                new XElement("file_save_path", FileUrl(t["fid"])),
                new XElement("birth_die_day", (string)t["birthDieDay"]),
                new XElement("course_ware_describe", (string)t["describe"]));
        }

        /// <summary>
        /// The editor's resource library: isShare "0" the caller's own resources, "1" the shared
        /// ones, of chapterId, of the type its className stands for (data "editorResourceClasses")
        /// and with keyWord in the title; asked of the resource centre's list, answered with the page
        /// (currPage, pageSize) and a score of 0 where a resource has none.
        /// </summary>
        private JObject CloudList(Request r)
        {
            var pageInfo = r.Body["pageInfo"] as JObject ?? new JObject();
            r.Body["type"] = Field(r.Body, "isShare");
            r.Body["courseType"] = (string)store.Section("editorResourceClasses")[Field(r.Body, "className") ?? ""];
            r.Body["title"] = Field(r.Body, "keyWord");
            var answer = MyOrSharedResources(r);
            var data = answer["data"] as JObject;
            if (data == null) return answer;
            data["pageInfo"]["currPage"] = (int?)pageInfo["currPage"] ?? 1;
            data["pageInfo"]["pageSize"] = (int?)pageInfo["pageSize"] ?? 10;
            foreach (var item in data["list"].Children<JObject>().Where(i => i["score"] == null))
            {
                item["score"] = 0;
            }
            return answer;
        }
    }
}
