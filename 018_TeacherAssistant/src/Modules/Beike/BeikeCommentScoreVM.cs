using System;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Beike.View;
using TeacherAssistant.Modules.Beike.InnerView;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>The courseware a collect from the preview is for.</summary>
    public class CoursewareEventArgs : EventArgs
    {
        public ShareCourseware courseware;
    }

    /// <summary>
    /// 共享/精品课件预览（评论、评分）：shows the courseware in EduxPreviewWindow; its collect
    /// button raises CollectHandler with the courseware.
    /// </summary>
    public class BeikeCommentScoreVM
    {
        public BeikeCommentScoreVM(ShareCourseware courseware, string commentType, string chapterId)
        {
            Item = courseware;
            CommentType = commentType;
            ChapterId = chapterId;
            CollectCommand = new DelegateCommand(() =>
            {
                CollectHandler?.Invoke(this, new CoursewareEventArgs { courseware = Item });
            });
        }

        public ShareCourseware Item { get; private set; }

        /// <summary>The kind of the comments and scores ("3": shared courseware, "4": classic).</summary>
        public string CommentType { get; private set; }

        public string ChapterId { get; private set; }

        public event EventHandler<CoursewareEventArgs> CollectHandler;

        public DelegateCommand CollectCommand { get; private set; }

        public void ShowDialog()
        {
            var window = new EduxPreviewWindow();
            window.DataContext = this;
            window.Title.Text = Item.Title;
            window.ShowDialog();
        }
    }
}
