namespace MireRa.Windows.Controls
{
    /// <summary>
    /// 板擦的擦法
    /// </summary>
    public enum EraserType
    {
        /// <summary>
        /// 局部擦除
        /// </summary>
        DirtyPoint,

        /// <summary>
        /// 整笔擦除
        /// </summary>
        All
    }
}
