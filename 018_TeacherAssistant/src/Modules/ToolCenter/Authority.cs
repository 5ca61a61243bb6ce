using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;

namespace TeacherAssistant.Modules.Authorization
{
    /// <summary>
    /// The licence of the interactive class (the seats a classroom may connect), asked of the
    /// licence service (setting ClientAuthorityUrl) once for the signed-in user. Until an answer
    /// says otherwise the licence is not active and must be verified, so no seat is granted.
    /// </summary>
    public class Authority
    {
        private static readonly object SyncRoot = new object();
        private static Authority _instance;

        public Authority()
        {
            State = AuthState.NotActive;
            NeedVerify = true;
        }

        /// <summary>
        /// The licence of the signed-in user, asked for on first use (again after a change of user).
        /// </summary>
        public static Authority Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    string userId = App.User == null ? null : App.User.UserId;
                    if (_instance == null || _instance.userId != userId)
                    {
                        var authority = new Authority();
                        authority.Load(AppConfig.Get("ClientAuthorityUrl"), userId, App.User == null ? null : App.User.USessionId);
                        _instance = authority;
                    }
                    return _instance;
                }
            }
        }

        private string userId;

        /// <summary>
        /// The granted licence; null when none was granted.
        /// </summary>
        public AuthInfo AuthInfo { get; private set; }

        public AuthState State { get; private set; }

        /// <summary>
        /// False only when the service says this user has no edu-cloud account to verify against.
        /// </summary>
        public bool NeedVerify { get; private set; }

        /// <summary>
        /// Asks the licence service. A refusal, a failed call or an answer without data leaves
        /// the licence not active.
        /// </summary>
        public void Load(string url, string userId, string sessionId)
        {
            this.userId = userId;
            AuthInfo = null;
            State = AuthState.NotActive;
            NeedVerify = true;
            try
            {
                var json = new JObject(new JProperty("userId", userId ?? ""));
                if (!string.IsNullOrEmpty(sessionId)) json.Add("userSessionId", sessionId);
                JsonResultAgent result = HttpHelperEx.HttpPost(url, json.ToString(), 10000);
                if (!result.IsSucceed)
                {
                    Log.Error("获取授权信息失败：" + result);
                    return;
                }
                var info = result.GetData<AuthInfo>();
                if (info == null) return;
                State = info.State;
                NeedVerify = info.NeedVerify;
                if (info.State == AuthState.Normal) AuthInfo = info;
            }
            catch (Exception ex)
            {
                Log.Error("获取授权信息失败", ex);
            }
        }
    }

    /// <summary>
    /// The licence service's answer.
    /// </summary>
    public class AuthInfo
    {
        [JsonProperty("state")]
        public AuthState State { get; set; }

        [JsonProperty("needVerify")]
        public bool NeedVerify { get; set; }

        /// <summary>
        /// Students that may join one interactive class.
        /// </summary>
        [JsonProperty("maxClientCount")]
        public int MaxClientCount { get; set; }
    }
}
