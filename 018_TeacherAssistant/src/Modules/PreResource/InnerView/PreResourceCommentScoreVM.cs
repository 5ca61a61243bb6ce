using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    /// <summary>
    /// 共享资源预览（评论、评分）：shows the resource in ResourcePreviewView; its download button
    /// runs DownloadCommand with the resource.
    /// </summary>
    public class PreResourceCommentScoreVMForShare
    {
        public PreResourceCommentScoreVMForShare(ShareResFile res, string commentType, TeachingChapter chapter)
        {
            Item = res;
            CommentType = commentType;
            Chapter = chapter;
        }

        public ShareResFile Item { get; private set; }

        /// <summary>The kind of the comments and scores ("1": shared resources).</summary>
        public string CommentType { get; private set; }

        public TeachingChapter Chapter { get; private set; }

        public DelegateCommand<ShareResFile> DownloadCommand { get; set; }

        public void ShowDialog()
        {
            var view = new ResourcePreviewView(Item.ResId, Item.FileExt, null, "", false, Item.isShare == 1, Item.IsCollected,
                Item.LocalRes == null ? "" : Item.LocalRes.FileFullPath, Item.Source, Item.CreatorId, Item.ShareType);
            view.SetTittle(Item.Title);
            view.DataContext = this;
            view.ShowDialog();
        }
    }

    /// <summary>
    /// 精品资源（或教育云资源）预览：shows the resource in ResourcePreviewView; its download button
    /// runs DownloadCommand with the resource.
    /// </summary>
    public class PreResourceCommentScoreVMForClassical
    {
        /// <summary>An educational cloud resource (its preview counts through the cloud).</summary>
        public bool isEduResource;

        public PreResourceCommentScoreVMForClassical(ClassicResFile res, string commentType, TeachingChapter chapter)
        {
            Item = res;
            CommentType = commentType;
            Chapter = chapter;
        }

        public ClassicResFile Item { get; private set; }

        /// <summary>The kind of the comments and scores ("2": classic, "5": educational cloud).</summary>
        public string CommentType { get; private set; }

        public TeachingChapter Chapter { get; private set; }

        public DelegateCommand<ClassicResFile> DownloadCommand { get; set; }

        public void ShowDialog()
        {
            var view = new ResourcePreviewView(Item.Res.ResId, Item.FileExt, null, "", false, false, Item.IsCollected, "", Item.Res.Source);
            view.SetTittle(Item.Title);
            view.DataContext = this;
            view.ShowDialog();
        }
    }
}
