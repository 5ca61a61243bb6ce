using System.IO;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Xunit;

namespace EditorBase.Tests
{
    public class RootPathConfigTests
    {
        [Fact]
        public void PreparationPathsFollowBaseAccountAndCourseware()
        {
            string basePath = Path.Combine(Path.GetTempPath(), "editorbase_root");
            RootPathConfig.PreparationBasePath = basePath;
            RootPathConfig.UserAccount = "t01";

            Assert.Equal(basePath + @"\t01\c9", RootPathConfig.SetRootPath(RootPathType.PathType.PreparationPath, "c9"));
            Assert.Equal(basePath + @"\t01\c9\imsmanifest.xml.manifest", RootPathConfig.GetMainXmlPath("other"));
            Assert.Equal(basePath + @"\t01\c9\Pages", RootPathConfig.GetPagePath());
            string thumbnails = RootPathConfig.GetThumbnailPath();
            Assert.True(Directory.Exists(thumbnails));
            Directory.Delete(thumbnails);

            // By-id paths ignore RootPath; the relative ones leave out the base.
            RootPathConfig.SetRootPath(RootPathType.PathType.CoursewarePath, "c9");
            Assert.Equal(RootPathConfig.ExeRootPath, RootPathConfig.RootPath);
            Assert.Equal(basePath + @"\t01\x1\Resources", RootPathConfig.GetResourcePathByCourseId("x1"));
            Assert.Equal(@"t01\x1\Thumbnails\", RootPathConfig.GetThumbnailsSubPathByCourseId("x1"));

            RootPathConfig.EduRootGuid = "g7";
            Assert.EndsWith(@"\g7", RootPathConfig.SetRootPath(RootPathType.PathType.TeachingPath, "c9"));
        }
    }
}
