/*
 * View model for a feedback form. TextChangedCom shows or hides the prompt and cuts the trimmed
 * input to 500 characters. SubmitCom rejects blank input; otherwise it sends the trimmed text
 * through UserManager.Instance.UserFeedback on a background call with a busy indicator. It then
 * shows a success or failure message.
 */
using System;
using System.Windows.Input;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Setting
{
    public class UserHelpViewModel : ViewModelBase
    {
        UserHelpView userHelpView;
        public string WriteTipsText
        {
            get { return _writeTipsText; }
            set
            {
                _writeTipsText = value;
                RaisePropertyChanged("WriteTipsText");
            }
        }
        private string _writeTipsText = "感谢您对我们提出宝贵的意见和建议。(500字以内)";

        public string WriteText
        {
            get { return _writeText; }
            set
            {
                _writeText = value;
                RaisePropertyChanged("WriteText");
            }
        }
        private string _writeText = string.Empty;
        

        public ICommand CloseCom { get; set; }

        public ICommand SubmitCom { get; set; }

        public ICommand TextChangedCom { get; set; }
        
        public UserHelpViewModel()
        {
            SubmitCom = new DelegateCommand(onSubmitCom);
            TextChangedCom = new DelegateCommand<string>(onTextChangedCom);
        }

        /// <summary>
        /// Shows the prompt when the text is empty or only whitespace, and clears it otherwise.
        /// </summary>
        private void onTextChangedCom(string txt)
        {
            if (txt.Length < 1)
            {
                WriteTipsText = "感谢您对我们提出宝贵的意见和建议。(500字以内)";
            }
            else
            {
                if (txt.Trim().Length < 1)
                    WriteTipsText = "感谢您对我们提出宝贵的意见和建议。(500字以内)";
                else
                    WriteTipsText = "";
                // The limit counts trimmed text, so surrounding whitespace is free. For example, 2
                // leading spaces plus 501 characters trims to 501, which is over 500, so WriteText
                // becomes the first 500 trimmed characters.
                if (txt.Trim().Length > 500)//最大长度限制
                {
                    WriteText = txt.Trim().Substring(0, 500);
                    Msg.ShowInfo("已输入500个字，无法继续输入。");
                }
            }
        }
        
        private void onSubmitCom()
        {
            // The ?? turns a null WriteText into an empty string, so null counts as blank.
            if ((WriteText??"").Trim().Length < 1)
            {
                Msg.ShowInfo("请重新输入非空的意见和建议！");
            }
            else
                AsyncHelperEx.DoAsyncWithBusy(() =>
                {
                    // A false return becomes an exception, so the completion callback sees e.Error
                    // and shows the failure message; any other exception from the call ends in the
                    // same branch.
                    if (!UserManager.Instance.UserFeedback(WriteText.Trim()))
                        throw new ApplicationException("反馈未被平台接受");
                }, e =>
                {
                    if (e.Error == null)
                    {
                        Msg.ShowInfo("感谢您的反馈！");
                    }
                    else
                    {
                        Msg.ShowInfo("信息提交失败，请重新提交！");
                    }
                });
        }
    }
}
