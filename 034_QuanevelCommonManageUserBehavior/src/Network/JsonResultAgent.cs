using Newtonsoft.Json.Linq;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class JsonResultAgent
    {
        /// <summary>
        /// 请求成功且返回了JSON对象
        /// </summary>
        public bool IsSucceed { get; set; }

        public JObject JObject { get; set; }

        /// <summary>
        /// The answer's "data" as T; default when the request failed or carries no data.
        /// </summary>
        public T GetData<T>()
        {
            JToken data = JObject == null ? null : JObject["data"];
            if (data == null || data.Type == JTokenType.Null)
            {
                return default(T);
            }
            return data.ToObject<T>();
        }
    }
}
