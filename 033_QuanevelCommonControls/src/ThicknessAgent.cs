using System.Windows;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 繁忙提示的外边距
    /// </summary>
    public class ThicknessAgent
    {
        public ThicknessAgent(Thickness thinkness)
        {
            Thinkness = thinkness;
        }

        public Thickness Thinkness { get; set; }
    }
}
