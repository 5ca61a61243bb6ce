/*
 * Backs a modal dialog that submits a CansaiZuopinEntity with a title, an introduction and a
 * chosen category. Title edits and category selection both run SetTipsTxt, which sets the hint
 * text and enables the upload button only once a non-blank title and a category are present.
 * ShowDialog stores the view so that a successful submit can close it. The OK command copies the
 * inputs into the entity, submits it through AsyncHelper and, on success, raises SubmitOKHandler
 * with the entity as sender.
 */
using System;
using System.Collections.Generic;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using TeacherAssistant.Core;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility.Commands;
using System.Windows.Input;
using System.Linq.Expressions;
using TeacherAssistant.Services;
using TeacherAssistant.Models.PreResource;


namespace TeacherAssistant.Modules.PreResource
{
    public class SubmitCansaiZuopinVM : ViewModelBase
    {
        public event EventHandler SubmitOKHandler;
        /// <summary>
        /// The limit comes from CustomConfiguration.CommentsLength and falls back to 140 when that
        /// setting is null or empty.
        /// </summary>
        private int _replyNum = Convert.ToInt32(string.IsNullOrEmpty(CustomConfiguration.CommentsLength) ? "140" : CustomConfiguration.CommentsLength);
        private string _tittle;
        private string _content;
        private bool _IsEnableShangchuanButton;
        private string _tipsTxt = "请选择要上传的资源以及类别";

        private ResType _SelectedResType;
        private SubmitCansaiZuopinView view;

        public string Tittle
        {
            get { return _tittle; }
            set
            {
                _tittle = value;
                SetTipsTxt();
                this.RaisePropertyChanged("Tittle");
            }
        }

        public string Content
        {
            get { return _content; }
            set
            {
                // Text longer than the limit is dropped and the previous value is kept, but
                // notifications still fire so the bound box shows the stored text again; with a
                // limit of 140, a 141-character value leaves _content unchanged.
                if (value.Length <= _replyNum)
                    _content = value;
                this.RaisePropertyChanged("Content");
                this.RaisePropertyChanged("ReplyAllowNum");
            }
        }

        /// <summary>
        /// 还允许输入的字数
        /// </summary>
        public int ReplyAllowNum
        {
            // With a limit of 140 and 30 characters entered this gives 110; it depends on the
            // constructor having set _content to an empty string.
            get { return _replyNum - Content.Length; }
        }

        /// <summary>
        /// 允许输入的总字数
        /// </summary>
        public int ReplyNum
        {
            get { return _replyNum; }
            set
            {
                _replyNum = value;
                this.RaisePropertyChanged("ReplyNum");
            }
        }



        public bool IsEnableShangchuanButton
        {
            get { return _IsEnableShangchuanButton; }
            set
            {
                _IsEnableShangchuanButton = value;
                this.RaisePropertyChanged("IsEnableShangchuanButton");
            }
        }

        public ResType SelectedResType
        {
            get { return _SelectedResType; }
            set
            {
                // No change notification is raised here; OnCheckedChanged calls SetTipsTxt itself
                // after assigning.
                _SelectedResType = value;
            }
        }
        public List<ResType> ResTypeList
        {
            get
            {
                // A new list is built on every read, and the ResTypeId string of the chosen entry
                // becomes the entity's Type on submit.
                return new List<ResType>(){
                    new ResType(){ResTypeId="1", ResTypeName="多媒体课件"},
                    new ResType(){ResTypeId="2", ResTypeName="现代教育技术理论与实践论文"},
                    new ResType(){ResTypeId="3", ResTypeName="教学设计"},
                    new ResType(){ResTypeId="4", ResTypeName="微课"},
                    new ResType(){ResTypeId="5", ResTypeName="高效课堂录像课"}
                };
            }
        }



        public string TipsTxt
        {
            get { return _tipsTxt; }
            set
            {
                _tipsTxt = value;
                this.RaisePropertyChanged("TipsTxt");
            }
        }


        #region 提交资源
        public CansaiZuopinEntity CansaiZuopinLocal { get; private set; }
        public DelegateCommand<ResType> checkedChanged { get; private set; }
        public ICommand OkCom { get; private set; }

        public SubmitCansaiZuopinVM(CansaiZuopinEntity item)
        {
            this.CansaiZuopinLocal = item;
            // Assigned through the property so SetTipsTxt runs; with no category chosen yet, the
            // button starts disabled.
            this.Tittle = item.Title;
            // Set on the field so the length check and notifications are skipped.
            _content = string.Empty;
            checkedChanged = new DelegateCommand<ResType>(OnCheckedChanged);
            OkCom = new DelegateCommand(onOkCom);


        }

        private void OnCheckedChanged(ResType resType)
        {
            SelectedResType = resType;
            SetTipsTxt();
        }

        private void SetTipsTxt()
        {
            // Cleared first so every early return below leaves the button disabled.
            IsEnableShangchuanButton = false;
            var bTitle = string.IsNullOrEmpty((Tittle ?? "").Trim());
            if (SelectedResType == null && bTitle)
            {
                TipsTxt = "请设置作品标题并选择要提交的作品类别";
                return;
            }
            if (SelectedResType == null)
            {
                TipsTxt = "请选择要提交的作品类别";
                return;
            }
            if (bTitle)
            {
                TipsTxt = "请设置作品标题";
                return;
            }
            // TipsTxt keeps whatever text it last had once both inputs are present.
            IsEnableShangchuanButton = true;
        }
        /// <summary>
        /// 确认提交
        /// </summary>
        private void onOkCom()
        {
            // Checked before the busy prompt opens, so an offline attempt shows only the offline
            // message.
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            Msg.ShowBusyPrompt("提交作品中，请稍候...");
            CansaiZuopinLocal.Title = Tittle;
            CansaiZuopinLocal.Introduce = Content;
            CansaiZuopinLocal.Type = SelectedResType.ResTypeId;
            // The first delegate performs the submission; the second receives its outcome, with
            // Result true on success and Error carrying any exception.
            AsyncHelper.DoAsync(() =>
            {
                return PreResourceManager.Instance.SubmitCansaiZuopin(CansaiZuopinLocal);
            }, e =>
            {
                if (e.Result)
                {
                    //提交成功
                    if (SubmitOKHandler != null)
                        SubmitOKHandler(CansaiZuopinLocal, null);
                    // The busy prompt is closed only after subscribers of SubmitOKHandler have
                    // run.
                    Msg.CloseBusyPrompt(string.Empty);
                    //关闭弹窗
                    if (view != null)
                    {
                        view.Close();
                    }
                }
                else
                {
                    // On failure the dialog stays open so the user can retry.
                    Logger.Log.Error("提交作品失败", e.Error);
                    Msg.CloseBusyPrompt("提交作品失败", Quanevel.Common.Controls.Windows.PromptEnum.Error);
                }
            });

        }

        public void ShowDialog()
        {
            // Stored in the field so a successful submit can close this window; DataContext is set
            // before the modal ShowDialog so bindings resolve against this view model.
            view = new SubmitCansaiZuopinView();
            view.DataContext = this;
            if (view != null)
            {
                view.ShowDialog();
            }
        }
        #endregion
    }
}
