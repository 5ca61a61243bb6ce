namespace Quanevel.Common.Controls.Windows
{
    /// <summary>
    /// 繁忙提示，由Msg.ShowBusy返回，用于关闭这一个提示
    /// </summary>
    public interface IMsgBusy
    {
        void Close();
    }
}
