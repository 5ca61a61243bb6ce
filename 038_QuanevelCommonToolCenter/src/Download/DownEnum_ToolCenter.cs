namespace Quanevel.Common.ToolCenter.Download
{
    /*下载枚举*/
    public enum DownEnum_ToolCenter
    {
        /*正在下载*/
        Loading,
        /*等待下载*/
        WaitLoading,
        /*下载完成*/
        Conplate,
        /*普通未下载*/
        Normal,
        /*下载暂停*/
        Pause,
        /*取消下载*/
        Cancle,
        /*下载出错*/
        Error
    }
}
