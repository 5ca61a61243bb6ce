using System.Windows.Controls;

namespace Quanevel.Common.Controls.VideoPlayer
{
    /// <summary>
    /// CutToolNew.xaml 的交互逻辑: PlayerNew's cutting toolbar (range slider and cut button).
    /// </summary>
    public partial class CutToolNew : TUserControl
    {
        public Button BtnCut
        {
            get { return btnCut; }
        }

        public CutToolNew()
        {
            InitializeComponent();
        }
    }
}
