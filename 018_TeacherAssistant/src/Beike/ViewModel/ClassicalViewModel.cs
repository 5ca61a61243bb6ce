/*
 * View model for the classical courseware view: a thin EduxViewBase subclass that passes false as
 * the second base argument and exposes a settable collect command. Its empty InitData is called
 * from the constructor.
 */
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Beike.Model;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Beike.ViewModel
{
    internal class ClassicalViewModel : EduxViewBase
    {
        public ClassicalViewModel(string fId,bool IsShareCourse=false)
            : base(fId, false,IsShareCourse)
        {
            InitData();
        }

        private DelegateCommand<Courseware> _collectCommand;
        /// <summary>
        /// 收藏课件
        /// </summary>
        public DelegateCommand<Courseware> CollectCommand
        {
            get { return _collectCommand; }
            set { _collectCommand = value; }
        }

        protected sealed override void InitData()
        {
        }
    }
}
