namespace TeacherAssistant.Modules.Login.MyShare
{
    /// <summary>
    /// SMyResourseControl.xaml 的交互逻辑 我的分享下的列表
    /// </summary>
    public partial class SMyResourseControl : SMyListControl
    {
        public SMyResourseControl()
        {
            InitializeComponent();
            DataContext = new SMyResourseViewModel();
        }
    }
}
