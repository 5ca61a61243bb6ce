using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Modules.Beike;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The courseware difference sync (Beike): a local courseware package updated from the
    /// server's copy, changed, and its changes packed for the upload.
    /// </summary>
    public class CoursewareSyncTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "CoursewareSyncTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        /// <summary>The courseware folder name\... under a new folder: its files and its manifest.</summary>
        private string MakeCourseware(string name, Dictionary<string, string> files)
        {
            string dir = Path.Combine(root, Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(dir);
            var manifest = new StringBuilder("<manifest><resources><resource identifier=\"page_1\" MD5=\"p1\">");
            foreach (var f in files)
            {
                string path = Path.Combine(dir, f.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, f.Value);
                manifest.AppendFormat("<file herf=\"{0}\" MD5=\"{1}\"/>", f.Key, Md5(f.Value));
            }
            manifest.Append("</resource></resources></manifest>");
            File.WriteAllText(Path.Combine(dir, "imsmanifest.xml.manifest"), manifest.ToString());
            return dir;
        }

        /// <summary>Packs the folder (under its own name) as the program's courseware packages are.</summary>
        private static string Pack(string folder, string zipFile, string password)
        {
            new FastZip { Password = password }.CreateZip(zipFile, Path.GetDirectoryName(folder), true, null);
            return zipFile;
        }

        private static string ZipPassword
        {
            get { return (string)typeof(CoursewareSyncWorker).GetProperty("ZipPassword", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null); }
        }

        private static string Entry(string zipFile, string name, string password)
        {
            using (var zip = new ZipFile(zipFile) { Password = password })
            {
                var entry = zip.GetEntry(name);
                if (entry == null) return null;
                using (var reader = new StreamReader(zip.GetInputStream(entry)))
                    return reader.ReadToEnd();
            }
        }

        private sealed class TestUser : IUser
        {
            public string UserId { get { return "U1"; } }
            public string UserName { get { return "teacher"; } }
            public string RealName { get { return "Teacher"; } }
            public string USessionId { get { return "S1"; } }
            public string PlatformCode { get { return "P1"; } }
            public string LoginPlatformCode { get { return "P1"; } }
            public string SchoolId { get { return "O1"; } }
        }

        /// <summary>Serves one answer (status, body) at /manifest on 127.0.0.1; records the query.</summary>
        private static HttpListener Serve(int status, string body, List<string> queries, out string url)
        {
            var listener = StandIn.Serve(ctx =>
            {
                lock (queries) queries.Add(ctx.Request.Url.Query);
                ctx.Response.StatusCode = status;
                StandIn.Write(ctx.Response, body);
            }, out url);
            url += "manifest";
            return listener;
        }

        [Fact]
        public void CoursewareIsUpdatedFromServerThenChangesArePackedForUpload()
        {
            // The server's copy changed a.txt, added res/c.txt (a new folder) and dropped d.txt.
            string server = MakeCourseware("Lesson1", new Dictionary<string, string> { { "a.txt", "A2" }, { "b.txt", "B" }, { "res/c.txt", "C" } });
            string local = MakeCourseware("Lesson1", new Dictionary<string, string> { { "a.txt", "A1" }, { "b.txt", "B" }, { "d.txt", "D" } });
            string localPackage = Pack(local, Path.Combine(root, "local.edux"), ZipPassword);
            string serverManifest = Path.Combine(server, "imsmanifest.xml.manifest");

            // Down: what the local copy lacks, then the server's difference package applied.
            var down = new CoursewareSyncWorker();
            down.PrepareSyncFromServer(localPackage);
            Assert.True(down.MatchFromServer(serverManifest));
            Assert.Equal(new[] { "a.txt", "imsmanifest.xml.manifest", "res/c.txt" }, down.FilesToTransport.OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(new[] { "d.txt" }, down.FilesToDelete);
            string modFiles = down.GetDownloadInfoFile();
            Assert.Equal(down.FilesToTransport, File.ReadAllLines(modFiles, Encoding.GetEncoding("GBK")));

            string packageDir = Path.Combine(root, "package", "Lesson1");
            foreach (string file in File.ReadAllLines(modFiles, Encoding.GetEncoding("GBK")))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(packageDir, file)));
                File.Copy(Path.Combine(server, file), Path.Combine(packageDir, file));
            }
            string updated = down.UpdateCourseware(Pack(packageDir, Path.Combine(root, "update.zip"), null));
            Assert.NotNull(updated);
            Assert.Equal("A2", Entry(updated, "Lesson1/a.txt", ZipPassword));
            Assert.Equal("C", Entry(updated, "Lesson1/res/c.txt", ZipPassword));
            Assert.Null(Entry(updated, "Lesson1/d.txt", ZipPassword));

            // The teacher edits a.txt; the next sync packs only it (and the manifest) for the server.
            string edited = MakeCourseware("Lesson1", new Dictionary<string, string> { { "a.txt", "A3" }, { "b.txt", "B" }, { "res/c.txt", "C" } });
            File.Copy(Pack(edited, Path.Combine(root, "edited.edux"), ZipPassword), localPackage, true);
            var queries = new List<string>();
            string url;
            using (Serve(200, File.ReadAllText(serverManifest), queries, out url))
            {
                var res = new Courseware { Id = "C1", ResId = "F1", Title = "Lesson1" };
                var up = new CoursewareSyncWorker(new TestUser(), res, localPackage, "tmp1", null);
                Assert.True(up.MatchWithServer(url));
                string uploadPackage = up.GetUploadPackage();
                Assert.Equal("A3", Entry(uploadPackage, "updates-from-client/Lesson1/a.txt", null));
                Assert.NotNull(Entry(uploadPackage, "updates-from-client/Lesson1/imsmanifest.xml.manifest", null));
                Assert.Null(Entry(uploadPackage, "updates-from-client/Lesson1/b.txt", null));
            }
            Assert.Contains("fId=F1", queries.Single());
            Assert.Contains("userSessionId=S1", queries.Single());
        }

        [Fact]
        public void FailedManifestRequestFailsTheMatchWithNothingToUpload()
        {
            string local = MakeCourseware("Lesson2", new Dictionary<string, string> { { "a.txt", "A" } });
            string localPackage = Pack(local, Path.Combine(root, "local2.edux"), ZipPassword);
            var queries = new List<string>();
            string url;
            using (Serve(500, "{\"result\":\"111111\"}", queries, out url))
            {
                var up = new CoursewareSyncWorker(new TestUser(), new Courseware { Id = "C2", ResId = "F2" }, localPackage, "tmp2", null);
                Assert.False(up.MatchWithServer(url));
                Assert.Empty(up.FilesToTransport);
                Assert.Null(up.GetUploadPackage());
            }
        }

        [Fact]
        public void FileStateComparesLocalCopyWithNetCopy()
        {
            string file = Path.Combine(root, "x.edux");
            Directory.CreateDirectory(root);
            File.WriteAllText(file, "x");
            var local = new LocalCourseware { Id = "C1", FilePath = file, Md5 = "m1", UploadTime = "2024-01-01 10:00:00", IsUploading = "0" };

            Assert.Equal(ResFileState.Net, LocalCourseware.StateOf(new Courseware { Md5 = "m1" }, new LocalCourseware { FilePath = file + ".gone" }));
            Assert.Equal(ResFileState.Local, LocalCourseware.StateOf(null, local));
            Assert.Equal(ResFileState.Same, LocalCourseware.StateOf(new Courseware { Md5 = "m1" }, local));
            Assert.Equal(ResFileState.NetNew, LocalCourseware.StateOf(new Courseware { Md5 = "m2", Timestamp = new DateTime(2024, 2, 1) }, local));
            Assert.Equal(ResFileState.LocalNew, LocalCourseware.StateOf(new Courseware { Md5 = "m2", Timestamp = new DateTime(2023, 12, 1) }, local));
            local.IsUploading = "LocalNew";
            Assert.Equal(ResFileState.LocalNew, LocalCourseware.StateOf(new Courseware { Md5 = "m2", Timestamp = new DateTime(2024, 2, 1) }, local));
        }
    }
}
