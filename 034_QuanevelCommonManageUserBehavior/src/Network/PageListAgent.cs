using System.Collections.Generic;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// 分页查询的一页结果
    /// </summary>
    public class PageListAgent<T>
    {
        public List<T> DataList { get; set; }

        public PageInfoAgent PageInfo { get; set; }

        /// <summary>
        /// 分页信息
        /// </summary>
        public class PageInfoAgent
        {
            public int RecordCount { get; set; }

            public int TotalPage { get; set; }
        }
    }
}
