using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 精品习题：平台的精品题库，按考点、难度查看，可收藏、抽题组成检测
    /// </summary>
    public partial class ClassicExerciseView : TUserControl
    {
        ClassicExerciseViewModel Model;

        public ClassicExerciseView()
        {
            InitializeComponent();
            Model = new ClassicExerciseViewModel();
            DataContext = Model;
            Model.Browser = browser;
            CefBrowserManager.CefBrowsers.Add(browser);
        }
    }
}
