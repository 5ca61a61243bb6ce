namespace MireRa.Ink.Pen
{
    /// <summary>
    /// MultiInkCanvas.EditingModeType 的取值，与白板的模式号一致：0 选择，1 画笔，2 板擦，3 移动
    /// </summary>
    public static class EditingModes
    {
        public const int None = 0;

        public const int Ink = 1;

        public const int Erase = 2;

        public const int View = 3;
    }
}
