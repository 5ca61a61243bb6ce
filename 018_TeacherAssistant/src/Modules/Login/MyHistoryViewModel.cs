/*
 * Drives the personal history screen by swapping which child view ContentView holds. Each of the
 * four commands creates a new view (collection, share, or download history in one of two modes)
 * and sends a fixed message code to MessageQueueManage, so the bound view shows the chosen page.
 */
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using System.Windows;
using Quanevel.Common.NetTask;
using Quanevel.Common.ToolCenter;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.Login
{
    public class MyHistoryViewModel : ViewModelBase
    {
        object _ContentView;
        public MyHistoryViewModel()
        {
            InitialCommand();
            // Starts on the collection view without sending its message code; only the command
            // sends that.
            this.ContentView = new CollectionView();
        }

        public object ContentView
        {
            get { return _ContentView; }
            set
            {
                this._ContentView = value;
                // The change notification is what makes the bound view show the new content.
                this.RaisePropertyChanged(r => r.ContentView);
            }
        }

        public DelegateCommand DownloadCommand { set; get; }

        public DelegateCommand UploadCommand { set; get; }

        public DelegateCommand CollectionViewCommand { set; get; }

        public DelegateCommand ShareViewCommand { set; get; }

        void InitialCommand()
        {
            CollectionViewCommand = new DelegateCommand(() =>
            {
                this.ContentView = new CollectionView();
                MessageQueueManage.MessageQueue("GRZX-PC004");
            });
            ShareViewCommand = new DelegateCommand(() =>
            {
                this.ContentView = new ShareView();
                MessageQueueManage.MessageQueue("GRZX-PC005");
            });
            UploadCommand = new DelegateCommand(() =>
            {
                MessageQueueManage.MessageQueue("GRZX-PC006");
                // The same history view serves both history commands: the flag is false here and
                // true in DownloadCommand.
                ContentView = new DownloadHistory.DownloadHistoryView(false);
            });
            DownloadCommand = new DelegateCommand(() =>
            {
                MessageQueueManage.MessageQueue("GRZX-PC007");
                ContentView = new DownloadHistory.DownloadHistoryView(true);
            });
        }
    }
}
