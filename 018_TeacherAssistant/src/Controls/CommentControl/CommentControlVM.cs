using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Models.Comments;
using TeacherAssistant.Services;

namespace TeacherAssistant.Controls.CommentControl
{
    /// <summary>
    /// The comments on one business object (businessType "6": a pushed classroom): the list of root
    /// comments, each a ReplyItem with its own replies, and the box for a new comment.
    /// </summary>
    public class CommentControlVM : NotifyBase
    {
        private readonly string businessId;
        private readonly string businessType;
        private readonly bool canDelete;

        public CommentControlVM(string businessId, string businessType, bool canDelete, bool canComment)
        {
            this.businessId = businessId;
            this.businessType = businessType;
            this.canDelete = canDelete;
            VisCommentBox = canComment ? Visibility.Visible : Visibility.Collapsed;
            SubmitCom = new DelegateCommand(OnSubmit);
            DeleteItemCom = new DelegateCommand<ReplyItem>(OnDeleteItem);
        }

        public ICommand SubmitCom { get; private set; }
        public ICommand DeleteItemCom { get; private set; }

        /// <summary>是否显示评论输入框</summary>
        public Visibility VisCommentBox { get; private set; }

        private ObservableCollection<ReplyItem> _itemSource = new ObservableCollection<ReplyItem>();
        public ObservableCollection<ReplyItem> ItemSource
        {
            get { return _itemSource; }
            set
            {
                _itemSource = value;
                RaisePropertyChanged("ItemSource");
            }
        }

        private readonly int _commentNum = Convert.ToInt32(string.IsNullOrEmpty(CustomConfiguration.CommentsLength)
                                            ? "140"
                                            : CustomConfiguration.CommentsLength);
        /// <summary>可输入的最大长度</summary>
        public int CommentNum
        {
            get { return _commentNum; }
        }

        private string _commentContent = string.Empty;
        /// <summary>
        /// Text longer than CommentNum is refused and the previous text kept, as in ReplyItem.
        /// </summary>
        public string CommentContent
        {
            get { return _commentContent; }
            set
            {
                VisContentErro = Visibility.Collapsed;
                if ((value ?? string.Empty).Length <= CommentNum)
                {
                    _commentContent = value ?? string.Empty;
                }
                RaisePropertyChanged("CommentContent");
                RaisePropertyChanged("CommentAllowNum");
            }
        }

        /// <summary>剩余可输入文字</summary>
        public int CommentAllowNum
        {
            get { return CommentNum - CommentContent.Length; }
        }

        private Visibility _visContentErro = Visibility.Collapsed;
        public Visibility VisContentErro
        {
            get { return _visContentErro; }
            set
            {
                _visContentErro = value;
                RaisePropertyChanged("VisContentErro");
            }
        }

        private bool _submitIsEnabled = true;
        public bool SubmitIsEnabled
        {
            get { return _submitIsEnabled; }
            set
            {
                _submitIsEnabled = value;
                RaisePropertyChanged("SubmitIsEnabled");
            }
        }

        /// <summary>
        /// Loads the root comments, newest first. A request error keeps the current list.
        /// </summary>
        public void QueryItemList()
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            AsyncHelper.DoAsync(() =>
            {
                return CommentsManager.Instance.GetCommentAndReply(businessId, businessType, null, 1, 1000);
            }, (r) =>
            {
                if (r.Error == null)
                {
                    var list = r.Result == null || r.Result.DataList == null
                        ? Enumerable.Empty<ReplyEntity>()
                        : r.Result.DataList;
                    ItemSource = new ObservableCollection<ReplyItem>(list.Select(NewItem).OrderByDescending(o => o.CreateTime));
                }
            });
        }

        private ReplyItem NewItem(ReplyEntity entity)
        {
            return new ReplyItem(entity) { VisBtnDelete = canDelete ? Visibility.Visible : Visibility.Collapsed };
        }

        /// <summary>
        /// Posts a root comment (type "1", parent "0") and puts it at the top of the list.
        /// </summary>
        private void OnSubmit()
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            if (string.IsNullOrEmpty(CommentContent.Trim()))
            {
                VisContentErro = Visibility.Visible;
                return;
            }
            SubmitIsEnabled = false;
            var c = new Comment
            {
                BusinessId = businessId,
                BusinessType = businessType,
                Content = CommentContent,
                Account = App.User.UserId,
                RealName = App.User.RealName,
                Type = "1",
                ParentId = "0",
                Score = string.Empty
            };
            AsyncHelper.DoAsync<string>(() =>
            {
                return CommentsManager.Instance.AddComment(c, null);
            }, (r) =>
            {
                SubmitIsEnabled = true;
                if (r.Error == null && !string.IsNullOrEmpty(r.Result))
                {
                    ItemSource.Insert(0, NewItem(new ReplyEntity
                    {
                        Id = r.Result,
                        Account = c.Account,
                        BusinessId = c.BusinessId,
                        BusinessType = c.BusinessType,
                        Content = c.Content,
                        ParentId = c.ParentId,
                        RealName = c.RealName,
                        Type = c.Type,
                        CreateTime = DateTime.Now,
                        UserId = App.User.UserId,
                        PlatformCode = App.User.PlatformCode
                    }));
                    CommentContent = string.Empty;
                }
                else
                {
                    Msg.ShowPrompt("评论失败", PromptEnum.Warning);
                }
            });
        }

        private void OnDeleteItem(ReplyItem item)
        {
            if (item == null) return;
            AsyncHelper.DoAsync<bool>(() =>
            {
                return CommentsManager.Instance.DeleteReply(item.Id);
            }, (r) =>
            {
                if (r.Error == null && r.Result)
                {
                    ItemSource.Remove(item);
                }
                else
                {
                    Msg.ShowPrompt("删除评论失败", PromptEnum.Warning);
                }
            });
        }
    }
}
