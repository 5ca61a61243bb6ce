using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Services
{
    internal static class HttpClientExtensions
    {
        /// <summary>
        /// GETs the URI and reads the JSON reply as T; a failed status throws.
        /// </summary>
        public static async Task<T> GetAsync<T>(this HttpClient client, string requestUri, JsonSerializerSettings settings)
        {
            using (var response = await client.GetAsync(requestUri))
            {
                return await ReadAsync<T>(response, settings);
            }
        }

        /// <summary>
        /// POSTs the content and reads the JSON reply as T; a failed status throws.
        /// </summary>
        public static async Task<T> PostAsync<T>(this HttpClient client, string requestUri, HttpContent content, JsonSerializerSettings settings)
        {
            using (var response = await client.PostAsync(requestUri, content))
            {
                return await ReadAsync<T>(response, settings);
            }
        }

        /// <summary>
        /// The object as UTF-8 JSON content; content passed in is returned as it is.
        /// </summary>
        public static HttpContent ToStringContent(this object parameters)
        {
            if (parameters is HttpContent content)
                return content;
            return new StringContent(JsonConvert.SerializeObject(parameters), Encoding.UTF8, "application/json");
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response, JsonSerializerSettings settings)
        {
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), settings);
        }
    }
}
