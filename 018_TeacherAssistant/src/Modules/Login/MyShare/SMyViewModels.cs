using System.Collections.Generic;
using TeacherAssistant.Core;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.Login.MyMessage;
using TeacherAssistant.Services;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Login.MyShare
{
    /// <summary>
    /// 我分享的资源
    /// </summary>
    public class SMyResourseViewModel : MyRecordListViewModel<ResFile>
    {
        public SMyResourseViewModel()
        {
            QueryData();
        }

        protected override PageListAgent<ResFile> QueryPage(int currPage, int pageSize)
        {
            return PreResourceManager.Instance.GetMyCollectOrShareResource(AppConfig.GetMyCloudShareUrl, App.User.UserId, App.User.USessionId, currPage, pageSize);
        }

        protected override bool CancelItem(ResFile item)
        {
            return PreResourceManager.Instance.CancelMySaredResource(AppConfig.CancleMyCloudShareUrl, App.User.UserId, App.User.USessionId, item.CourseId, item.SharedId);
        }
    }

    /// <summary>
    /// 我分享的导学: each row is a PLearningModelEx, which the preview window takes back.
    /// </summary>
    public class SMyLearnningViewModel : MyRecordListViewModel<PLearningModelEx>
    {
        public SMyLearnningViewModel()
        {
            PreviewCommand = new DelegateCommand<PLearningModelEx>(item => new MyRecordDaoXuePreWindow(null, item, "1").ShowDialog(null, true));
            QueryData();
        }

        /// <summary>
        /// Opens the guidance in the preview window (type "1": a shared one).
        /// </summary>
        public DelegateCommand<PLearningModelEx> PreviewCommand { get; private set; }

        protected override PageListAgent<PLearningModelEx> QueryPage(int currPage, int pageSize)
        {
            return Rows(PreLearningManager.Instance.GetMyShareGuidance(AppConfig.GetmyShareGuidanceUrl, currPage, pageSize), r => new PLearningModelEx(this, r));
        }

        protected override bool CancelItem(PLearningModelEx item)
        {
            return PreLearningManager.Instance.CancelMySharedGuidance(AppConfig.CancleMyGuidanceShareUrl, new List<string> { item.PLearningEntity.GuidanceId }, "1");
        }
    }

    /// <summary>
    /// One shared guidance of the list; Cancel takes the share back.
    /// </summary>
    public class PLearningModelEx
    {
        private readonly SMyLearnningViewModel owner;

        public PLearningModelEx(SMyLearnningViewModel owner, PLearning entity)
        {
            this.owner = owner;
            PLearningEntity = entity;
        }

        public PLearning PLearningEntity { get; private set; }

        public void Cancel()
        {
            owner.CancelCommand.Execute(this);
        }
    }

    /// <summary>
    /// 我分享的课件
    /// </summary>
    public class SMyCourseViewModel : MyRecordListViewModel<Courseware>
    {
        public SMyCourseViewModel()
        {
            QueryData();
        }

        protected override PageListAgent<Courseware> QueryPage(int currPage, int pageSize)
        {
            return CoursewareManager.Instance.GetMyCourseware(App.User.UserId, AppConfig.GetMySharePreparationUrl, currPage, pageSize);
        }

        protected override bool CancelItem(Courseware item)
        {
            return CoursewareManager.Instance.CancelMyShareCourseware(item.ShareId);
        }
    }

    /// <summary>
    /// 我分享的习题
    /// </summary>
    public class SMyExerciseViewModel : MyRecordListViewModel<Exercise>
    {
        public SMyExerciseViewModel()
        {
            QueryData();
        }

        protected override PageListAgent<Exercise> QueryPage(int currPage, int pageSize)
        {
            return OnlineTestManager.Instance.GetMyshareQuesList(currPage, pageSize);
        }

        protected override bool CancelItem(Exercise item)
        {
            return OnlineTestManager.Instance.CancelmyQuestion(new List<string> { item.QuestionId }, AppConfig.CancelShareExseciseUrl);
        }
    }
}
