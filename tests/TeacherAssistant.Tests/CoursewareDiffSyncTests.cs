using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Modules.Beike;
using TeacherAssistant.Services;
using TeacherAssistantServer;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The courseware difference sync against the stand-in platform: one teacher's changes go up as
    /// a difference package the server applies to the stored courseware; a copy of the old version
    /// then comes down to the same files through the difference package the server builds.
    /// The CMS hands out the stored package's download address by its fid.
    /// </summary>
    public class CoursewareDiffSyncTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "CoursewareDiffSyncTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        // The program's up-sync uploader, sent to the stand-in on its free port.
        private class StandInUpload : CoursewareUploadMatchResult
        {
            private readonly string url;
            public StandInUpload(CoursewareUploadMatchResultTaskInfo info, string url) : base(info, info.UploadFileInfo2) { this.url = url; }
            protected override string FileResumeUrl { get { return url; } }
        }

        private static string ZipPassword
        {
            get { return (string)typeof(CoursewareSyncWorker).GetProperty("ZipPassword", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null); }
        }

        /// <summary>Courseware Lesson9 (its files and manifest), packed as the program packs it.</summary>
        private string Package(string name, Dictionary<string, string> files)
        {
            string dir = Path.Combine(root, name, "Lesson9");
            Directory.CreateDirectory(dir);
            var manifest = new StringBuilder("<manifest><resources><resource identifier=\"page_1\" MD5=\"p1\">");
            foreach (var f in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f.Key)));
                File.WriteAllText(Path.Combine(dir, f.Key), f.Value);
                manifest.AppendFormat("<file herf=\"{0}\" MD5=\"{1}\"/>", f.Key, f.Value);
            }
            File.WriteAllText(Path.Combine(dir, "imsmanifest.xml.manifest"), manifest.Append("</resource></resources></manifest>").ToString());
            new FastZip { Password = ZipPassword }.CreateZip(Path.Combine(root, name + ".edux"), Path.Combine(root, name), true, null);
            return Path.Combine(root, name + ".edux");
        }

        private static Dictionary<string, string> Files(string package)
        {
            using (var zip = new ZipFile(package) { Password = ZipPassword })
                return zip.Cast<ZipEntry>().Where(e => e.IsFile)
                    .ToDictionary(e => e.Name, e => new StreamReader(zip.GetInputStream(e)).ReadToEnd());
        }

        [Fact]
        public void ChangesGoUpAsDifferenceAndComeDownToAnOldCopy()
        {
            var store = StandIn.Store();
            var user = new User { Personid = "U1001", PlatformCode = "p1", USessionId = store.OpenSession(store.UserById("U1001")) };
            var edited = new Dictionary<string, string> { { "a.txt", "A2" }, { "b.txt", "B" }, { "res/c.txt", "C" } };
            string v1 = Package("v1", new Dictionary<string, string> { { "a.txt", "A1" }, { "b.txt", "B" }, { "d.txt", "D" } });
            string old = Path.Combine(root, "old.edux");
            File.Copy(v1, old);
            using (var host = new PlatformHost(store, StandIn.FreePort()))
            using (var web = new WebClient())
            {
                host.Start();
                string query = "userSessionId=" + user.USessionId + "&platformCode=p1";
                var stored = JObject.Parse(HttpHelper.HttpUploadFile(host.BaseAddress + "UploadFileUrl", v1, "part", "application/octet-stream", new NameValueCollection
                    { { "fId", "" }, { "fileSize", new FileInfo(v1).Length.ToString() }, { "md5", "m1" }, { "fileNameLocal", "Lesson9.edux" }, { "filePos", "0" }, { "creatorId", "U1001" } }));
                var res = new Courseware { Id = "C1", ResId = (string)stored["data"]["fileid"], Title = "Lesson9" };

                // Up: the teacher's edit matched with the server's manifest, packed and sent in parts.
                string local = Package("edited", edited);
                var up = new CoursewareSyncWorker(user, res, local, "", null);
                Assert.True(up.MatchWithServer(host.BaseAddress + "SyncDownLoadManiFestUrl"));
                var info = new CoursewareUploadMatchResultTaskInfo().Create(up.GetUploadPackage(), res, new LocalCourseware { Md5 = "m2" }, "", user);
                Assert.True(new StandInUpload(info, host.BaseAddress + "UpwardSyncPreparationUrlNew").HttpResumeUpload());
                web.DownloadFile(host.BaseAddress + "DownCoursewareUrl?fId=" + res.ResId + "&" + query, Path.Combine(root, "server.edux"));
                Assert.Equal(Files(local), Files(Path.Combine(root, "server.edux")));
                var address = HttpHelperEx.HttpPost(host.BaseAddress + "GetDownloadUrl", new JObject(new JProperty("type", "1"), new JProperty("fidArr", new[] { res.ResId, "no-such-file" })).ToString()).GetData<ResourceDownInfoData>().List.Single();
                Assert.Equal(File.ReadAllBytes(Path.Combine(root, "server.edux")), web.DownloadData(address.DownUrl));

                // Down: the old copy asks for what it lacks, gets the server's package and applies it.
                string manifest = Path.Combine(root, "server-edux-new.manifest");
                web.DownloadFile(host.BaseAddress + "SyncDownLoadManiFestUrl?fId=" + res.ResId + "&" + query, manifest);
                var down = new CoursewareSyncWorker();
                down.PrepareSyncFromServer(old);
                Assert.True(down.MatchFromServer(manifest));
                var answer = JObject.Parse(HttpHelper.HttpUploadFile(host.BaseAddress + "DownwardSyncPreparationUrlNew", down.GetDownloadInfoFile(), "upload", "multipart/form-data",
                    new NameValueCollection { { "fId", res.ResId }, { "userSessionId", user.USessionId }, { "platformCode", "p1" } }));
                string difference = Path.Combine(root, "dst-etadata.dat");
                web.DownloadFile(host.BaseAddress + "DownloadDifferencePack?pathTxt=" + answer["data"]["syncZip"] + "&" + query, difference);
                Assert.Equal(Files(local), Files(down.UpdateCourseware(difference)));

                // The server's temporary package is gone once the client has it.
                var delete = new DeleteDifferenceFileClass { newFilePath = (string)answer["data"]["tempPath"], userSessionId = user.USessionId, platformCode = "p1" };
                Assert.Equal("000000", (string)JObject.Parse(HttpHelperEx.HttpPostNew(host.BaseAddress + "DeleteServiceTempFile", JsonConvert.SerializeObject(delete), 0, "application/json;charset=utf-8"))["result"]);
                Assert.Throws<WebException>(() => web.DownloadData(host.BaseAddress + "DownloadDifferencePack?pathTxt=" + answer["data"]["syncZip"] + "&" + query));
            }
        }
    }
}
