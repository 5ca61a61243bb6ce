// Part of the stand-in for the platform back end of TeacherAssistant (018): the file transfers.
// Uploads (Uploader's UploadFileUrl; CoursewareUploader's and the classroom uploaders' create-fid,
// resume and unfinished-files calls) are kept in data/files/<fid>, with <fid>.json (fileid,
// fileSize, md5, fileNameLocal, creatorId). A part is appended when the filePos it is sent from is
// where the stored file ends; every answer gives the position the server holds (data.fileid,
// data.filePos), from which the client goes on, so a broken upload resumes there. Downloads
// (resources, courseware packages) answer a complete stored file by its fId, from the start of a
// Range when one is asked; the manifest calls answer the package's imsmanifest.xml.manifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        /// <summary>The password the client packs coursewares with (CoursewareSyncWorker.ZipPassword).</summary>
        private const string PackagePassword = "ZIP_PASSWORD_PLACEHOLDER";

        private readonly object fileLock = new object();

        partial void AddFileRoutes()
        {
            routes["UploadFileUrl"] = UploadPart;
            routes["preparationFileResumeNew"] = UploadPart;
            routes["ClassroomFileResume"] = UploadPart;
            routes["ClassroomVideoFileResume"] = UploadPart;
            routes["preparationCreateFidNew"] = CreateFid;
            routes["ClassroomCreate"] = CreateFid;
            routes["queryFileLogger"] = UploadedFiles;
            routes["QueryClassRoomFileLogger"] = UploadedFiles;
            routes["DownResourceUrl"] = r => Download(r, false);
            routes["DownCoursewareUrl"] = r => Download(r, false);
            routes["SyncDownLoadManiFestUrl"] = r => Download(r, true);
            routes["SyncDownLoadManiFestUrlNew"] = r => Download(r, true);
            // the CMS address (ResourceDownUrlFormat) hands a stored file out by its fId alone
            routes["ResourceDownUrlFormat"] = r => Download(r, false, false);
        }

        private string FilePath(string fid)
        {
            string folder = Path.Combine(store.Folder, "files");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fid);
        }

        /// <summary>What is known of a stored file, or null (also for an id that is no file name).</summary>
        private JObject FileMeta(string fid)
        {
            if (string.IsNullOrEmpty(fid) || fid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || fid.Contains("..")) return null;
            string meta = FilePath(fid) + ".json";
            return File.Exists(meta) ? JObject.Parse(File.ReadAllText(meta, Encoding.UTF8)) : null;
        }

        private JObject NewFile(string size, string md5, string name, string creatorId)
        {
            string fid = Guid.NewGuid().ToString("N");
            var meta = new JObject(new JProperty("fileid", fid), new JProperty("fileSize", long.Parse(size)), new JProperty("md5", md5),
                new JProperty("fileNameLocal", name), new JProperty("creatorId", creatorId));
            File.WriteAllBytes(FilePath(fid), new byte[0]);
            File.WriteAllText(FilePath(fid) + ".json", meta.ToString(), Encoding.UTF8);
            return meta;
        }

        /// <summary>CoursewareUploader's first step: a file id for the size and md5 it sends (data.fileid).</summary>
        private JObject CreateFid(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            lock (fileLock)
            {
                var meta = NewFile(Field(r.Body, "fileSize"), Field(r.Body, "md5"), Path.GetFileName((Field(r.Body, "filePathLocal") ?? "").Replace('\\', '/')), Field(r.Body, "creatorId"));
                return Ok(new JProperty("data", new JObject(new JProperty("fileid", meta["fileid"]))));
            }
        }

        /// <summary>
        /// One part of an upload (multipart: fId — empty for a new file on UploadFileUrl —, fileSize,
        /// md5, fileNameLocal, filePos, creatorId, the bytes in "part").
        /// </summary>
        private JObject UploadPart(Request r)
        {
            var form = Parts(r.Raw, r.Headers["Content-Type"] ?? "");
            Func<string, string> text = name => form.ContainsKey(name) ? Encoding.UTF8.GetString(form[name]) : null;
            string fid = text("fId");
            long pos;
            if (text("fileSize") == null || !long.TryParse(text("filePos"), out pos)) return Refuse("111111", "参数错误");
            lock (fileLock)
            {
                var meta = string.IsNullOrEmpty(fid) ? NewFile(text("fileSize"), text("md5"), text("fileNameLocal"), text("creatorId")) : FileMeta(fid);
                if (meta == null) return Refuse("000004", "文件不存在");
                fid = (string)meta["fileid"];
                string path = FilePath(fid);
                long size = (long)meta["fileSize"], held = new FileInfo(path).Length;
                byte[] part;
                if (pos == held && held < size && form.TryGetValue("part", out part))
                {
                    using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write))
                    {
                        stream.Write(part, 0, (int)Math.Min(part.Length, size - held));
                    }
                    held = new FileInfo(path).Length;
                }
                return Ok(new JProperty("data", new JObject(new JProperty("fileid", fid), new JProperty("filePos", held))));
            }
        }

        /// <summary>The caller's uploads (creatorId; the one of fileId when given) with the position held: data.list.</summary>
        private JObject UploadedFiles(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            string fid = Field(r.Body, "fileId");
            var list = new List<JObject>();
            lock (fileLock)
            {
                foreach (var file in Directory.GetFiles(Path.GetDirectoryName(FilePath("x")), "*.json"))
                {
                    var meta = JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
                    if ((string)meta["creatorId"] != Field(r.Body, "creatorId") || (!string.IsNullOrEmpty(fid) && (string)meta["fileid"] != fid)) continue;
                    meta["filePos"] = new FileInfo(FilePath((string)meta["fileid"])).Length;
                    list.Add(meta);
                }
            }
            return Ok(new JProperty("data", new JObject(new JProperty("list", new JArray(list)),
                new JProperty("pageInfo", new JObject(new JProperty("recordCount", list.Count), new JProperty("totalPage", 1))))));
        }

        /// <summary>
        /// A complete stored file by fId (with the caller's userSessionId), or the manifest in its
        /// package; 401/404 with a JSON refusal otherwise, so no client takes the answer for the file.
        /// </summary>
        private JObject Download(Request r, bool manifest, bool needSession = true)
        {
            if (needSession && store.SessionUser(r.Query["userSessionId"]) == null)
            {
                r.Status = 401;
                return Refuse("000003", "会话已失效");
            }
            byte[] bytes = null;
            lock (fileLock)
            {
                var meta = FileMeta(r.Query["fId"]);
                string path = meta == null ? null : FilePath((string)meta["fileid"]);
                if (path != null && new FileInfo(path).Length == (long)meta["fileSize"])
                {
                    bytes = manifest ? Manifest(path) : File.ReadAllBytes(path);
                }
            }
            if (bytes == null)
            {
                r.Status = 404;
                return Refuse("000004", manifest ? "课件清单不存在" : "文件不存在");
            }
            long from;
            string range = r.Headers["Range"] ?? "";
            if (range.StartsWith("bytes=") && long.TryParse(range.Substring(6).Split('-')[0], out from) && from > 0 && from < bytes.Length)
            {
                r.Status = 206;
                r.BytesHeaders["Content-Range"] = "bytes " + from + "-" + (bytes.Length - 1) + "/" + bytes.Length;
                bytes = bytes.Skip((int)from).ToArray();
            }
            r.BytesHeaders["Accept-Ranges"] = "bytes";
            r.Bytes = bytes;
            return null;
        }

        /// <summary>imsmanifest.xml.manifest of the courseware's top folder in the package; null when it has none.</summary>
        private static byte[] Manifest(string package)
        {
            try
            {
                using (var zip = new ZipFile(package) { Password = PackagePassword })
                {
                    var entry = zip.Cast<ZipEntry>().FirstOrDefault(e => e.IsFile && Regex.IsMatch(e.Name.Replace('\\', '/'), "^[^/]+/imsmanifest\\.xml\\.manifest$"));
                    if (entry == null) return null;
                    using (var input = zip.GetInputStream(entry))
                    using (var output = new MemoryStream())
                    {
                        input.CopyTo(output);
                        return output.ToArray();
                    }
                }
            }
            catch (ZipException)
            {
                return null; // not a courseware package
            }
        }

        /// <summary>The fields and the file of a multipart body, by name.</summary>
        private static Dictionary<string, byte[]> Parts(byte[] body, string contentType)
        {
            var parts = new Dictionary<string, byte[]>();
            int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0) return parts;
            byte[] mark = Encoding.ASCII.GetBytes("--" + contentType.Substring(at + 9).Trim('"'));
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = IndexOf(body, mark, 0);
            while (start >= 0)
            {
                int next = IndexOf(body, mark, start + mark.Length);
                if (next < 0) break;
                int from = start + mark.Length + 2; // past the CRLF after the delimiter
                int head = IndexOf(body, headEnd, from);
                if (head > 0 && head < next)
                {
                    var name = Regex.Match(Encoding.UTF8.GetString(body, from, head - from), "[; ]name=\"([^\"]*)\"").Groups[1].Value;
                    int length = next - 2 - (head + 4); // the content ends at the CRLF before the next delimiter
                    var content = new byte[Math.Max(length, 0)];
                    Array.Copy(body, head + 4, content, 0, content.Length);
                    parts[name] = content;
                }
                start = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] find, int from)
        {
            for (int i = from; i <= data.Length - find.Length; i++)
            {
                int j = 0;
                while (j < find.Length && data[i + j] == find[j]) j++;
                if (j == find.Length) return i;
            }
            return -1;
        }
    }
}
