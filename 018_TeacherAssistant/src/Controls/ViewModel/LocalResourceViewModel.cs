/*
 * Carries one local resource entry's data and action commands with no logic of its own. Whoever
 * builds an entry must set each command, and Res may hold either of the two types named in its
 * remarks, so readers have to check its type.
 */
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Controls.ViewModel
{
    #region 本地资源项的模型
    public class LocalResourceViewModel
    {
        /// <summary>
        /// 当前资源。
        /// <remarks>
        /// 可能为：
        ///   微课: TeacherAssistant.Models.AfterLessonReport;
        ///   本地: TeacherAssistant.Models.PreResource.LocalRes（可能为备课中临时保存的微课编辑结果）。
        /// </remarks>
        /// </summary>
        public object Res { get; set; }

        public TeacherAssistant.Modules.ResBase.ResFileModel CurrentResFileModel
        {
            get;
            set;
        }

        /// <summary>
        /// A plain auto-property with no change notification, so a bound view does not see later
        /// changes.
        /// </summary>
        public bool IsShared
        {
            get;
            set;
        }

        public DelegateCommand EditCommand
        {
            get;
            set;
        }

        public DelegateCommand ShareCommand
        {
            get;
            set;
        }

        public DelegateCommand DownloadCommand
        {
            get;
            set;
        }

        public DelegateCommand CancelShareCommand
        {
            get;
            set;
        }
        public DelegateCommand CancelCollectCommand { get; set; }
    }
    #endregion
}
