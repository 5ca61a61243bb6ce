using System;
using System.IO;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Config;
using Xunit;

namespace EditorBase.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SubjectMapIsReadFromTheEditorFolderAndLimitedToTheUsersSubjects()
        {
            string root = Path.Combine(Path.GetTempPath(), "editorbase_cfg_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, SubjectIDConfig.FileName),
                "<Subjects><Subject OutsideID=\"101\" InsideID=\"1\" /><Subject OutsideID=\"102\" InsideID=\"2\" /></Subjects>");

            SubjectIDConfig.InitSubjectDictionary(root);
            Assert.Equal("2", SubjectIDConfig.GetInSideSubjectID("102"));
            SubjectIDConfig.InitSubjectDictionary(root, new[] { "101" });
            Assert.Equal("1", SubjectIDConfig.GetInSideSubjectID("101"));
            Assert.Equal("", SubjectIDConfig.GetInSideSubjectID("102"));
            SubjectIDConfig.InitSubjectDictionary(Path.Combine(root, "none"));
            Assert.Equal("", SubjectIDConfig.GetInSideSubjectID("101"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void ResourceAddressesTakeTheFileIdAndTheServerDefaultsToThisMachine()
        {
            IPConfig.InitIPInfo("", "http://127.0.0.1:9/list", "http://127.0.0.1:9/down?fid={0}", "http://127.0.0.1:9/h5/{0}");
            Assert.Equal("http://127.0.0.1:9/list", IPConfig.GetClassicResUrl());
            Assert.Equal("http://127.0.0.1:9/down?fid=f1", IPConfig.GetResDownloadUrl("f1"));
            Assert.Equal("http://127.0.0.1:9/h5/f1", IPConfig.GetResViewUrl("f1"));
            Assert.Equal("http://127.0.0.1", IPConfig.ProtocolIPEndPoint);
        }
    }
}
