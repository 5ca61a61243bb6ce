using System;
using System.IO;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Xunit;

namespace CommonLibs.Tests
{
    /// <summary>
    /// 039's courseware packing and Office conversion, 034's typed POST.
    /// </summary>
    public class UtilityTests
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "utility-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void CoursewarePackKeepsItsTopFolder_AndUnpacksWithItsPassword()
        {
            var folder = Path.Combine(root, "Lesson1");
            Directory.CreateDirectory(Path.Combine(folder, "Thumbnails"));
            File.WriteAllText(Path.Combine(folder, "Thumbnails", "1.jpg"), "page");
            var edux = Path.Combine(root, "Lesson1.edux");
            Assert.True(Ziplib.ZipFileDictory(folder, edux, "pw"));
            Assert.Equal("Lesson1", Ziplib.GetUnZipTopFolderName(edux, "pw"));

            var target = Path.Combine(root, "out");
            Directory.CreateDirectory(Path.Combine(target, "Lesson1", "Thumbnails"));
            File.WriteAllText(Path.Combine(target, "Lesson1", "Thumbnails", "1.jpg"), "old");
            Assert.True(Ziplib.UnZip(edux, target, "pw", false));
            Assert.Equal("old", File.ReadAllText(Path.Combine(target, "Lesson1", "Thumbnails", "1.jpg")));
            Assert.True(Ziplib.UnZip(edux, target, "pw"));
            Assert.Equal("page", File.ReadAllText(Path.Combine(target, "Lesson1", "Thumbnails", "1.jpg")));
            Assert.False(Ziplib.UnZip(edux, Path.Combine(root, "bad"), "wrong"));
        }

        [Fact]
        public void OfficeDocumentWithoutOffice_ReportsFailure()
        {
            Directory.CreateDirectory(root);
            var doc = Path.Combine(root, "plan.docx");
            File.WriteAllText(doc, "x");
            bool? reported = null;
            Assert.True(OfficeToXps.IsOffice(".DOCX"));
            Assert.False(OfficeToXps.IsOffice(".txt"));
            Assert.False(OfficeToXps.ConvertToXps(doc, Path.Combine(root, "plan.xps"), ok => reported = ok));
            Assert.False(reported);
            Assert.False(File.Exists(Path.Combine(root, "plan.xps")));
        }

        [Fact]
        public void PostExReadsReplyIntoTemplate_AndGivesTemplateBackWhenUnreachable()
        {
            string code = "", message = "", content = "";
            var template = new { code, message, content };
            using (var server = new System.Net.HttpListener())
            {
                var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                probe.Start();
                var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                server.Prefixes.Add(url);
                server.Start();
                server.BeginGetContext(ar =>
                {
                    var ctx = server.EndGetContext(ar);
                    var bytes = System.Text.Encoding.UTF8.GetBytes("{\"code\":\"0\",\"content\":\"[1,2]\"}");
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }, null);
                Assert.Equal("[1,2]", HttpHelperEx.HttpPostEx(url + "classes", "{}", template, 10000).content);
                server.Stop();
                Assert.Same(template, HttpHelperEx.HttpPostEx(url + "classes", "{}", template, 2000));
            }
        }
    }
}
