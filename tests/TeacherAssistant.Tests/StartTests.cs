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
    /// The start: login against the stand-in platform (data/platform.json) up to its licence check,
    /// which always refuses, the offline login's limits, and the update check. The program's own settings (018's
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

            /// <summary>
            /// Begins behind the login, whose licence check the stand-in always refuses: the
            /// account's user, with a session of the stand-in, becomes the signed-in user.
            /// </summary>
            public User SignIn(string account)
            {
                var user = Store.UserByAccount(account);
                string code = Store.PlatformOf(user);
                AppState.User = new User
                {
                    Personid = (string)user["personId"], UserName = account, Name = (string)user["name"], UserType = (string)user["userType"],
                    OrgId = (string)user["orgId"], OrgName = (string)Store.School((string)user["orgId"])["name"], USessionId = Store.OpenSession(user),
                    PlatformCode = code, PlatformData = new PlantForm { LoginPlantFormCode = code, PlantFormName = (string)Store.Platform(code)["name"] }
                };
                return AppState.User;
            }
        }

        private readonly Platform platform;

        public StartTests(Platform platform)
        {
            this.platform = platform;
        }

        [Fact]
        public void LoginEndsAtTheLicenceCheck()
        {
            var users = UserManager.Instance;
            // the three steps pass (platform, account, session); the licence check refuses with
            // the stand-in's code and the program's message
            var refused = Assert.Throws<LoginException>(() => users.Login("teacher1", "123456", null, null));
            Assert.Equal("002001", refused.Code);
            Assert.Equal("未授权，请先进行购买", refused.Message);
            Assert.True(AppState.IsOnline);

            // a saved account does not turn the refusal into an offline login
            var saved = new LocalUser
            {
                UserName = "teacher5",
                Password = "123456",
                PlatFormList = new ObservableCollection<PlantForm>(users.PlatFormList),
                ClientInterfaceList = new ObservableCollection<ClientInterfaceInfo>(users.ClientInterfaceList.Select(i => new ClientInterfaceInfo { PlatformCode = i.PlatformCode }))
            };
            Assert.Equal("002001", Assert.Throws<LoginException>(() => users.Login("teacher5", "123456", null, saved)).Code);

            // a wrong password is refused before the licence check
            Assert.Equal("000001", Assert.Throws<LoginException>(() => users.Login("teacher1", "wrong", null, null)).Code);

            // the interactive class's licence is not active either, with no seats
            var authority = new TeacherAssistant.Modules.Authorization.Authority();
            authority.Load(AppConfig.Get("ClientAuthorityUrl"), "U1001", null);
            Assert.Equal(TeacherAssistant.Modules.Authorization.AuthState.NotActive, authority.State);
            Assert.Null(authority.AuthInfo);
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
