/*
 * View model for opening a locally stored courseware. It passes all its arguments straight to
 * EduxViewBase and adds bindable state for the viewer: visibility flags for the my-courseware and
 * shared-courseware actions, a download-needed flag, and the current CoursewareModel. The edit,
 * share, pre-learning, cancel-share and cancel-collect commands are plain settable properties that
 * raise no notification, so a binding only picks up a command assigned before it reads the
 * property. InitData does nothing.
 */
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Beike.Model;
using TeacherAssistant.Modules.Beike;

namespace TestApp.EduxView.ViewModel
{
    public class LocalViewModel : EduxViewBase
    {
        private string _root;
        private bool _IsNeedDownload = false;

        /// <summary>
        /// With only the first two arguments given, it is not a shared course, has no courseware
        /// model and has zero local images.
        /// </summary>
        public LocalViewModel(string fId, bool isMyBeike, bool IsShareCourse = false,
            CoursewareModel coursemode = null,int localImageCount = 0)
            : base(fId, isMyBeike, IsShareCourse, coursemode, localImageCount)
        {
        }

        /// <summary>
        /// Both visibility flags start Visible. Their setters notify on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        private System.Windows.Visibility _VisMyBeikeShow = System.Windows.Visibility.Visible;
        /// <summary>Whether the viewer offers the my-courseware actions (hidden when opened from the transfer list).</summary>
        public System.Windows.Visibility VisMyBeikeShow
        {
            get { return _VisMyBeikeShow; }
            set { _VisMyBeikeShow = value; RaisePropertyChanged("VisMyBeikeShow"); }
        }

        private System.Windows.Visibility _VisShareBeikeShow = System.Windows.Visibility.Visible;
        /// <summary>Whether the viewer offers the shared-courseware actions.</summary>
        public System.Windows.Visibility VisShareBeikeShow
        {
            get { return _VisShareBeikeShow; }
            set { _VisShareBeikeShow = value; RaisePropertyChanged("VisShareBeikeShow"); }
        }

        public bool IsNeedDownload
        {
            get { return _IsNeedDownload; }
            // Starts false and raises notification on every assignment, unlike Courseware, which
            // notifies only on change.
            set
            {
                _IsNeedDownload = value;
                RaisePropertyChanged("IsNeedDownload");
            }
        }

        private DelegateCommand _editCommand;
        /// <summary>
        /// 编辑共享
        /// </summary>
        public DelegateCommand EditCommand
        {
            get { return _editCommand; }
            set { _editCommand = value; }
        }

        private DelegateCommand _shareCommand;
        /// <summary>
        /// 共享
        /// </summary>
        public DelegateCommand ShareCommand
        {
            get { return _shareCommand; }
            set { _shareCommand = value; }
        }

        private DelegateCommand _newPreLearningCommand;
        /// <summary>
        /// 预习发布
        /// </summary>
        public DelegateCommand NewPreLearningCommand
        {
            get { return _newPreLearningCommand; }
            set { _newPreLearningCommand = value; }
        }

        private DelegateCommand _cancelShareCommand;
        /// <summary>
        /// 取消共享
        /// </summary>
        public DelegateCommand CancelShareCommand
        {
            get { return _cancelShareCommand; }
            set { _cancelShareCommand = value; }
        }

        private DelegateCommand _cancelCollectCommand;
        /// <summary>
        /// 取消收藏
        /// </summary>
        public DelegateCommand CancelCollectCommand
        {
            get { return _cancelCollectCommand; }
            set { _cancelCollectCommand = value; }
        }

        private CoursewareModel _courseware;
        public CoursewareModel Courseware
        {
            get { return _courseware; }
            // Compares references, so only assigning a different CoursewareModel raises a
            // notification.
            set { if (_courseware != value) { _courseware = value; RaisePropertyChanged("Courseware"); } }
        }

        protected sealed override void InitData()
        {
        }
    }
}
