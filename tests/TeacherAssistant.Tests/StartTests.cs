using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Authorization;
using TeacherAssistant.Core;
using TeacherAssistant.Model;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using TeacherAssistantServer;
using Update;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// The start: login against the stand-in platform (data/platform.json) with its licence check,
    /// the offline login's limits, and the update check. The program's own settings (018's
    /// App.config, as the test's config) name the platform; the stand-in serves at their address.
    /// </summary>
    public class StartTests : IClassFixture<StartTests.Platform>
    {
        public sealed class Platform : IDisposable
        {
            private readonly PlatformHost host;

            public PlatformStore Store { get; private set; }

            public Platform()
            {
                Store = StandIn.Store();
                host = new PlatformHost(Store, new Uri(AppConfig.LoginUrl).Port);
                host.Start();
            }

            public void Dispose()
            {
                host.Dispose();
            }
        }

        private readonly Platform platform;

        public StartTests(Platform platform)
        {
            this.platform = platform;
        }

        [Fact]
        public void LoginPassesOnlyWhatTheLicenceAllows()
        {
            var users = UserManager.Instance;
            var cache = users.Login("teacher1", "123456", null, null);
            Assert.Equal("U1001", cache.UserInfo.UserId);
            Assert.Same(cache.UserInfo, AppState.User);
            Assert.True(AppState.User.HasAuthorization);
            // the modules of the school's licence become the menu's codes
            Assert.Equal(new[] { "000", "00000", "00001", "00002", "001", "00100", "00101", "002", "00200", "00201", "003", "005", "00600" },
                CustomConfiguration.AuthorisedModelList.Select(m => m.ModelCode));

            // no licence for the school: refused with the platform's code
            var noSchool = Assert.Throws<LoginException>(() => users.Login("teacher2", "123456", null, null));
            Assert.Equal("002001", noSchool.Code);
            Assert.Equal("未授权，请先进行购买", noSchool.Message);

            // not among the licence's users, though a saved account once had a licence: the
            // refusal stands, no offline login in its place
            var saved = new LocalUser
            {
                UserName = "teacher5",
                Password = "123456",
                HasAuthorization = true,
                PlatFormList = new ObservableCollection<PlantForm>(users.PlatFormList),
                ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(users.ClientInterfaceList.Select(i => new ClientInterfaceInfo { PlatformCode = i.PlatformCode }))
            };
            var notListed = Assert.Throws<LoginException>(() => users.Login("teacher5", "123456", null, saved));
            Assert.Equal("001001", notListed.Code);
            Assert.True(AppState.IsOnline);
        }

        [Fact]
        public void OfflineLoginKeepsToItsLimits()
        {
            CustomConfiguration.OfflineLoginCount = "3";
            CustomConfiguration.OfflineLoginDays = "7";
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            var users = UserManager.Instance;

            var wrongPassword = Assert.Throws<LoginException>(() => users.OffLineLogin(new LocalUser { Password = "x" }, "123456", null, null));
            Assert.Equal("301003", wrongPassword.Code);

            var tooOften = Assert.Throws<LoginException>(() => users.OffLineLogin(new LocalUser { Password = "123456", OfflineLoginTimes = 4, OfflineLoginDate = today }, "123456", null, null));
            Assert.Equal("cannotOffLogin", tooOften.Code);

            var tooLong = Assert.Throws<LoginException>(() => users.OffLineLogin(new LocalUser { Password = "123456", OfflineLoginTimes = 1, OfflineLoginDate = DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd") }, "123456", null, null));
            Assert.Equal("cannotOffLogin", tooLong.Code);

            // within the limits the saved licence decides
            var unlicensed = Assert.Throws<LoginException>(() => users.OffLineLogin(new LocalUser { Password = "123456", OfflineLoginTimes = 3, OfflineLoginDate = today }, "123456", null, null));
            Assert.Equal("001001", unlicensed.Code);
        }

        [Fact]
        public void UpdateCheckFindsOnlyANewerVersion()
        {
            // the platform offers the installed version (the setting Version, 1.0.0) only
            Assert.Null(UpdateService.GetNewVersion());
            Assert.Null(UpdateService.newVersion);

            var newer = new JObject(new JProperty("id", "2"), new JProperty("softName", "教学助手"), new JProperty("versionCode", "1.1.0"),
                new JProperty("fileUrl", "http://127.0.0.1/TeacherAssistant_1.1.0.exe"));
            platform.Store.Versions.Add(newer);
            try
            {
                var found = UpdateService.GetNewVersion();
                Assert.Equal("1.1.0", found.versionCode);
                Assert.Same(found, UpdateService.newVersion);
            }
            finally
            {
                newer.Remove();
                UpdateService.CleanVersion();
            }
        }
    }
}
