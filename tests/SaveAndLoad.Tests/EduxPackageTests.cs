using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using EduxZip = TeacherAssistant.CoursewareEditor.SaveAndLoad.Ziplib.Ziplib;

namespace SaveAndLoad.Tests
{
    /// <summary>
    /// The .edux package layer (zip, manifest file list); the page and element layer needs WPF.
    /// </summary>
    public class EduxPackageTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "saveandload_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        private string MakeCourseware(string id)
        {
            string dir = Path.Combine(_root, id);
            Directory.CreateDirectory(Path.Combine(dir, "Pages"));
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            File.WriteAllText(Path.Combine(dir, "imsmanifest.xml.manifest"), "<manifest><organizations><organization><title>t</title></organization></organizations><resources /></manifest>");
            File.WriteAllText(Path.Combine(dir, "Pages", "page_1.xml"), "<Page PageName=\"p1\"><DesignerItem ID=\"1\" /></Page>");
            File.WriteAllBytes(Path.Combine(dir, "Resources", "a.png"), new byte[] { 1, 2, 3, 4, 5 });
            return dir;
        }

        [Fact]
        public void EduxSavedAndUnpackedKeepsPagesResourcesAndId()
        {
            string id = Guid.NewGuid().ToString();
            string dir = MakeCourseware(id);
            string edux = Path.Combine(_root, "c.edux");

            Assert.True(EduxZip.ZipFileDictory(dir, edux, "", false));
            Assert.True(EduxZip.GetCoursewareIDFromEdux(out string readId, edux));
            Assert.Equal(id, readId);

            string target = Path.Combine(_root, "out");
            EduxZip.UnZip(edux, target, "");
            Assert.Equal(File.ReadAllText(Path.Combine(dir, "Pages", "page_1.xml")), File.ReadAllText(Path.Combine(target, "Pages", "page_1.xml")));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(Path.Combine(target, "Resources", "a.png")));
        }

        [Fact]
        public void DamagedEduxFailsToUnpack()
        {
            string dir = MakeCourseware(Guid.NewGuid().ToString());
            File.WriteAllBytes(Path.Combine(dir, "Resources", "big.bin"), Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray());
            string edux = Path.Combine(_root, "c.edux");
            Assert.True(EduxZip.ZipFileDictory(dir, edux, "", false));
            byte[] data = File.ReadAllBytes(edux);
            File.WriteAllBytes(edux, data.Take(data.Length / 2).ToArray());

            Assert.ThrowsAny<Exception>(() => EduxZip.UnZip(edux, Path.Combine(_root, "out"), ""));
        }

        [Fact]
        public void UnZipSkipsEntriesOutsideTheTargetFolder()
        {
            string edux = Path.Combine(_root, "evil.edux");
            Directory.CreateDirectory(_root);
            using (var zip = new ZipOutputStream(File.Create(edux)))
            {
                zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                foreach (string name in new[] { "x/ok.txt", "x/../../evil.txt" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    zip.Write(new byte[] { 65 }, 0, 1);
                }
            }
            string target = Path.Combine(_root, "out", "in");
            EduxZip.UnZip(edux, target, "");

            Assert.True(File.Exists(Path.Combine(target, "ok.txt")));
            Assert.False(File.Exists(Path.Combine(_root, "evil.txt")));
        }

        [Fact]
        public void ManifestFileListMapsResourceKindsAndSkipsOldVersions()
        {
            XDocument manifest = XDocument.Parse(
                "<manifest><organizations><organization><AppVersion>2.0</AppVersion></organization></organizations>" +
                "<resources><resource identifier=\"page_1\">" +
                "<file herf=\"a.png\" /><pdf FileName=\"b.pdf\" /><file herf=\"a.png\" /><pdf FileName=\"\" />" +
                "</resource></resources></manifest>");

            // Paths are split at the Windows separator, so names here carry no folder part.
            var files = EduxZip.GetExistFileNamesByXdocument(manifest, out bool recorded);
            Assert.True(recorded);
            Assert.Equal(new[] { "a.png", "ReferenceMaterials\\b.pdf" }, files);

            manifest.Descendants("AppVersion").Single().Value = "1.0.0.0";
            Assert.Empty(EduxZip.GetExistFileNamesByXdocument(manifest, out recorded));
            Assert.False(recorded);
        }
    }
}
