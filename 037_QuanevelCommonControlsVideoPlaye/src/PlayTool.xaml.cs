/*
 * Exposes the position slider and the current-time and duration text blocks declared in the
 * control's markup, so code outside the control can read and update them directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quanevel.Common.Controls.VideoPlayer
{
    /// <summary>
    /// PlayTool.xaml 的交互逻辑
    /// </summary>
    public partial class PlayTool : TUserControl
    {
        public Slider SliderCurrent
        {
            get { return sliderCurrent; }
        }

        public TextBlock TbCurrent
        {
            get { return tbCurrent; }
        }

        public TextBlock TbDuration
        {
            get { return tbDuration; }
        }

        public PlayTool()
        {
            InitializeComponent();
        }
    }
}
