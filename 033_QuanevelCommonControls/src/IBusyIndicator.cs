using System.Windows;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 可显示繁忙状态的窗体
    /// </summary>
    public interface IBusyIndicator
    {
        bool IsBusy { get; set; }

        object BusyContent { get; set; }

        Thickness BusyIndicatorOffset { get; }

        void SetMarginOffset(ThicknessAgent tAgent);
    }
}
