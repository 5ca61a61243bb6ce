/*
 * Wraps one paged list response deserialized by Newtonsoft.Json: a result code and its
 * description, the total count, page size, current page and that page's MessageInfoModel items.
 * IsSucceed and PageCount are derived from these on each read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TeacherAssistant.Models
{
    public class MessageListModel
    {
    
        private string result;
        /// <summary>
        /// 返回码
        /// </summary>
        [JsonProperty("result")]
        public string Result
        {
            get { return this.result; }
            set { this.result = value; }
        }
        private string resultDesc;
        /// <summary>
        /// 返回码的描述
        /// </summary>
        [JsonProperty("resultDesc")]
        public string ResultDesc
        {
            get { return this.resultDesc; }
            set { this.resultDesc = value; }
        }
        private int count;
        /// <summary>
        /// 总数量
        /// </summary>
        [JsonProperty("count")]
        public int Count
        {
            get { return this.count; }
            set { this.count = value; }
        }
        private int pageSize;
        /// <summary>
        /// 每一页显示数量
        /// </summary>
        [JsonProperty("pageSize")]
        public int PageSize
        {
            get { return this.pageSize; }
            set { this.pageSize = value; }
        }
        private int currPage;
        /// <summary>
        /// 当前页码
        /// </summary>
        [JsonProperty("currPage")]
        public int CurrPage
        {
            get { return this.currPage; }
            set { this.currPage = value; }
        }
        /// <summary>
        /// 数据
        /// </summary>
        private List<MessageInfoModel> data;
        /// <summary>
        /// 数据
        /// </summary>
        [JsonProperty("data")]
        public List<MessageInfoModel> list
        {
            get { return this.data; }
            set { this.data = value; }
        }
        /// <summary>
        /// 是否请求成功
        /// </summary>
        public bool IsSucceed
        {
            get
            {
                // True only when Result equals this exact six-character string; a null Result
                // gives false.
                return this.Result == "000000";
            }
        }
        /// <summary>
        /// Ceiling division of Count by PageSize, never below 1: Count 25 and PageSize 10 give 2
        /// with remainder 5, so 3; Count 20 gives 2; Count 0 gives 0, raised to 1.
        /// </summary>
        public int PageCount {
            get {
                // A zero or negative PageSize returns 1 before the division, which would otherwise
                // throw on zero.
                if (this.PageSize <= 0) return 1;
                int result = this.Count / this.PageSize;
                if (this.Count % this.PageSize != 0)result++;
                if (result == 0) result = 1;
                return result;
            }
        }
    }
  
}
