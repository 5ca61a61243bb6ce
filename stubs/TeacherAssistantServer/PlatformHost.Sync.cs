// Part of the stand-in for the platform back end of TeacherAssistant (018): the courseware
// difference sync, worked on the packages stored by PlatformHost.Files (data/files/<fid>).
// Up: the client's difference package (updates-from-client/<courseware>/<changed files> and
// updates-from-client/del_files.dat) comes in parts like an upload, kept in data/sync/<fid>.up;
// when complete it is applied to the stored package (files replaced or added, listed ones
// dropped). Down: the client sends the list of files it lacks (mod_files.dat, GBK lines); the
// server packs them from the stored package into data/sync/<name>.zip (<courseware>/<files>, no
// password), hands the name out (data.syncZip, data.tempPath), serves it by pathTxt and deletes
// it when asked. On the CMS address: the download (and play) addresses of stored files by fid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;

namespace TeacherAssistantServer
{
    public sealed partial class PlatformHost
    {
        partial void AddSyncRoutes()
        {
            routes["UpwardSyncPreparationUrlNew"] = UploadDifference;
            routes["UpwardSyncPreparationUrlNewAsyn"] = UploadDifference;
            routes["DownwardSyncPreparationUrlNew"] = PrepareDifference;
            routes["DownloadDifferencePack"] = DownloadDifference;
            routes["DeleteServiceTempFile"] = DeleteDifference;
            routes["GetDownloadUrl"] = r => Ok(new JProperty("data", new JObject(new JProperty("downUrlArr", new JArray(
                StoredFiles(r).Select(m => new JObject(new JProperty("fid", m["fileid"]), new JProperty("downUrl", FileAddress(m)))))))));
            routes["GetPlayPrevAndThumbUrl"] = r => Ok(new JProperty("data", new JObject(new JProperty("playPrevAndThumb", new JArray(
                StoredFiles(r).Select(m => new JObject(new JProperty("fid", m["fileid"]), new JProperty("fileExt", Extension(m)),
                    new JProperty("fileTye", FileType(Extension(m))), new JProperty("playUrl", FileAddress(m)))))))));
        }

        private string SyncPath(string name)
        {
            string folder = Path.Combine(store.Folder, "sync");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>A difference package the server made, by the name it handed out; null for any other name.</summary>
        private string DifferencePath(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains("..") || !name.EndsWith(".zip")) return null;
            return SyncPath(name);
        }

        /// <summary>
        /// One part of an up-sync difference package (the fields of UploadPart; fId is the stored
        /// courseware package, fileSize the difference package's). Applied when complete.
        /// </summary>
        private JObject UploadDifference(Request r)
        {
            var form = Parts(r.Raw, r.Headers["Content-Type"] ?? "");
            Func<string, string> text = name => form.ContainsKey(name) ? Encoding.UTF8.GetString(form[name]) : null;
            if (store.SessionUser(text("userSessionId")) == null) return Refuse("000003", "会话已失效");
            long size, pos;
            if (!long.TryParse(text("fileSize"), out size) || !long.TryParse(text("filePos"), out pos)) return Refuse("111111", "参数错误");
            string fid = text("fId");
            lock (fileLock)
            {
                var meta = FileMeta(fid);
                if (meta == null) return Refuse("000004", "文件不存在");
                string path = SyncPath(fid + ".up");
                if (pos == 0 || !File.Exists(path)) File.WriteAllBytes(path, new byte[0]); // a new difference package
                long held = new FileInfo(path).Length;
                byte[] part;
                if (pos == held && held < size && form.TryGetValue("part", out part))
                {
                    using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write))
                    {
                        stream.Write(part, 0, (int)Math.Min(part.Length, size - held));
                    }
                    held = new FileInfo(path).Length;
                }
                if (held == size)
                {
                    ApplyDifference(FilePath(fid), path);
                    File.Delete(path);
                    meta["fileSize"] = new FileInfo(FilePath(fid)).Length;
                    meta["md5"] = text("md5"); // the client's courseware, now the server's
                    File.WriteAllText(FilePath(fid) + ".json", meta.ToString(), Encoding.UTF8);
                    lock (coursewares)
                    {
                        foreach (var c in coursewares.Where(c => (string)c["resId"] == fid))
                        {
                            c["md5"] = meta["md5"];
                            c["fileSize"] = meta["fileSize"];
                            Touch(c);
                        }
                    }
                }
                return Ok(new JProperty("data", new JObject(new JProperty("fileid", fid), new JProperty("filePos", held))));
            }
        }

        /// <summary>
        /// Rewrites the stored package: its entries less those del_files.dat lists and those the
        /// difference package brings in the package's top folder, then the brought ones.
        /// </summary>
        private static void ApplyDifference(string package, string difference)
        {
            string top;
            using (var zip = new ZipFile(package)) top = zip.Cast<ZipEntry>().First().Name.Replace('\\', '/').Split('/')[0];
            var brought = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            var dropped = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var zip = new ZipFile(difference))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (!entry.IsFile) continue;
                    var names = entry.Name.Replace('\\', '/').Split('/').ToList();
                    if (names[0] == "updates-from-client") names.RemoveAt(0);
                    byte[] content = Read(zip, entry);
                    if (names.Count == 1 && names[0] == "del_files.dat")
                    {
                        foreach (var line in Encoding.GetEncoding("GBK").GetString(content).Split('\r', '\n').Where(l => l.Length > 0)) dropped.Add(line.Replace('\\', '/'));
                    }
                    else if (names.Count > 1 && names[0] == top)
                    {
                        brought[string.Join("/", names.Skip(1))] = content;
                    }
                }
            }
            string fresh = package + ".new";
            using (var zip = new ZipFile(package) { Password = PackagePassword })
            using (var output = new ZipOutputStream(File.Create(fresh)) { Password = PackagePassword })
            {
                foreach (ZipEntry entry in zip)
                {
                    string name = entry.Name.Replace('\\', '/'), inner = name.Length > top.Length ? name.Substring(top.Length + 1) : "";
                    if (entry.IsFile && (dropped.Contains(inner) || brought.ContainsKey(inner))) continue;
                    output.PutNextEntry(new ZipEntry(name));
                    byte[] content = entry.IsFile ? Read(zip, entry) : new byte[0];
                    output.Write(content, 0, content.Length);
                }
                foreach (var file in brought)
                {
                    output.PutNextEntry(new ZipEntry(top + "/" + file.Key));
                    output.Write(file.Value, 0, file.Value.Length);
                }
            }
            File.Copy(fresh, package, true);
            File.Delete(fresh);
        }

        private static byte[] Read(ZipFile zip, ZipEntry entry)
        {
            using (var input = zip.GetInputStream(entry))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Packs the files the client lists ("upload", relative to the courseware's folder) from the
        /// stored package fId; answers the package's name as data.syncZip and data.tempPath.
        /// </summary>
        private JObject PrepareDifference(Request r)
        {
            var form = Parts(r.Raw, r.Headers["Content-Type"] ?? "");
            Func<string, string> text = name => form.ContainsKey(name) ? Encoding.UTF8.GetString(form[name]) : null;
            if (store.SessionUser(text("userSessionId")) == null) return Refuse("000003", "会话已失效");
            byte[] list;
            if (!form.TryGetValue("upload", out list)) return Refuse("111111", "参数错误");
            var wanted = new HashSet<string>(Encoding.GetEncoding("GBK").GetString(list).Split('\r', '\n').Where(l => l.Length > 0).Select(l => l.Replace('\\', '/')), StringComparer.OrdinalIgnoreCase);
            string name = Guid.NewGuid().ToString("N") + ".zip";
            lock (fileLock)
            {
                var meta = FileMeta(text("fId"));
                if (meta == null || new FileInfo(FilePath((string)meta["fileid"])).Length != (long)meta["fileSize"]) return Refuse("000004", "课件不存在");
                using (var zip = new ZipFile(FilePath((string)meta["fileid"])) { Password = PackagePassword })
                using (var output = new ZipOutputStream(File.Create(SyncPath(name))))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        string entryName = entry.Name.Replace('\\', '/');
                        if (!entry.IsFile || !wanted.Contains(entryName.Substring(entryName.IndexOf('/') + 1))) continue;
                        output.PutNextEntry(new ZipEntry(entryName));
                        byte[] content = Read(zip, entry);
                        output.Write(content, 0, content.Length);
                    }
                }
            }
            return Ok(new JProperty("data", new JObject(new JProperty("syncZip", name), new JProperty("tempPath", name))));
        }

        /// <summary>A difference package by pathTxt (from the start of a Range when one is asked).</summary>
        private JObject DownloadDifference(Request r)
        {
            string path = DifferencePath(r.Query["pathTxt"]);
            if (store.SessionUser(r.Query["userSessionId"]) == null || path == null || !File.Exists(path))
            {
                r.Status = 404;
                return Refuse("000004", "差异包不存在");
            }
            byte[] bytes = File.ReadAllBytes(path);
            long from;
            string range = r.Headers["Range"] ?? "";
            if (range.StartsWith("bytes=") && long.TryParse(range.Substring(6).Split('-')[0], out from) && from > 0 && from < bytes.Length)
            {
                r.Status = 206;
                r.BytesHeaders["Content-Range"] = "bytes " + from + "-" + (bytes.Length - 1) + "/" + bytes.Length;
                bytes = bytes.Skip((int)from).ToArray();
            }
            r.Bytes = bytes;
            return null;
        }

        /// <summary>Deletes the difference package newFilePath names (DeleteDifferenceFileClass).</summary>
        private JObject DeleteDifference(Request r)
        {
            if (SessionUser(r) == null) return Refuse("000003", "会话已失效");
            string path = DifferencePath(Field(r.Body, "newFilePath"));
            if (path == null || !File.Exists(path)) return Refuse("000004", "文件不存在");
            File.Delete(path);
            return Ok();
        }

        /// <summary>The complete stored files of the body's fidArr.</summary>
        private IEnumerable<JObject> StoredFiles(Request r)
        {
            lock (fileLock)
            {
                return (r.Body["fidArr"] as JArray ?? new JArray()).Select(f => FileMeta((string)f))
                    .Where(m => m != null && new FileInfo(FilePath((string)m["fileid"])).Length == (long)m["fileSize"]).ToList();
            }
        }

        private string FileAddress(JObject meta)
        {
            return BaseAddress + "ResourceDownUrlFormat?fId=" + meta["fileid"];
        }

        private static string Extension(JObject meta)
        {
            return Path.GetExtension((string)meta["fileNameLocal"] ?? "").TrimStart('.').ToLowerInvariant();
        }

        /// <summary>0 video, 1 audio, 2 picture, 3 text, 4 word, 5 ppt, 6 pdf, 7 other (ResourcePreInfo.FileTye).</summary>
        private static string FileType(string ext)
        {
            var kinds = new[] { "mp4 avi wmv flv mov mkv", "mp3 wav wma", "jpg jpeg png gif bmp", "txt", "doc docx", "ppt pptx", "pdf" };
            int kind = Array.FindIndex(kinds, k => k.Split(' ').Contains(ext));
            return (kind < 0 ? 7 : kind).ToString();
        }
    }
}
