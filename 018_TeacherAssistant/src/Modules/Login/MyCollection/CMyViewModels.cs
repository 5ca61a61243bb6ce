using System.Collections.Generic;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.Login.MyMessage;
using TeacherAssistant.Services;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Login.MyCollection
{
    /// <summary>
    /// 我收藏的资源
    /// </summary>
    public class CMyResourseViewModel : MyRecordListViewModel<ResFile>
    {
        public CMyResourseViewModel()
        {
            QueryData();
        }

        protected override PageListAgent<ResFile> QueryPage(int currPage, int pageSize)
        {
            return PreResourceManager.Instance.GetMyCollectOrShareResource(AppConfig.GetMyCloudCollectUrl, App.User.UserId, App.User.USessionId, currPage, pageSize);
        }

        protected override bool CancelItem(ResFile item)
        {
            return PreResourceManager.Instance.CancelMyCollectedResource(AppConfig.CancleMyCloudCollectUrl, App.User.UserId, App.User.USessionId, item.CourseId);
        }
    }

    /// <summary>
    /// 我收藏的导学: each row is a CMyLearnningViewModelEx, which the preview window takes back.
    /// </summary>
    public class CMyLearnningViewModel : MyRecordListViewModel<CMyLearnningViewModelEx>
    {
        public CMyLearnningViewModel()
        {
            PreviewCommand = new DelegateCommand<CMyLearnningViewModelEx>(item => new MyRecordDaoXuePreWindow(item, null, "0").ShowDialog(null, true));
            QueryData();
        }

        /// <summary>
        /// Opens the guidance in the preview window (type "0": a collected one).
        /// </summary>
        public DelegateCommand<CMyLearnningViewModelEx> PreviewCommand { get; private set; }

        protected override PageListAgent<CMyLearnningViewModelEx> QueryPage(int currPage, int pageSize)
        {
            return Rows(PreLearningManager.Instance.GetMyCollectionGuidance(AppConfig.GetMyCollectGuidance, currPage, pageSize), r => new CMyLearnningViewModelEx(this, r));
        }

        protected override bool CancelItem(CMyLearnningViewModelEx item)
        {
            return PreLearningManager.Instance.CancelMyGuidance(AppConfig.CancleMyGuidanceCollectUrl, new List<string> { item.PLearingEntity.GuidanceId });
        }
    }

    /// <summary>
    /// One collected guidance of the list; Cancel takes the collection back.
    /// </summary>
    public class CMyLearnningViewModelEx
    {
        private readonly CMyLearnningViewModel owner;

        public CMyLearnningViewModelEx(CMyLearnningViewModel owner, PLearning entity)
        {
            this.owner = owner;
            PLearingEntity = entity;
        }

        public PLearning PLearingEntity { get; private set; }

        public void Cancel()
        {
            owner.CancelCommand.Execute(this);
        }
    }
}
