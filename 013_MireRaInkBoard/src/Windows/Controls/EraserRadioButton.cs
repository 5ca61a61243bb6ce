namespace MireRa.Windows.Controls
{
    /// <summary>
    /// 板擦按钮：已选中时再点一下即确认（打开板擦选项）
    /// </summary>
    public class EraserRadioButton : ConfirmedRadioButton
    {
    }
}
