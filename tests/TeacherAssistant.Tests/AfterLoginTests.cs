using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Authorization;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Model;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using Xunit;

namespace TeacherAssistant.Tests
{
    /// <summary>
    /// What a login leaves behind it: the account and the licence's modules kept on this machine
    /// for the offline login, and the usage queues sending as the signed-in user.
    /// </summary>
    public class AfterLoginTests : IClassFixture<StartTests.Platform>
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(UserManager).Assembly.Location);

        private readonly StartTests.Platform platform;

        public AfterLoginTests(StartTests.Platform platform)
        {
            this.platform = platform;
        }

        [Fact]
        public void OfflineLoginReadsTheSavedAccountAndModules()
        {
            var users = UserManager.Instance;
            var user = platform.SignIn("teacher1");
            user.PassWord = "123456";
            user.ImageByte = new byte[] { 1 };
            // an account of two platforms keeps its user with its platform (UsersInfo.Dat)
            users.LocalUserList = null;
            users.PlatFormList = new ObservableCollection<PlantForm> { user.PlatformData, new PlantForm { LoginPlantFormCode = "other" } };
            users.SaveUserInfo(user);
            var saved = users.GetLocalUser().First(u => u.UserAccount == user.UserId);
            Assert.Equal("teacher1", saved.PlatFormList[0].UserInfo.UserName);

            // the modules as CheckServicesAuthorization keeps them once the licence check passed
            var path = Path.Combine(Bin, "AuthorisedModels.Dat");
            var dat = new DatEx(path);
            dat.SetData(user.UserId, new List<AuthorisedModel> { new AuthorisedModel { ModelCode = "003" } });
            dat.SaveDataInfo(path);
            CustomConfiguration.AuthorisedModelList = null;

            // the saved account has no licence: the offline login reads its modules, then refuses
            Assert.Equal("001001", Assert.Throws<LoginException>(() => users.OffLineLogin(saved, "123456", null, null)).Code);
            Assert.Equal("003", CustomConfiguration.AuthorisedModelList.Single().ModelCode);
        }

        [Fact]
        public void LoginStartsTheUsageQueuesAsTheUser()
        {
            var uploads = new BlockingCollection<KeyValuePair<string, JObject>>();
            string url;
            using (StandIn.Serve(ctx =>
            {
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                uploads.Add(new KeyValuePair<string, JObject>(ctx.Request.Url.AbsolutePath, JObject.Parse(body)));
                StandIn.Write(ctx.Response, "{\"result\":\"000000\",\"data\":{\"list\":[]}}");
            }, out url))
            {
                // the program's settings, with the usage server (AppUrlUserbehavior) at this test's
                string exe = Path.Combine(Path.GetTempPath(), "usage-" + System.Guid.NewGuid().ToString("N"), "TeacherAssistant.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(exe));
                File.WriteAllText(exe, "");
                var config = XDocument.Load(Path.Combine(Bin, "TeacherAssistant.exe.config"));
                config.Descendants("add").First(a => (string)a.Attribute("key") == "AppUrlUserbehavior").SetAttributeValue("value", url);
                config.Save(exe + ".config");
                AppSettings.SetConfiguration(exe);
                try
                {
                    var user = platform.SignIn("teacher1");
                    UserManager.Instance.StartUsageQueues(user);
                    Assert.Equal(user.UserId, MessageQueueManage.UserIdAndGuidValues[1]);
                    Assert.Equal(user.LoginPlatformCode, MessageQueueManage.Login_Platform_Code);

                    // five events make a batch; each queue sends its own as the user
                    NetworkConnectivityHelper.IsOnline = true;
                    for (int i = 0; i < 5; i++)
                    {
                        MessageQueueManage.MessageQueue("TEST-PC00" + i);
                        ResMessageQueueManage.MessageQueue("r" + i, "lesson", 2, 1, 3, "teacher");
                    }
                    JObject events = null, resources = null;
                    while (events == null || resources == null)
                    {
                        KeyValuePair<string, JObject> sent;
                        Assert.True(uploads.TryTake(out sent, 30000));
                        var list = sent.Value["list"] ?? new JArray();
                        if (sent.Key == "/UploadUserBehavior" && list.Any(e => (string)e["event_id"] == "TEST-PC000")) events = sent.Value;
                        if (sent.Key == "/UploadResBehavior" && list.Any(e => (string)e["fid"] == "r0")) resources = sent.Value;
                    }
                    Assert.Equal(user.UserId, (string)events["user_id"]);
                    Assert.Equal("teacher1", (string)events["account"]);
                    Assert.Equal(user.LoginPlatformCode, (string)resources["login_platform_code"]);
                }
                finally
                {
                    AppSettings.SetConfiguration(Path.Combine(Bin, "TeacherAssistant.exe"));
                }
            }
        }
    }
}
