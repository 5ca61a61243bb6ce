namespace Quanevel.Common.Controls.VideoEditer
{
    /// <summary>
    /// 视频剪辑窗口: the clip editor a saved clip comes from (VideoSaveViewModel closes it after
    /// saving a clip of the common kind).
    /// </summary>
    public class VideoEditerControl : ShellWindow
    {
    }
}
