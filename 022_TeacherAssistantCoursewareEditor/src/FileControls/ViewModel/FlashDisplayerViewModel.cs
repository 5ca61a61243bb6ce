/*
 * Backs a Flash display control's full-screen toggle. FullScreenCommand takes the FlashDisplayer
 * view as its parameter. On entry it records that view's size and parent DesignerItem, then flips
 * IsFullScreen and raises FullScreenEvent so that a subscriber does the actual layout change.
 * ExitFullScreenCommand only flips back and raises the same event. Both directions are signalled
 * through FullScreenEvent, so handlers must read IsFullScreen to know which way to go.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel
{
    public class FlashDisplayerViewModel : ObservableObject
    {
        #region 字段
        /// <summary>
        /// 是否全屏显示
        /// </summary>
        private bool _isFullScreen;

        /// <summary>
        /// Matches the false state that InitField gives IsFullScreen; after that, the IsFullScreen
        /// setter keeps the two in step.
        /// </summary>
        private string _isFullScreenTip = "全屏";

        /// <summary>
        /// 是否可视
        /// </summary>
        private bool _isFullScreenVisible;

        /// <summary>
        /// 正常显示高
        /// </summary>
        private double _normalScreenHeight;

        /// <summary>
        /// 正常显示宽度
        /// </summary>
        private double _normalScreenWidth;

        /// <summary>
        /// 正常显示Xpos
        /// </summary>
        private double _normalScreenLocationX;

        /// <summary>
        /// 正常显示Ypos
        /// </summary>
        private double _normalScreenLocationY;

        /// <summary>
        /// Plain storage that nothing in this class reads or writes.
        /// </summary>
        private bool _isMaxScreenForNormal;

        /// <summary>
        /// 文件模型
        /// </summary>
        private FileModel _fileModel;

        /// <summary>
        /// 正常全屏的父容器
        /// </summary>
        private DesignerItem _normalScreenParent;

        #endregion

        #region 构造函数
        public FlashDisplayerViewModel()
        {
            InitField();
            InitCommand();
        }
        #endregion

        #region 方法

        private void InitField()
        {
            _isFullScreenVisible = true;
            _isFullScreen = false;
        }

        private void InitCommand()
        {
            FullScreenCommand = new DelegateCommand<object>(FullScreenCommandExecute);
            ExitFullScreenCommand = new DelegateCommand<object>(ExitFullScreenCommandExecute);
        }

        /// <summary>
        /// 全屏指令
        /// </summary>
        /// <param name="obj"></param>
        private void FullScreenCommandExecute(object obj)
        {
            // Precondition: the command parameter must be the FlashDisplayer itself; with any
            // other object the cast yields null and the Focus call throws.
            var flashDisplay = obj as FlashDisplayer;
            flashDisplay.btnFullScreen.Focus();
            if (!IsFullScreen)
            {
                IsFullScreen = true;
                // The normal size is captured only when entering full screen, so the second press,
                // which leaves, does not overwrite what a handler needs for restoring.
                NormalScreenHeight = flashDisplay.Height;
                NormalScreenWidth = flashDisplay.Width;
                // The parent must be a DesignerItem; otherwise NormalScreenParent is null and
                // assigning Tag on the next line throws.
                NormalScreenParent = flashDisplay.Parent as DesignerItem;
                // Stashes the current media source on the parent's Tag for whoever handles the
                // event.
                NormalScreenParent.Tag = flashDisplay.MediaSource;
            }
            else
            {
                IsFullScreen = false;
            }

            // Raised for both entering and leaving full screen; the handler sees the already
            // updated IsFullScreen.
            if (FullScreenEvent != null)
            {
                FullScreenEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// 退出全屏指令
        /// </summary>
        /// <param name="obj"></param>
        private void ExitFullScreenCommandExecute(object obj)
        {
            // A no-op that raises no event unless the button is visible and the view is currently
            // full screen.
            if (IsFullScreenVisible&&IsFullScreen)
            {
                IsFullScreen = false;
                if (FullScreenEvent != null)
                {
                    FullScreenEvent(this, new EventArgs());
                }
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 是否为全屏显示
        /// </summary>
        public bool IsFullScreen
        {
            get
            {
                return _isFullScreen;
            }
            set
            {
                // Only IsFullScreenTip is announced here, so bindings to IsFullScreen itself get
                // no change notification.
                _isFullScreen = value;
                if (_isFullScreen)
                {
                    IsFullScreenTip = "退出全屏";
                }
                else
                {
                    IsFullScreenTip = "全屏";
                }
                Notify("IsFullScreenTip");
            }
        }

        public string IsFullScreenTip
        {
            get { return _isFullScreenTip; }
            // This setter does not notify; tip changes reach the UI only through the Notify call
            // in the IsFullScreen setter.
            set { _isFullScreenTip = value; }
        }

        /// <summary>
        /// 全屏按钮是否可用
        /// </summary>
        public bool IsFullScreenVisible
        {
            get
            {
                return _isFullScreenVisible;
            }
            set
            {
                _isFullScreenVisible = value;
                Notify("IsFullScreenVisible");
            }
        }

        /// <summary>
        /// 正常显示容器高度
        /// </summary>
        public double NormalScreenHeight
        {
            // The normal-size and location properties are plain storage without notification; of
            // them, only NormalScreenHeight and NormalScreenWidth are set, and only on entering
            // full screen.
            get { return _normalScreenHeight; }
            set { _normalScreenHeight = value; }
        }

        /// <summary>
        /// 正常显示容器宽度
        /// </summary>
        public double NormalScreenWidth
        {
            get { return _normalScreenWidth; }
            set { _normalScreenWidth = value; }
        }

        /// <summary>
        /// 正常显示X坐标
        /// </summary>
        public double NormalScreenLocationX
        {
            get { return _normalScreenLocationX; }
            set { _normalScreenLocationX = value; }
        }

        /// <summary>
        /// 正常显示Y坐标
        /// </summary>
        public double NormalScreenLocationY
        {
            get { return _normalScreenLocationY; }
            set { _normalScreenLocationY = value; }
        }

        /// <summary>
        /// 文件模型
        /// </summary>
        public FileModel FileModel
        {
            get { return _fileModel; }
            set { _fileModel = value; }
        }

        /// <summary>
        /// 正常全屏的父容器
        /// </summary>
        public DesignerItem NormalScreenParent
        {
            get { return _normalScreenParent; }
            set { _normalScreenParent = value; }
        }

        public bool IsMaxScreenForNormal
        {
            get { return _isMaxScreenForNormal; }
            set { _isMaxScreenForNormal = value; }
        }
        #endregion

        #region 指令
        /// <summary>
        /// 全屏指令
        /// </summary>
        public ICommand FullScreenCommand { get; set; }

        /// <summary>
        /// 退出全屏指令
        /// </summary>
        public ICommand ExitFullScreenCommand { get; set; }
        #endregion

        #region 事件
        public event EventHandler<EventArgs> FullScreenEvent;

        /// <summary>
        /// No code in this class raises this event; leaving full screen goes through
        /// FullScreenEvent instead.
        /// </summary>
        public event EventHandler<EventArgs> ExitFullScreenEvent;
        #endregion
    }
}
