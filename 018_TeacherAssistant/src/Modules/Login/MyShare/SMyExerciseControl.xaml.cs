namespace TeacherAssistant.Modules.Login.MyShare
{
    /// <summary>
    /// SMyExerciseControl.xaml 的交互逻辑 我的分享下的列表
    /// </summary>
    public partial class SMyExerciseControl : SMyListControl
    {
        public SMyExerciseControl()
        {
            InitializeComponent();
            DataContext = new SMyExerciseViewModel();
        }
    }
}
