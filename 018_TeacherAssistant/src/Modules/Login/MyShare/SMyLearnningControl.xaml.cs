namespace TeacherAssistant.Modules.Login.MyShare
{
    /// <summary>
    /// SMyLearnningControl.xaml 的交互逻辑 我的分享下的列表
    /// </summary>
    public partial class SMyLearnningControl : SMyListControl
    {
        public SMyLearnningControl()
        {
            InitializeComponent();
            DataContext = new SMyLearnningViewModel();
        }
    }
}
