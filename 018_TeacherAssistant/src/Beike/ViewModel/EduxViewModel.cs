/*
 * Holds a title and the EduxViewBase currently shown. Each setter raises PropertyChanged through
 * NotifyBase only when the new value differs from the stored one, so assigning the same title or
 * view again sends no notification.
 */
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Beike.Model;

namespace TeacherAssistant.Beike.ViewModel
{
    internal class EduxViewModel : NotifyBase
    {
        private string _title;
        private EduxViewBase _view;

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        public EduxViewBase View
        {
            get { return _view; }
            set
            {
                if (_view != value)
                {
                    _view = value;
                    RaisePropertyChanged("View");
                }
            }
        }
    }
}
