using System.Windows.Controls;

namespace TeacherAssistant.Controls.CommentControl
{
    /// <summary>
    /// The tag panel of a resource's details in ResourcePreviewSecondaryView (its field tagControl).
    /// </summary>
    public class TagControl : UserControl
    {
    }

    /// <summary>
    /// The reply panel of ResourcePreviewSecondaryView (its field reply).
    /// </summary>
    public class ReplyControl : UserControl
    {
    }
}
