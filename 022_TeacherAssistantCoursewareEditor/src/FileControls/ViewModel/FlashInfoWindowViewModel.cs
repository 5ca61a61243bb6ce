/*
 * Drives the prompt shown when the Flash player is missing or outdated. State selects both the
 * message text and the button caption. The enter command opens Internet Explorer at the matching
 * Adobe page and then closes the window; the close command just closes it.
 */
using System;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Diagnostics;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel
{
    public class FlashInfoWindowViewModel : ObservableObject
    {
        #region 字段
        private FlashInfoWindow _infoWin;
        /// <summary>
        /// 为trua代表没有安装，为false代表需要更新
        /// </summary>
        private bool _state;
        #endregion

        #region 构造函数
        /// <summary>
        /// Passing null means neither command has a window to close.
        /// </summary>
        public FlashInfoWindowViewModel()
            : this(null)
        {
        }

        public FlashInfoWindowViewModel(FlashInfoWindow infoWin)
        {
            _infoWin = infoWin;

            InitField();
            InitCommand();
        }
        #endregion

        #region 属性
        public string InfoContent
        {
            get
            {
                // _state true means not installed and false means an update is needed; InitField
                // defaults it to true.
                if (_state)
                {
                    return "系统检测到您尚未安装Flash播放器，请安装后重试。";
                }
                else
                {
                    return "系统检测到您的Flash播放器版本过低，请更新后重试。";
                }
            }
        }

        public string EnterBtnText
        {
            get
            {
                if (_state)
                {
                    return "下载并安装";
                }
                else
                {
                    return "更新";
                }
            }
        }

        /// <summary>
        /// 为trua代表没有安装，为false代表需要更新
        /// </summary>
        public bool State
        {
            get { return _state; }
            set
            {
                // InfoContent and EnterBtnText are computed from _state, so both must be
                // re-announced whenever it changes.
                _state = value;
                Notify("EnterBtnText");
                Notify("InfoContent");
            }
        }
        #endregion

        #region 方法
        private void InitField()
        {
            _state = true;

        }

        private void InitCommand()
        {
            EnterCommand = new DelegateCommand<object>(EnterCommandExecute);
            CloseCommand = new DelegateCommand<object>(CloseCommandExecute);
        }

        private void EnterCommandExecute(object obj)
        {
            try
            {
                // True opens the install page; false opens the plugin update page.
                if (_state)
                {
                    Process p = new Process();
                    p.StartInfo.FileName = "iexplore.exe";
                    p.StartInfo.Verb = "open";
                    p.StartInfo.Arguments = "https://get.adobe.com/flashplayer/?loc=cn";
                    // If the browser executable cannot be started, Process.Start throws; the catch
                    // below logs the error instead of letting it escape the command.
                    p.Start();
                }
                else
                {
                    Process p = new Process();
                    p.StartInfo.FileName = "iexplore.exe";
                    p.StartInfo.Verb = "open";
                    p.StartInfo.Arguments = "https://get3.adobe.com/cn/flashplayer/update/plugin/";
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                Log.Error("FlashInfoWindowViewModel.EnterCommandExecute:" + ex.Message);
            }

            // The window closes whether or not the browser launched.
            if (_infoWin != null)
            {
                _infoWin.Close();
            }
        }

        private void CloseCommandExecute(object obj)
        {
            if (_infoWin != null)
            {
                _infoWin.Close();
            }
        }
        #endregion

        #region 指令
        public ICommand EnterCommand { get; set; }

        public ICommand CloseCommand { get; set; }
        #endregion
    }
}
