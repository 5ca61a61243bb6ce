namespace Update
{
    /// <summary>
    /// 界面类型
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// Show方法 不会阻挡调用线程的执行
        /// </summary>
        Show,

        /// <summary>
        /// ShowDialog方法会阻挡调用线程的执行直到关闭窗口
        /// </summary>
        ShowDialog,

        /// <summary>
        /// 下载完成的UI界面
        /// </summary>
        ComletedShow
    }
}
