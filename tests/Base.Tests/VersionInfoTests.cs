using System;
using System.IO;
using Quanevel.Common.VersionInfo;
using Xunit;

namespace Base.Tests
{
    [Collection("BaseDirectory")]
    public class VersionInfoTests
    {
        static string ConfigPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Version.config");

        [Fact]
        public void EditionIsReadFromVersionConfig()
        {
            File.WriteAllText(ConfigPath, "{\"company\":\"Acme\",\"shortcompany\":\"A\",\"softtype\":\"18\"}");
            try
            {
                VersionManager.InitVersion();
                Assert.Equal("Acme", VersionManager.CurrentVersion.Company);
                Assert.Equal("合作版教学助手", VersionManager.CheckSoftTitleInfo());
                Assert.True(VersionManager.CheckTargetVersion("18", SoftwareVersion.FenveTorVersion));
                Assert.False(VersionManager.CheckVersionForCustomerService());
            }
            finally { File.Delete(ConfigPath); }
        }

        [Fact]
        public void MissingConfigFallsBackToDefaults()
        {
            File.Delete(ConfigPath);
            VersionManager.InitVersion();
            Assert.Equal("0", VersionManager.CurrentVersion.SoftType);
            Assert.Equal("教学助手", VersionManager.CheckSoftTitleInfo());
            Assert.False(VersionManager.CheckTargetVersion("abc", SoftwareVersion.StandardVersion));
        }
    }
}
