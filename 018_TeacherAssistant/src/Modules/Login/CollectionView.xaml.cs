using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// 我的收藏: the collected resources and the collected guidances, one tab each.
    /// </summary>
    public partial class CollectionView : TUserControl
    {
        public CollectionView()
        {
            InitializeComponent();
        }
    }
}
