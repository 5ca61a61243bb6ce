using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;

namespace TeacherAssistant.OpenAuth
{
    /// <summary>
    /// OAuth2 client of a partner platform: the authorise page, the code-for-token exchange and
    /// form-encoded POSTs to its API.
    /// </summary>
    public abstract class OpenAuthenticationClientBase
    {
        protected bool isAccessTokenSet;

        protected OpenAuthenticationClientBase(string clientId, string clientSecret, string baseUrl, string callbackUrl, string accessToken = null)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            BaseUrl = baseUrl;
            CallbackUrl = callbackUrl;
            AccessToken = accessToken;
        }

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }
        public string BaseUrl { get; private set; }
        public string CallbackUrl { get; private set; }
        public string AccessToken { get; protected set; }
        public bool IsAuthorized { get { return isAccessTokenSet; } }

        protected abstract string BaseApiUrl { get; }
        protected abstract string AuthorizationCodeUrl { get; }
        protected abstract string AccessTokenUrl { get; }

        public abstract string GetAuthorizationUrl();
        public abstract void GetAccessTokenByCode(string code);

        /// <summary>
        /// Posts the public properties of parameters as a form.
        /// </summary>
        protected HttpResponseMessage HttpPost(string url, object parameters)
        {
            var fields = new List<KeyValuePair<string, string>>();
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(parameters))
            {
                var value = p.GetValue(parameters);
                fields.Add(new KeyValuePair<string, string>(p.Name, value == null ? string.Empty : value.ToString()));
            }
            using (var client = new HttpClient())
            {
                return client.PostAsync(url, new FormUrlEncodedContent(fields)).Result;
            }
        }
    }
}
