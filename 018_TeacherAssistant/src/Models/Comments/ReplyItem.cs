/*
 * Models one comment or reply and drives its reply panel in the UI. ReplyEntity carries the JSON
 * fields exchanged with the comment service, plus a few display values derived from them.
 * ReplyItem copies those fields in its constructor and adds bindable editing state and commands.
 * Opening the panel through IsReplyOpen loads child replies into ItemSource, newest first.
 * Submitting builds a Comment from ReplyContent and ReplyItemNow, posts it and prepends the new
 * reply locally, while deleting removes a child and lowers NextCount; after either succeeds, fresh
 * excellence-comment data is requested and broadcast as "UpdateExcellenceComment".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Services;
namespace TeacherAssistant.Models.Comments {
    /// <summary>
    /// 评论回复Item
    /// </summary>
    [Serializable]
    public class ReplyEntity : NotifyBase {

        /// <summary>
        /// 主键
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 业务ID
        /// </summary>
        [JsonProperty("businessId")]
        public string BusinessId { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [JsonProperty("businessType")]
        public string BusinessType { get; set; }

        /// <summary>
        /// 评论内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// 评论人账号
        /// </summary>
        [JsonProperty("account")]
        public string Account { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        [JsonProperty("realName")]
        public string RealName { get; set; }
        /// <summary>
        /// 空间地址
        /// </summary>
        [JsonProperty("workspaceUrl")]
        public string WorkspaceUrl { get; set; }
        /// <summary>
        /// 是否显示空间地址
        /// </summary>
        public Visibility VisWorkspaceUrlClick {
            // Derived on each read from WorkspaceUrl: a null or empty URL gives Collapsed,
            // anything else Visible. Setting WorkspaceUrl raises no change notification for this
            // property.
            get {
                if (string.IsNullOrEmpty(WorkspaceUrl)) return Visibility.Collapsed;
                else return Visibility.Visible;
            }
        }
        /// <summary>
        /// 回复个人空间地址
        /// </summary>
        [JsonProperty("replyedWorkspaceUrl")]
        public string ReplyedWorkspaceUrl { get; set; }
        /// <summary>
        /// 是否显示回复个人空间地址
        /// </summary>
        public Visibility VisReplyedWorkspaceUrlClick {
            // Same rule as VisWorkspaceUrlClick, applied to ReplyedWorkspaceUrl.
            get {
                if (string.IsNullOrEmpty(ReplyedWorkspaceUrl)) return Visibility.Collapsed;
                else return Visibility.Visible;
            }
        }

        /// <summary>
        /// Backing field for NextCount, kept separate so that the setter can also notify
        /// NextCountStr.
        /// </summary>
        private int _nextCount;

        /// <summary>
        /// 类型  1：评论 2：回复
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 评论人所属平台
        /// </summary>
        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }

        /// <summary>
        /// 评论父ID
        /// </summary>
        [JsonProperty("parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// 被回复的人的ID
        /// </summary>
        [JsonProperty("replyedUserId")]
        public string ReplyedUserId { get; set; }

        /// <summary>
        /// 被回复的人的姓名
        /// </summary>
        [JsonProperty("replyedRealName")]
        public string ReplyedRealName { get; set; }

        /// <summary>
        /// 被回复的评论是根评论的ID
        /// </summary>
        [JsonProperty("replyedCommentId")]
        public string ReplyedCommentId { get; set; }

        /// <summary>
        /// 下级评论数
        /// </summary>
        [JsonProperty("nextCount")]
        public int NextCount {
            get { return _nextCount; }
            set {
                // Raises change for NextCountStr, the derived text, so it refreshes on every count
                // change, including the increment after a submit and the decrement after a delete.
                _nextCount = value;
                this.RaisePropertyChanged(r => r.NextCountStr);
            }
        }
        public string NextCountStr {
            get {
                // Caps the displayed count: 99 shows "99", while 100 or more shows "99+". Values
                // of 99 or less, negative ones included, are printed as they are.
                return this.NextCount > 99 ? "99+" : this.NextCount.ToString();
            }
        }
        /// <summary>
        /// 评论人所属平台
        /// </summary>
        [JsonProperty("loginPlatformCode")]
        public string LoginPlatformCode { get; set; }
        /// <summary>
        /// 被回复的评论的评论人所属平台
        /// </summary>
        [JsonProperty("replyedLoginPlatformCode")]
        public string ReplyedLoginPlatformCode { get; set; }
        /// <summary>
        /// 评论时间
        /// </summary>
        [JsonProperty("createTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 课件评分 0-3
        /// </summary>
        [JsonProperty("score")]
        public int Score { get; set; }
    }

    /// <summary>
    /// ReplyItem
    /// </summary>
    public class ReplyItem : ReplyEntity {
        /// <summary>
        /// 子评论ItemSource
        /// </summary>
        public ObservableCollection<ReplyItem> ItemSource {
            get { return _itemSource; }
            set {
                // Raising ItemSource on replacement makes bindings switch to the new instance;
                // QueryReplyList relies on this when it swaps in a freshly sorted collection.
                _itemSource = value;
                RaisePropertyChanged("ItemSource");
            }
        }

        /// <summary>
        /// Starts as an empty collection, so submit can insert before any list has been loaded.
        /// </summary>
        private ObservableCollection<ReplyItem> _itemSource = new ObservableCollection<ReplyItem>();
        /// <summary>
        /// Cleared at the start of onReplySubmitCom and set back on each early return and in the
        /// request callback, so a second submit cannot start while one is pending.
        /// </summary>
        private bool _submitIsEnabled = true;

        /// <summary>
        /// 占位符，不能为空
        /// </summary>
        public bool SubmitIsEnabled {
            get { return _submitIsEnabled; }
            set {
                _submitIsEnabled = value;
                RaisePropertyChanged("SubmitIsEnabled");
            }
        }

        /// <summary>
        /// The reply being answered, set by onReplyCom and cleared after a successful submit; null
        /// means the reply goes to this item itself. Its setter raises no change notification.
        /// </summary>
        private ReplyItem _replyItemNow;
        public ReplyItem ReplyItemNow {
            get { return _replyItemNow; }
            set { _replyItemNow = value; }
        }

        private bool _IsReplyOpen = false;
        public bool IsReplyOpen {
            get { return _IsReplyOpen; }
            set {
                // Each time the panel is opened, the child list is queried again; closing the
                // panel leaves ItemSource as it is.
                _IsReplyOpen = value;
                if (value) {
                    this.QueryReplyList();
                    // Queues a code chosen by BusinessType "1" to "6"; any other type queues
                    // nothing.
                    switch (this.BusinessType) {
                        case "1":
                            MessageQueueManage.MessageQueue("PFPL-PC009");
                            break;
                        case "2":
                            MessageQueueManage.MessageQueue("PFPL-PC025");
                            break;
                        case "3":
                            MessageQueueManage.MessageQueue("PFPL-PC057");
                            break;
                        case "4":
                            MessageQueueManage.MessageQueue("PFPL-PC073");
                            break;
                        case "5":
                            MessageQueueManage.MessageQueue("PFPL-PC041");
                            break;
                        case "6":
                            MessageQueueManage.MessageQueue("PFPL-PC084");
                            break;
                    }
                } else {
                    // Same mapping for closing the panel, with a different code per type.
                    switch (this.BusinessType) {
                        case "1":
                            MessageQueueManage.MessageQueue("PFPL-PC012");
                            break;
                        case "2":
                            MessageQueueManage.MessageQueue("PFPL-PC028");
                            break;
                        case "3":
                            MessageQueueManage.MessageQueue("PFPL-PC060");
                            break;
                        case "4":
                            MessageQueueManage.MessageQueue("PFPL-PC076");
                            break;
                        case "5":
                            MessageQueueManage.MessageQueue("PFPL-PC044");
                            break;
                        case "6":
                            MessageQueueManage.MessageQueue("PFPL-PC091");
                            break;
                    }
                }
                // Raised after the load has been started; the list itself is filled later, in the
                // query callback.
                RaisePropertyChanged("IsReplyOpen");
            }
        }

        private string _replyContent = string.Empty;
        /// <summary>
        /// 编辑的内容
        /// </summary>
        public string ReplyContent {
            get { return _replyContent; }
            set {
                // Any edit hides the empty-content error left by a rejected submit.
                this.VisContentErro = Visibility.Collapsed;
                // Input longer than ReplyNum is dropped and the previous text kept: with ReplyNum
                // 140, a 141-character value leaves _replyContent unchanged. The change is still
                // raised, so the bound text reads the kept value back.
                if (value.Length <= this.ReplyNum) {
                    _replyContent = value;
                }
                RaisePropertyChanged("ReplyContent");
                // ReplyAllowNum is derived from the content, so it must be notified together with
                // it.
                RaisePropertyChanged("ReplyAllowNum");
            }
        }

        /// <summary>
        /// 剩余可编辑文字
        /// </summary>
        public int ReplyAllowNum {
            // Characters left to type, e.g. 140 − 20 entered = 120. The setter rejects over-long
            // text, so this stays at zero or above unless ReplyNum is lowered after text was
            // entered.
            get { return this.ReplyNum - this.ReplyContent.Length; }
        }

        /// <summary>
        /// The limit comes from CustomConfiguration.CommentsLength, falling back to 140 when that
        /// is null or empty. Convert.ToInt32 throws a FormatException for a non-numeric setting
        /// when the item is constructed.
        /// </summary>
        private int _replyNum = Convert.ToInt32(string.IsNullOrEmpty(CustomConfiguration.CommentsLength)
                                            ? "140"
                                            : CustomConfiguration.CommentsLength);
        /// <summary>
        /// 编辑可输入最大长度
        /// </summary>
        public int ReplyNum {
            get { return _replyNum; }
            set {
                _replyNum = value;
                RaisePropertyChanged("ReplyNum");
            }
        }
        /// <summary>
        /// Made Visible by onReplySubmitCom when the content is blank or is only the reply prefix;
        /// any edit to ReplyContent hides it again.
        /// </summary>
        private Visibility _visContentErro = Visibility.Collapsed;

        /// <summary>
        /// 是否显示content错误
        /// </summary>
        public Visibility VisContentErro {
            get { return _visContentErro; }
            set {
                _visContentErro = value;
                RaisePropertyChanged("VisContentErro");
            }
        }

        private Visibility _visReReplyName = Visibility.Visible;

        /// <summary>
        /// 回复人名字button
        /// </summary>
        public Visibility VisReReplyName {
            // Starts Visible; the setter raises no change notification.
            get { return _visReReplyName; }
            set { _visReReplyName = value; }
        }
        /// <summary>
        /// 课件评分是否显示
        /// </summary>
        public Visibility VisRating {
            // Visible only for a positive Score. Replies created by submit get Score 0, so they
            // show no rating.
            get { return this.Score > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Collapsed by default. Children loaded by QueryReplyList or created by submit copy this
        /// item's value, so a value set on a comment carries over to its replies.
        /// </summary>
        private Visibility _visBtnDelete = Visibility.Collapsed;
        /// <summary>
        /// 删除按钮可否显示
        /// </summary>
        public Visibility VisBtnDelete {
            get { return _visBtnDelete; }
            set {
                _visBtnDelete = value;
                RaisePropertyChanged("VisBtnDelete");
            }
        }

        #region Command

        public ICommand ReplyCom { get; private set; }
        public ICommand ReplySubmitCom { get; private set; }
        public ICommand ReplyNameCom { get; private set; }
        public ICommand ReReplyNameCom { get; private set; }
        public ICommand DeleteReplyItemCom { get; private set; }
        #endregion
        #region 构造方法

        /// <summary>
        /// LoginPlatformCode and ReplyedLoginPlatformCode are copied along with the other fields.
        /// </summary>
        public ReplyItem(ReplyEntity item) {
            this.Account = item.Account;
            this.BusinessId = item.BusinessId;
            this.BusinessType = item.BusinessType;
            this.Content = item.Content;
            this.CreateTime = item.CreateTime;
            this.Id = item.Id;
            this.ParentId = item.ParentId;
            this.PlatformCode = item.PlatformCode;
            this.LoginPlatformCode = item.LoginPlatformCode;
            this.ReplyedLoginPlatformCode = item.ReplyedLoginPlatformCode;
            this.RealName = item.RealName;
            this.ReplyedCommentId = item.ReplyedCommentId;
            this.ReplyedRealName = item.ReplyedRealName;
            this.ReplyedUserId = item.ReplyedUserId;
            this.Score = item.Score;
            this.Type = item.Type;
            this.UserId = item.UserId;
            this.WorkspaceUrl = item.WorkspaceUrl;
            this.NextCount = item.NextCount;
            this.ReplyedWorkspaceUrl = item.ReplyedWorkspaceUrl;
            // Commands are created per instance. ReplyCom and DeleteReplyItemCom take the target
            // ReplyItem as their parameter, while the other three act on this instance's own
            // fields.
            ReplyCom = new DelegateCommand<ReplyItem>(onReplyCom);
            ReplySubmitCom = new DelegateCommand(onReplySubmitCom);
            ReplyNameCom = new DelegateCommand(onReplyNameCom);
            ReReplyNameCom = new DelegateCommand(onReReplyNameCom);
            DeleteReplyItemCom = new DelegateCommand<ReplyItem>(onDeleteReplyItemCom);
        }

        private void onDeleteReplyItemCom(ReplyItem item) {
            // DeleteReply runs through AsyncHelper.DoAsync, and the second delegate handles its
            // outcome through r.Error and r.Result.
            AsyncHelper.DoAsync<bool>(() => {
                return CommentsManager.Instance.DeleteReply(item.Id);
            }, (r) => {
                if (r.Error == null) {
                    if (r.Result) {
                        // On success, the reply is removed from this item's ItemSource and
                        // NextCount goes down by one, e.g. from 5 to 4. If the list is null or
                        // empty, nothing changes locally and no refresh is requested.
                        if (ItemSource != null && ItemSource.Count > 0) {
                            this.ItemSource.Remove(item);
                            this.NextCount = this.NextCount - 1;
                            // Refreshes the excellence-comment data for this business ID and
                            // broadcasts it together with the ID, so other views showing the same
                            // business can update.
                            TeacherAssistant.Services.FellowManager.Instance.QueryExcellenceCommentEntity(true, this.BusinessId, delegate (FellowManager.ExcellenceCommentResult obj) {
                                App.Messenger.NotifyColleagues("UpdateExcellenceComment", new object[] { obj, this.BusinessId });
                            });
                        }
                    } else {
                        // A false result shows a warning; when r.Error is set, nothing is shown or
                        // changed.
                        Msg.ShowPrompt("删除评论失败", PromptEnum.Warning);
                    }

                }
            });
        }
        #endregion


        /// <summary>
        /// 查看用户评论详情
        /// </summary>
        private void onReplyNameCom() {
            try {
                // Queues a code for types "1" to "5"; type "6" and any others queue none here.
                switch (this.BusinessType) {
                    case "1":
                        MessageQueueManage.MessageQueue("PFPL-PC007");
                        break;
                    case "2":
                        MessageQueueManage.MessageQueue("PFPL-PC023");
                        break;
                    case "3":
                        MessageQueueManage.MessageQueue("PFPL-PC055");
                        break;
                    case "4":
                        MessageQueueManage.MessageQueue("PFPL-PC071");
                        break;
                    case "5":
                        MessageQueueManage.MessageQueue("PFPL-PC039");
                        break;
                }
                 // UserHeartbeat and OpenBrowser run on a new task, so the click returns at once;
                 // the surrounding catch covers the queueing and the start of the task.
                 Task.Factory.StartNew(() => {
                    UserManager.Instance.UserHeartbeat();
                    LoginViewModel.OpenBrowser(WorkspaceUrl);
                });
            }
            catch {
                Msg.ShowPrompt("打开个人空间发生异常，请重试！", PromptEnum.Warning);
            }
        }

        /// <summary>
        /// Works like onReplyNameCom but opens the space of the user being replied to, and queues
        /// no code.
        /// </summary>
        private void onReReplyNameCom() {
            try {
                Task.Factory.StartNew(() => {
                    UserManager.Instance.UserHeartbeat();
                    LoginViewModel.OpenBrowser(ReplyedWorkspaceUrl);
                });
            }
            catch {
                Msg.ShowPrompt("打开个人空间发生异常，请重试！", PromptEnum.Warning);
            }
        }

        /// <summary>
        /// 点击回复
        /// </summary>
        /// <param name="item">回复项</param>
        private void onReplyCom(ReplyItem item) {
            // Remembers the target and prefills the box with "回复@" + name + "：". onReplySubmitCom
            // rebuilds the same prefix to decide whether the text is still addressed to this
            // target. A prefix longer than ReplyNum is rejected by the setter, and the old text
            // stays.
            this.ReplyItemNow = item;
            this.ReplyContent = "回复@" + item.RealName + "：";
        }
        /// <summary>
        /// 添加评论
        /// </summary>
        private void onReplySubmitCom() {
            // Disabled first, so repeated clicks during the request do nothing.
            this.SubmitIsEnabled = false;
            // When offline, shows the notice and stops before any code is queued or any request is
            // sent.
            if (!App.IsOnline) {
                App.ShowUnOnlineSb();
                this.SubmitIsEnabled = true;
                return;
            }
            // The usage code is queued before validation, so it is sent even when the content
            // later turns out to be empty.
            switch (this.BusinessType) {
                case "1":
                    MessageQueueManage.MessageQueue("PFPL-PC010");
                    break;
                case "2":
                    MessageQueueManage.MessageQueue("PFPL-PC026");
                    break;
                case "3":
                    MessageQueueManage.MessageQueue("PFPL-PC058");
                    break;
                case "4":
                    MessageQueueManage.MessageQueue("PFPL-PC074");
                    break;
                case "5":
                    MessageQueueManage.MessageQueue("PFPL-PC042");
                    break;
                case "6":
                    MessageQueueManage.MessageQueue("PFPL-PC090");
                    break;
            }

            //防止获得当前回复按钮但是回复内容元素为空
            if (string.IsNullOrEmpty((this.ReplyContent ?? "").Trim())) {
                // Blank or whitespace-only text shows the error and aborts, whether or not a
                // target is chosen.
                VisContentErro = Visibility.Visible;
                this.SubmitIsEnabled = true;
                return;
            }

            var s = string.Empty;
            // With a target chosen, text that is only the unchanged prefix counts as empty; for a
            // target named A, "回复@A：" on its own is rejected.
            if (this.ReplyItemNow != null) {
                s = "回复@" + this.ReplyItemNow.RealName + "：";
                if (this.ReplyContent == s) {
                    VisContentErro = Visibility.Visible;
                    this.SubmitIsEnabled = true;
                    return;
                }
            }
            var c = new Comment();
            //保存被点击的回复人的空间地址
            var replyedWorkspaceUrl = string.Empty;
            // If the prefix is kept, the reply goes to the chosen target: its Id becomes ParentId
            // and the prefix is stripped, so "回复@A：ok" is sent as "ok". If the prefix was edited
            // away, or no target was chosen (s is then empty), the else branch addresses this item
            // with the full text.
            if (this.ReplyItemNow != null && this.ReplyContent.StartsWith(s)) {
                c.ReplyedLoginPlatformCode = this.ReplyItemNow.LoginPlatformCode;
                c.ReplyedPlatformCode = this.ReplyItemNow.PlatformCode;
                c.ReplyedRealName = this.ReplyItemNow.RealName;
                c.ReplyedUserId = this.ReplyItemNow.UserId;
                c.Content = this.ReplyContent.Substring(s.Length, this.ReplyContent.Length - s.Length);
                c.ParentId = this.ReplyItemNow.Id;
                replyedWorkspaceUrl = this.ReplyItemNow.WorkspaceUrl;
            } else {
                c.ReplyedLoginPlatformCode = this.LoginPlatformCode;
                c.ReplyedPlatformCode = this.PlatformCode;
                c.ReplyedRealName = this.RealName;
                c.ReplyedUserId = this.UserId;
                c.Content = this.ReplyContent;
                c.ParentId = this.Id;
                replyedWorkspaceUrl = this.WorkspaceUrl;
            }

            // In both branches ReplyedCommentId is this item's Id, so nested replies stay grouped
            // under the comment that owns this panel.
            c.BusinessId = this.BusinessId;
            c.BusinessType = this.BusinessType;
            //把账号改为guid,防止出现用户名修改后,账号没有修改的情况
            c.Account = App.User.UserId;
            c.RealName = App.User.RealName;
            c.ReplyedCommentId = this.Id;
            // Type "2" marks a reply, as ReplyEntity.Type documents; replies carry no score, so
            // Score is empty.
            c.Score = string.Empty;
            c.Type = "2";
            AsyncHelper.DoAsync<string>(() => {
                return CommentsManager.Instance.AddComment(c, null);
            }, (r) => {
                // Re-enabled before the result is checked, so a failed request also lets the user
                // retry.
                this.SubmitIsEnabled = true;
                if (r.Error == null) {
                    // A non-empty result is taken as the new reply's Id; a null or empty result
                    // adds nothing locally.
                    if (!string.IsNullOrEmpty(r.Result)) {
                        TeacherAssistant.Services.FellowManager.Instance.QueryExcellenceCommentEntity(true, this.BusinessId, delegate (FellowManager.ExcellenceCommentResult obj) {
                            App.Messenger.NotifyColleagues("UpdateExcellenceComment", new object[] { obj, this.BusinessId });
                        });

                        // Builds the local copy from the Comment that was sent instead of
                        // reloading the list, with CreateTime set from the local clock.
                        var ri = new ReplyItem(new ReplyEntity {
                            Account = c.Account,
                            BusinessId = c.BusinessId,
                            BusinessType = c.BusinessType,
                            Content = c.Content,
                            Id = r.Result,
                            ParentId = c.ParentId,
                            RealName = c.RealName,
                            ReplyedCommentId = c.ReplyedCommentId,
                            ReplyedRealName = c.ReplyedRealName,
                            ReplyedUserId = c.ReplyedUserId,
                            Score = string.IsNullOrEmpty(c.Score) ? 0 : Convert.ToInt32(c.Score),
                            Type = c.Type,
                            CreateTime = DateTime.Now,
                            UserId = App.User.UserId,
                            PlatformCode = App.User.PlatformCode,
                            //采集国情平台个人空间地址
                            WorkspaceUrl = UserManager.Instance.IsCountryPlantLogin ? 
                            App.User.WorkspaceUrl + App.User.USessionId : App.User.ClientCurrentInterfaceInfo.SpaceVisitUrl,
                            ReplyedWorkspaceUrl = replyedWorkspaceUrl
                        });
                        // Takes delete visibility from this item, as loaded children do.
                        ri.VisBtnDelete = this.VisBtnDelete;
                        // Inserted at index 0 to match the newest-first order that QueryReplyList
                        // produces.
                        this.ItemSource.Insert(0, ri);
                        this.RaisePropertyChanged("ItemSource");
                        this.NextCount = this.NextCount + 1;
                        // Clearing the target and the text resets the box, so the next submit goes
                        // to this item unless another reply is picked.
                        this.ReplyItemNow = null;
                        this.ReplyContent = string.Empty;//清空回复框的数据
                    }
                }
            });
        }
        /// <summary>
        /// Shared sort key for QueryReplyList: CreateTime, applied in descending order.
        /// </summary>
        private static Func<ReplyItem, DateTime> keySelector = o => o.CreateTime;


        /// <summary>
        /// Loads up to 1000 replies from page 1 for this business and this comment's Id.
        /// </summary>
        private void QueryReplyList() {
            if (!App.IsOnline) {
                App.ShowUnOnlineSb();
                return;
            }
            AsyncHelper.DoAsync(() => {
                return CommentsManager.Instance.GetCommentAndReply(this.BusinessId, this.BusinessType, this.Id, 1, 1000);
            }, (r) => {
                // On error, the current ItemSource is left as it is; a null or empty DataList
                // replaces it with an empty collection.
                if (r.Error == null) {
                    var replyPage = r.Result;
                    if (replyPage.DataList != null && replyPage.DataList.Count > 0) {
                        var result = new List<ReplyItem>();
                        foreach (ReplyEntity item in replyPage.DataList) {
                            var childitem = new ReplyItem(item);
                            // Each child is wrapped in its own ReplyItem, with its own commands,
                            // and takes this item's delete visibility.
                            childitem.VisBtnDelete = this.VisBtnDelete;
                            result.Add(childitem);
                        }
                        // Sorted newest first by CreateTime. Replacing the collection through the
                        // setter raises ItemSource, so bindings pick up the new collection.
                        ItemSource = new ObservableCollection<ReplyItem>(result.OrderByDescending(keySelector));
                    } else {
                        ItemSource = new ObservableCollection<ReplyItem>();
                    }
                }
            });
        }
    }
}
