/*
 * Hosts a share panel whose view model offers four categories and swaps in a matching content
 * control. ShareViewModel fills QueryTypeList with Ids "1" to "4", binds InitData to
 * QueryTypeChanged and selects the first entry. InitData disposes the current content view, builds
 * the control for CurrentQueryType.Id and queues one message code per category. On unload the view
 * model resets the user's HasAction flag and disposes itself. That disposes the shown content view
 * and drops the command and the change delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using TeacherAssistant.Modules.Login.MyMessage;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Events;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Login
{
    public partial class ShareView : TUserControl
    {
        public ShareView()
        {
            InitializeComponent();
            // The view model is held only as DataContext; no field keeps it.
            ShareViewModel vm = new ShareViewModel();
            this.DataContext = vm;
        }
    }

    public class ShareViewModel : MyViewModelBase, IDisposable
    {
        public ShareViewModel()
        {
            QueryTypeList = new List<MyQueryType>()
            {
                new MyQueryType(){Id="1",Name="分享的资源"},
                new MyQueryType(){Id="2",Name="分享的导学"},
                new MyQueryType(){Id="3",Name="分享的课件"},
                new MyQueryType(){Id="4",Name="分享的习题"}
            };
            // Bound before CurrentQueryType is assigned, so the handler is already in place when
            // the first entry (Id "1") becomes current.
            QueryTypeChanged = () => { InitData(); };
            CurrentQueryType = QueryTypeList.FirstOrDefault();
            CloseWindowCommand = new DelegateCommand(CloseWindow);
        }

        private void CloseWindow()
        {
            this.Window.Close();
        }

        private void InitData()
        {
            // The outgoing control is disposed before its replacement is built, so switching
            // categories never leaves two live content views.
            if (_ContentView is IDisposable)
            {
                (_ContentView as IDisposable).Dispose();
            }
            // A null CurrentQueryType throws here. An Id outside "1"–"4" matches no case, so no
            // control is built and no message is queued.
            switch (CurrentQueryType.Id)
            {
                case "1"://分享的资源
                    ContentView = new MyShare.SMyResourseControl();
                    MessageQueueManage.MessageQueue("GRZX-PC021");
                    break;
                case "2"://分享的导学
                    ContentView = new MyShare.SMyLearnningControl();
                    MessageQueueManage.MessageQueue("GRZX-PC022");
                    break;
                case "3"://分享的课件
                    ContentView = new MyShare.SMyCourseControl();
                    MessageQueueManage.MessageQueue("GRZX-PC023");
                    break;
                case "4"://分享的习题
                    ContentView = new MyShare.SMyExerciseControl();
                    MessageQueueManage.MessageQueue("GRZX-PC024");
                    break;
            }
        }

        /// <summary>
        /// 当前显示的内容视图
        /// </summary>
        private object _ContentView;

        /// <summary>
        /// 当前显示的内容视图
        /// </summary>
        public object ContentView
        {
            get { return _ContentView; }
            set
            {
                _ContentView = value;
                // Raised on every set, even when the same object is assigned again, unlike
                // IsShowDataNullInfo.
                this.RaisePropertyChanged(r => r.ContentView);
            }
        }

        private bool _isShowDataNullInfo = false;
        /// <summary>
        /// 标识是否显示数据为空的文字提示
        /// </summary>
        public bool IsShowDataNullInfo
        {
            get { return _isShowDataNullInfo; }
            set
            {
                if (value != _isShowDataNullInfo)
                {
                    _isShowDataNullInfo = value;
                    this.RaisePropertyChanged(r => r.IsShowDataNullInfo);
                }
            }
        }

        /// <summary>
        /// 关闭窗口的命令
        /// </summary>
        public DelegateCommand CloseWindowCommand { get; set; }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
            if (UserManager.Instance.HasAction)
            {
                // The flag is only written when already true, so an unload without a pending
                // action leaves UserManager untouched.
                UserManager.Instance.HasAction = false;
            }
            // Dispose runs on unload, so the content control is disposed together with this view.
            this.Dispose();
        }

        public void Dispose()
        {
            if (_ContentView is IDisposable)
            {
                (_ContentView as IDisposable).Dispose();
            }
            // Nulling the command and the delegate releases their references to this view model's
            // methods once it is disposed.
            CloseWindowCommand = null;
            QueryTypeChanged = null;
        }
    }
}
