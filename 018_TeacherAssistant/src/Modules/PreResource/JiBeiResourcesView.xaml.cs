using Quanevel.Common.Controls;
using TeacherAssistant.Modules.PreResource.InnerView;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 集备资源：JiBeiResourcesViewModel 的列表
    /// </summary>
    public partial class JiBeiResourcesView : TUserControl
    {
        public JiBeiResourcesView()
        {
            InitializeComponent();
            DataContext = new JiBeiResourcesViewModel();
        }
    }
}
