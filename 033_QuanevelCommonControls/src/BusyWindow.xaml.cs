/*
 * A TWindow that the constructor stretches to the full desktop work area, and whose BusyContent
 * string reads and writes the content of its BusyIndicator element.
 */
using System.Windows;
using System.Windows.Controls;


namespace Quanevel.Common.Controls
{
    /// <summary>
    /// BusyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BusyWindow : TWindow
    {
        public BusyWindow()
        {
            InitializeComponent();
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
        }

        public string BusyContent { get { return BusyIndicator.BusyContent.ToString(); } set { BusyIndicator.BusyContent = value; } }
    }
}
