using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 提交参赛作品：标题、类别和简介（SubmitCansaiZuopinVM）
    /// </summary>
    public partial class SubmitCansaiZuopinView : TWindow
    {
        public SubmitCansaiZuopinView()
        {
            InitializeComponent();
        }
    }
}
