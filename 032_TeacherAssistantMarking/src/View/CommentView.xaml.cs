using System.Windows.Controls;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// The composition's overall and sentence comments.
    /// </summary>
    public sealed partial class CommentView : UserControl
    {
        public CommentView()
        {
            InitializeComponent();
        }

        public string Comment
        {
            get => commentText.Text;
            set => commentText.Text = value;
        }

        public string Detail
        {
            get => detailText.Text;
            set => detailText.Text = value;
        }
    }
}
