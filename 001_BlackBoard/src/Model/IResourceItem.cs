namespace Quanevel.Common.Data.Interface
{
    /// <summary>
    /// 批阅的资源（图片）。
    /// </summary>
    public interface IResourceItem
    {
        string Fid { get; }

        /// <summary>
        /// 底图下载地址
        /// </summary>
        string FileUrl1 { get; }

        /// <summary>
        /// "0"：老批阅图（底图与批阅图分开）；其他：新批阅图
        /// </summary>
        string IsUpdate { get; set; }

        /// <summary>
        /// 本机保存的批阅图
        /// </summary>
        string BrushLocalUrl { get; set; }
    }

    /// <summary>
    /// 资源上已上传的批阅图。
    /// </summary>
    public interface IBrushNote
    {
        string BrushFid { get; }
        string BrushDownUrl { get; }
        string BrushFileName { get; }
    }
}
