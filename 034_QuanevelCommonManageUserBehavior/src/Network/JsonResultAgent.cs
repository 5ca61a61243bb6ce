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
    }
}
