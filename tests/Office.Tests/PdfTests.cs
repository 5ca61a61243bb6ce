using System;
using System.Collections.Generic;
using System.IO;
using Quanevel.Common.Office;
using Xunit;

namespace Office.Tests
{
    public class PdfTests
    {
        // A 1x1 PNG picture.
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==";

        [Fact]
        public void PicturesBecomePdfPagesAndAMissingPictureLeavesNoPdf()
        {
            string dir = Path.Combine(Path.GetTempPath(), "OfficeTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string picture = Path.Combine(dir, "page1.png");
            File.WriteAllBytes(picture, Convert.FromBase64String(Png));
            string pdf = Path.Combine(dir, "out.pdf");

            // The list ends at the first empty entry.
            Assert.True(new ExportPowerPoint().ExportCoursewareToPDF(new List<string> { picture, picture, "", "ignored.png" }, pdf, true));
            string text = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(pdf));
            Assert.StartsWith("%PDF", text);
            Assert.Contains("/Count 2", text);

            string broken = Path.Combine(dir, "broken.pdf");
            Assert.False(new ExportPowerPoint().ExportCoursewareToPDF(new List<string> { picture, Path.Combine(dir, "missing.png") }, broken, false));
            Assert.False(File.Exists(broken));
        }

        [Fact]
        public void MissingFirstPictureLeavesNoPdfAndDoesNotThrow()
        {
            string dir = Path.Combine(Path.GetTempPath(), "OfficeTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string pdf = Path.Combine(dir, "empty.pdf");

            Assert.False(new ExportPowerPoint().ExportCoursewareToPDF(new List<string> { Path.Combine(dir, "missing.png") }, pdf, true));
            Assert.False(File.Exists(pdf));
        }
    }
}
