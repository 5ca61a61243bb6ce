/*
 * Dialog that lets the user pick a teaching chapter from the tree under the current chapter root;
 * the caller opens it modally and, on a true DialogResult, reads SelectedChapter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// MoveView.xaml 的交互逻辑
    /// </summary>
    public partial class MoveView : TWindow
    {
        /// <summary>
        /// 获取选择的章节
        /// </summary>
        public TeachingChapter SelectedChapter
        {
            get
            {
                // Null when nothing is selected or when the selected item is not a
                // TeachingChapter.
                return this.treeView.SelectedItem as TeachingChapter;
            }
        }


        public MoveView()
        {
            InitializeComponent();
            var data= UserManager.Instance.GetNoRootTeachingChapterTreeByRoot(App.CurrentTeachingChapterId);
            this.treeView.ItemsSource =data;
        }

       
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Confirming with no selection is refused, so a true DialogResult always comes with a
            // selected tree item.
            if(this.treeView.SelectedItem==null)
            {
                Msg.ShowInfo("选择的章节不能为空！");
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by pressing and dragging on the element wired to this
            // handler.
            this.DragMove();
        }
    }
}
