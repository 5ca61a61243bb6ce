/*
 * Window showing one student's practice details. It builds a view model from the member id and
 * name, hands it the browser control, and starts the query once loaded. The browser is disposed on
 * close, and the window can be dragged by its title or body.
 */
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Controls;
namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// LookDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class LookDetailView : TWindow
    {
        /// <summary>
        /// 查看练习详情
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="studentName"></param>
        public LookDetailView(string memberId,string studentName)
        {
            InitializeComponent();
            LookDetailViewModel _model = new LookDetailViewModel(memberId, studentName);
            DataContext = _model;
            _model.Browser = browser;
            // The query runs after the window has loaded rather than in the constructor.
            Loaded+=(s,d)=>{ _model.QueryDetail();};
        }
        void TWindow_Closed(object sender, System.EventArgs e)
        {
            // The browser is released here because the window owns it.
            this.browser.Dispose();         
        }

        protected override void TitlePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.TitlePanel_MouseLeftButtonDown(sender, e);
            // Title-bar presses move the whole window after the base handling.
            this.DragMove();
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
