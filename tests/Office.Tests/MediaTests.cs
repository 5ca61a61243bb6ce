using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.Office;
using Xunit;

namespace Office.Tests
{
    public class MediaTests
    {
        private const string Ns = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";

        // A clip as PowerPoint writes it: link on the picture, a:videoFile link, p14:media embed, poster blip.
        private static string Clip(int id, string name, string link, string embed, string poster)
        {
            return $"<p:pic><p:nvPicPr><p:cNvPr id=\"{id}\" name=\"{name}\"><a:hlinkClick r:id=\"\" action=\"ppaction://media\"/></p:cNvPr><p:cNvPicPr/>"
                + $"<p:nvPr><a:videoFile r:link=\"{link}\"/><p:extLst><p:ext uri=\"{{DAA4B4D4-6D71-4841-9C94-3DE7FCFB9230}}\">"
                + $"<p14:media xmlns:p14=\"http://schemas.microsoft.com/office/powerpoint/2010/main\" r:embed=\"{embed}\"/></p:ext></p:extLst></p:nvPr></p:nvPicPr>"
                + $"<p:blipFill><a:blip r:embed=\"{poster}\"/></p:blipFill></p:pic>";
        }

        private static string WriteDeck(string name)
        {
            string slide = $"<p:sld {Ns}><p:cSld><p:spTree>"
                + "<p:pic><p:nvPicPr><p:cNvPr id=\"2\" name=\"Picture\"/><p:cNvPicPr/><p:nvPr/></p:nvPicPr><p:blipFill><a:blip r:embed=\"rId9\"/></p:blipFill></p:pic>"
                + Clip(3, "Intro", "rId1", "rId2", "rId9")
                + Clip(4, "Outro", "rId3", "rId4", "rId9")
                + "</p:spTree></p:cSld></p:sld>";
            string rels = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/video\" Target=\"../media/media1.mp4\"/>"
                + "<Relationship Id=\"rId2\" Type=\"http://schemas.microsoft.com/office/2007/relationships/media\" Target=\"../media/media1.mp4\"/>"
                + "<Relationship Id=\"rId3\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/video\" Target=\"NULL\" TargetMode=\"External\"/>"
                + "<Relationship Id=\"rId4\" Type=\"http://schemas.microsoft.com/office/2007/relationships/media\" Target=\"../media/media2.mp4\"/>"
                + "<Relationship Id=\"rId9\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"../media/image1.png\"/>"
                + "</Relationships>";
            string dir = Path.Combine(Path.GetTempPath(), "OfficeTests");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name + ".pptx");
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                Add(zip, "ppt/slides/slide1.xml", slide);
                Add(zip, "ppt/slides/_rels/slide1.xml.rels", rels);
                Add(zip, "ppt/media/media1.mp4", "first clip");
                Add(zip, "ppt/media/media2.mp4", "second clip");
                Add(zip, "ppt/media/image1.png", "poster");
            }
            return path;
        }

        private static void Add(ZipOutputStream zip, string name, string text)
        {
            zip.PutNextEntry(new ZipEntry(name));
            byte[] data = Encoding.UTF8.GetBytes(text);
            zip.Write(data, 0, data.Length);
            zip.CloseEntry();
        }

        [Fact]
        public void UnpackedDeckListsItsClipsAndTheirFiles()
        {
            string deck = WriteDeck("clips-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(Path.GetTempPath(), "OfficeTests", "unpacked");
            Assert.True(ZipFileHelper.IsUnpackPptSuccess(deck, folder));

            string slides = Path.Combine(folder, Path.GetFileNameWithoutExtension(deck), "ppt", "slides");
            var clips = AnalysisSlideXml.ReadSlideMedias(Path.Combine(slides, "slide1.xml"));
            var rels = AnalysisSlideXml.ReadSlideRels(Path.Combine(slides, "_rels", "slide1.xml.rels"));

            // Only pictures carrying a media link count, numbered from 1: "video*p14 embed*link*name*poster".
            Assert.Equal(2, clips.Count);
            Assert.Equal("1*rId2*rId1*Intro*rId9", clips[1]);
            Assert.Equal("1*rId4*rId3*Outro*rId9", clips[2]);
            // The plain picture is the only one without a link.
            Assert.Equal("rId9", Assert.Single(AnalysisSlideXml.ReadSlidePictures(Path.Combine(slides, "slide1.xml"))).Value);
            // The second clip's link leads outside the package; its p14:media embed names the file.
            Assert.Equal("NULL", rels["rId3"]);
            string media = Path.Combine(folder, Path.GetFileNameWithoutExtension(deck), "ppt", "slides", rels["rId4"]);
            Assert.Equal("second clip", File.ReadAllText(media));
        }

        [Fact]
        public void DamagedOrMissingDeckIsReportedNotThrown()
        {
            string dir = Path.Combine(Path.GetTempPath(), "OfficeTests");
            Directory.CreateDirectory(dir);
            string damaged = Path.Combine(dir, "damaged-" + Guid.NewGuid().ToString("N") + ".pptx");
            File.WriteAllText(damaged, "this is not a zip archive");

            Assert.False(ZipFileHelper.IsUnpackPptSuccess(damaged, dir));
            Assert.False(ZipFileHelper.IsUnpackPptSuccess(Path.Combine(dir, "missing.pptx"), dir));
            Assert.Throws<FileNotFoundException>(() => new PowerPointInfo(Path.Combine(dir, "missing.pptx")));
        }
    }
}
