using System.Windows.Controls;

namespace TeacherAssistant.Controls.CommentControl
{
    /// <summary>
    /// 评论区: shows a CommentControlVM (its DataContext): the box for a new comment and the
    /// comments with their replies.
    /// </summary>
    public partial class CommentControl : UserControl
    {
        public CommentControl()
        {
            InitializeComponent();
        }
    }
}
