using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// 接口返回结果:服务器的应答{"result":"000000","resultStr":"...","data":...}
    /// </summary>
    public class JsonResultAgent
    {
        /// <summary>
        /// 服务器表示成功的结果码
        /// </summary>
        public const string SucceedCode = "000000";

        public JsonResultAgent()
        {
        }

        /// <summary>
        /// Wraps a reply parsed elsewhere (an upload's answer) so the same rules apply to it; the two
        /// strings name the request and are not kept.
        /// </summary>
        public JsonResultAgent(JObject jObject, string url, string postData)
        {
            JObject = jObject;
            JsonString = jObject == null ? null : jObject.ToString();
        }

        /// <summary>
        /// 应答原文;请求失败时为null
        /// </summary>
        public string JsonString { get; set; }

        /// <summary>
        /// 应答的JSON对象;请求失败或应答不是JSON对象时为null
        /// </summary>
        public JObject JObject { get; set; }

        /// <summary>
        /// 结果码(result)
        /// </summary>
        public string Result
        {
            get { return JObject == null ? null : JObject.Value<string>("result"); }
        }

        /// <summary>
        /// 结果说明(resultStr)
        /// </summary>
        public string ResultMsg
        {
            get { return JObject == null ? null : JObject.Value<string>("resultStr"); }
        }

        /// <summary>
        /// 结果码的描述(resultDesc)
        /// </summary>
        public string ResultDesc
        {
            get { return JObject == null ? null : JObject.Value<string>("resultDesc"); }
        }

        /// <summary>
        /// 服务器应答了且结果码为000000
        /// </summary>
        public bool IsSucceed
        {
            get { return Result == SucceedCode; }
        }

        /// <summary>
        /// 同IsSucceed,不记日志(记日志用PrintErrorLog)
        /// </summary>
        public bool CheckIsSucceed
        {
            get { return IsSucceed; }
        }

        /// <summary>
        /// 失败时把应答记入日志
        /// </summary>
        public void PrintErrorLog()
        {
            if (!IsSucceed)
            {
                Log.Error("接口返回失败:" + JsonString);
            }
        }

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

        /// <summary>
        /// "data" as a list: data itself when it is an array, else data.list; empty when neither is there.
        /// </summary>
        public List<T> GetListData<T>()
        {
            JToken data = JObject == null ? null : JObject["data"];
            if (data != null && data.Type == JTokenType.Object)
            {
                data = data["list"];
            }
            if (data == null || data.Type != JTokenType.Array)
            {
                return new List<T>();
            }
            return data.ToObject<List<T>>();
        }

        /// <summary>
        /// A ranking's list: as GetListData (data, or data.list).
        /// </summary>
        public List<T> GetMyListData<T>()
        {
            return GetListData<T>();
        }

        /// <summary>
        /// An unpaged list (data is the array itself): as GetListData.
        /// </summary>
        public List<T> GetMyNopageListData<T>()
        {
            return GetListData<T>();
        }

        /// <summary>
        /// One page: data.list and data.pageInfo.
        /// </summary>
        public PageListAgent<T> GetPageData<T>()
        {
            var page = new PageListAgent<T> { DataList = GetListData<T>() };
            JToken data = JObject == null ? null : JObject["data"];
            JToken pageInfo = data != null && data.Type == JTokenType.Object ? data["pageInfo"] : null;
            if (pageInfo != null && pageInfo.Type == JTokenType.Object)
            {
                page.PageInfo = pageInfo.ToObject<PageListAgent<T>.PageInfoAgent>();
            }
            if (data != null && data.Type == JTokenType.Object)
            {
                page.CanPreview = (string)data["canPreview"];
                page.PreviewUrl = (string)data["previewUrl"];
                page.AddViewCount = (string)data["addViewCount"];
                page.Total = (int?)data["total"] ?? 0;
            }
            return page;
        }

        public override string ToString()
        {
            return JsonString ?? string.Empty;
        }
    }
}
