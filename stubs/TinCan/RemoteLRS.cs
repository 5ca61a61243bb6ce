// Stand-in for TinCan (TinCanAPI .NET): RemoteLRS posts a statement to the LRS's statements resource.
using System;
using System.Net;
using System.Text;

namespace TinCan
{
    public class RemoteLRS
    {
        private readonly string endpoint;
        private readonly string auth;

        public RemoteLRS(string endpoint, string username, string password)
        {
            this.endpoint = endpoint.EndsWith("/") ? endpoint : endpoint + "/";
            auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
        }

        /// <summary>
        /// POSTs the statement to endpoint + "statements"; an HTTP failure throws a WebException.
        /// </summary>
        public void SaveStatement(Statement statement)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.Authorization] = auth;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers["X-Experience-API-Version"] = "1.0.3";
                client.UploadString(endpoint + "statements", "POST", statement.ToJObject().ToString());
            }
        }
    }
}
