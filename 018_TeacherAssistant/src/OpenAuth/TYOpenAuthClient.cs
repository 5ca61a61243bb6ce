/*
 * OAuth2 authorization-code client for one server rooted at BaseUrl. It builds the login URL,
 * exchanges the returned code for an access token and uid, and then posts that pair to JSON
 * endpoints for the user profile and for class and student lists. AccessToken and UID are shared
 * state, filled either by the constructor or by GetAccessTokenByCode, so the query methods need
 * one of those first. Each request blocks on .Result, and a non-OK status makes a method return
 * early with no exception.
 */
using System;
using System.Net.Http;

using TeacherAssistant.OpenAuth;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace TeacherAssistant.OpenAuth
{
    public class TYOpenAuthClient : OpenAuthenticationClientBase
    {
        public string UID { get; set; }
        public string PlatFormCode { get; set; }

        public TYOpenAuthClient(string clientId, string clientSecret, string baseUrl, string callbackUrl,
            string accessToken = null, string uid = null)
            : base(clientId, clientSecret, baseUrl, callbackUrl, accessToken)
        {
            UID = uid;
            // The flag is set when either value is non-empty, so a uid alone marks the token as
            // set.
            if (!String.IsNullOrEmpty(accessToken) || !String.IsNullOrEmpty(uid))
            {
                isAccessTokenSet = true;
            }
        }

        protected override string BaseApiUrl
        {
            get
            {
                return BaseUrl + "/api/users/show.json";
            }
        }

        protected override string AuthorizationCodeUrl
        {
            get
            {
                return BaseUrl + "/api/oauth2/authorize";
            }
        }

        protected override string AccessTokenUrl
        {
            get
            {
                return BaseUrl + "/api/oauth2/access_token";
            }
        }

        protected string QueryClassesUrl {
            get
            {
                return BaseUrl + "/api/users/query_classes.json";
            }
        }

        protected string QueryStudentsUrl {
            get
            {
                return BaseUrl + "/api/users/query_students.json";
            }
        }

        protected string QueryChildrenUrl
        {
            get
            {
                return BaseUrl + "/api/users/query_children.json";
            }
        }

        protected string QueryUserIconUrl
        {
            get
            {
                return BaseUrl + "/honeybee/support/query_user_icon.do";
            }
        }



        /// <summary>
        /// 获取授权登录url
        /// </summary>
        /// <returns></returns>
        public override string GetAuthorizationUrl()
        {
            UriBuilder builder = new UriBuilder(AuthorizationCodeUrl);
            // forcelogin=true is always sent, and the callback is percent-escaped, so a callback
            // of "a b/c" becomes "a%20b%2Fc".
            builder.Query = string.Format("client_id={0}&response_type=code&redirect_uri={1}&forcelogin=true",
                ClientId, Uri.EscapeDataString(CallbackUrl));
            return builder.ToString();
        }

        public override void GetAccessTokenByCode(string code)
        {
            HttpResponseMessage response = HttpPost(AccessTokenUrl, new {
                client_id = ClientId,
                client_secret = ClientSecret,
                grant_type = "authorization_code",
                code = code
            });

            // On a non-OK status or a missing access_token, the existing token, UID and flag stay
            // unchanged and nothing is reported.
            if (response.StatusCode != System.Net.HttpStatusCode.OK) return;

            JObject json = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            if (json["access_token"] == null) { return; }

            AccessToken = json.Value<string>("access_token");
            // The uid comes from the same token response and is null if that field is absent.
            UID = json.Value<string>("uid");
            isAccessTokenSet = true;
        }

        public T GetUserInfo<T>()
        {
            // For a reference type T, default(T) is null, and that is what a non-OK response
            // returns.
            T userInfo = default(T);
            HttpResponseMessage response = HttpPost(BaseApiUrl, new {
                access_token = AccessToken,
                uid = UID
            });
            if (response.StatusCode != System.Net.HttpStatusCode.OK) return userInfo;
            JObject json = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            if (json != null)
            {
                userInfo = json.ToObject<T>();
            }
            return userInfo;
        }

        public string GetUserImageUrl()
        {
            // No request is made; only a URL is formatted, so a UID of 42 gives QueryUserIconUrl
            // followed by "?userId=42".
            return string.Format("{0}?userId={1}", QueryUserIconUrl,UID);
        }

        public JArray GetClassesInfo(string id)
        {
            // This endpoint takes the token under the name accessToken, while GetUserInfo sends
            // access_token.
            HttpResponseMessage response = HttpPost(QueryClassesUrl, new { userid = id, accessToken = AccessToken});
            if (response.StatusCode != System.Net.HttpStatusCode.OK) return null;
            string json = response.Content.ReadAsStringAsync().Result;
            JObject claseslist = JObject.Parse(json);
            // The "classlist" property is serialized back to text and parsed again; if it is
            // missing, GetValue gives null and ToString throws, and if it is not an array the cast
            // throws.
            return (JArray)JsonConvert.DeserializeObject(claseslist.GetValue("classlist").ToString());
        }

        public JArray GetStudentsInfo(string id)
        {
            HttpResponseMessage response = HttpPost(QueryStudentsUrl, new { classId = id, accessToken = AccessToken });
            if (response.StatusCode != System.Net.HttpStatusCode.OK) return null;
            string json = response.Content.ReadAsStringAsync().Result;
            JObject Userlist = JObject.Parse(json);
            // Same path as GetClassesInfo, but the list is read from the "classuser" property.
            return (JArray)JsonConvert.DeserializeObject(Userlist.GetValue("classuser").ToString());
        }
    }
}
