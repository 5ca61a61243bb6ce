/*
 * View model for viewing shared courseware. Like ClassicalViewModel, it passes false as the second
 * base argument and exposes a settable collect command, here typed as plain ICommand. Its empty
 * InitData is called from the constructor.
 */
using System.Windows.Input;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Beike.Model;
using TeacherAssistant.Models.Beike;

namespace TestApp.EduxView.ViewModel
{
    internal class ShareViewModel : EduxViewBase
    {
        public ShareViewModel(string fId, bool IsShareCourse = false)
            : base(fId, false, IsShareCourse)
        {
            InitData();
        }

        private ICommand _collectCommand;
        /// <summary>
        /// 收藏课件
        /// </summary>
        public ICommand CollectCommand
        {
            get { return _collectCommand; }
            set { _collectCommand = value; }
        }

        protected sealed override void InitData()
        {
        }
    }
}
