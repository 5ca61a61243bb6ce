namespace PreBookRecorder
{
    /// <summary>
    /// 录制区域：全屏、工作区、自定义区域
    /// </summary>
    public enum ShotArea
    {
        Maximized = 0,
        WorkArea = 1,
        Coustmized = 2
    }

    /// <summary>
    /// Who opens the recorder window.
    /// </summary>
    public enum LaunchType
    {
        招生
    }
}
