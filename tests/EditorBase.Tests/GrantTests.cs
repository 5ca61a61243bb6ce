using System;
using System.IO;
using System.Reflection;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Xunit;

namespace EditorBase.Tests
{
    public class GrantTests
    {
        [Fact]
        public void GrantRunsToTheEndAndRecordsTheFailedRegistration()
        {
            string logDir = Path.Combine(Path.GetTempPath(), "editorbase_log_" + Guid.NewGuid().ToString("N"));
            Quanevel.Common.Utility.Logger.Log.LogDirectory = logDir;
            File.Delete(OcxIsRegister.FlagPath);

            // Grant's own Main, as `mono Grant.exe` runs it: no dsoframer.ocx, no ACLs, no K-Lite setup here.
            MethodInfo main = Assembly.Load("Grant").GetType("Grant.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            main.Invoke(null, new object[] { new string[0] });

            Assert.Equal("False", File.ReadAllText(OcxIsRegister.FlagPath));
            string log = File.ReadAllText(Directory.GetFiles(logDir)[0]);
            Assert.Contains("dsoframer.ocx注册失败", log);
            Assert.Contains(KLiteInstall.SetupFileName, log);
            Directory.Delete(logDir, true);
        }
    }
}
