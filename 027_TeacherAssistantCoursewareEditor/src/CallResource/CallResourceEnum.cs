namespace TeacherAssistant.CoursewareEditor.Model.CallResource
{
    /// <summary>
    /// 调用资源类型
    /// </summary>
    public enum CallResourcesType
    {
        /// <summary>
        /// 我的资源
        /// </summary>
        MyResources = 0x0,
        /// <summary>
        /// 共享资源库
        /// </summary>
        ShareResources = 0x1,
        /// <summary>
        /// 精品资源库
        /// </summary>
        ClassicResources = 0x2,
        /// <summary>
        /// 0x3 is skipped, so values are not contiguous.
        /// </summary>
        JiBeiRescources = 0x4
    }

    /// <summary>
    /// 同步的状态
    /// </summary>
    public enum ProgressState
    {
        /// <summary>
        /// 工作中
        /// </summary>
        Working = 4,
        /// <summary>
        /// 暂停
        /// </summary>
        Paused = 6,
        /// <summary>
        /// 结束
        /// </summary>
        Ended,
        /// <summary>
        /// 错误
        /// </summary>
        Error,
        /// <summary>
        /// 没有网络
        /// </summary>
        NoNetwork
    }

    /// <summary>
    /// 同步进度条类型
    /// </summary>
    public enum ProgressTextType
    {
        /// <summary>
        /// 空
        /// </summary>
        None = 0,
        /// <summary>
        /// 上传
        /// </summary>
        Upload = 0x1,
        /// <summary>
        /// 下载
        /// </summary>
        DownLoad = 0x2,
        /// <summary>
        /// 同步
        /// </summary>
        Sync = 0x3,
        /// <summary>
        /// 导出
        /// </summary>
        Export
    }

    /// <summary>
    /// 进度条类型
    /// </summary>
    public enum ProgressType
    {
        /// <summary>
        /// 空
        /// </summary>
        None = 0,
        /// <summary>
        /// 进度条
        /// </summary>
        Bar_Auto = 1,
        /// <summary>
        /// 进度条
        /// </summary>
        Bar = 0x2,
        /// <summary>
        /// 进度条
        /// </summary>
        Bar_Value,
        /// <summary>
        /// 进度条，有按钮
        /// </summary>
        Bar_Value_Button
    }

    /// <summary>
    /// 资源状态
    /// </summary>
    public enum ResSyncState
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,
        /// <summary>
        /// 下载中
        /// </summary>
        Downdowning,
        /// <summary>
        /// 编辑中
        /// </summary>
        Editing,
        /// <summary>
        /// 同步中
        /// </summary>
        Syncing,
        /// <summary>
        /// 上传中
        /// </summary>
        UpLoading,
        /// <summary>
        /// 自定义
        /// </summary>
        Customize
    }
}
