using System.Collections.Generic;

namespace Quanevel.Common.Network
{
    /// <summary>
    /// 分页查询的一页结果
    /// </summary>
    public class PageListAgent<T>
    {
        public List<T> DataList { get; set; } = new List<T>();

        public PageInfoAgent PageInfo { get; set; }

        /// <summary>教育云资源列表所带的预览开关、预览地址和计浏览量地址（data.canPreview 等）</summary>
        public string CanPreview { get; set; }

        public string PreviewUrl { get; set; }

        public string AddViewCount { get; set; }

        /// <summary>记录总数，不分 pageInfo 而以 pageNum 分页的列表所带（data.total，如精品习题）</summary>
        public int Total { get; set; }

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
