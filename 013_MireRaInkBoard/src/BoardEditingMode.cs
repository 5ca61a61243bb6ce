namespace MireRa.InkBoard
{
    /// <summary>
    /// 白板的操作模式，与 Course.EditingModeType 的取值一致
    /// </summary>
    public enum BoardEditingMode
    {
        Select = 0,
        Pen = 1,
        Eraser = 2,
        Move = 3
    }
}
