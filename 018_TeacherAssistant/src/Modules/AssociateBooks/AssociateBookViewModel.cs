using System.Collections.Generic;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Models.AssociateBook;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.AssociateBooks
{
    /// <summary>
    /// The period, subject, edition and volume lists of AssociateBookView. Each level is loaded
    /// from AssociateBookManager by the selection above it.
    /// </summary>
    public class AssociateBookViewModel : ViewModelBase
    {
        public AssociateBookViewModel()
        {
            Periods = AssociateBookManager.Instance.GetPeriod();
        }

        private List<Period> _periods;
        public List<Period> Periods
        {
            get { return _periods; }
            set { _periods = value; this.RaisePropertyChanged(r => r.Periods); }
        }

        private List<Subject> _subjects;
        public List<Subject> Subjects
        {
            get { return _subjects; }
            set { _subjects = value; this.RaisePropertyChanged(r => r.Subjects); }
        }

        private List<Edition> _editions;
        public List<Edition> Editions
        {
            get { return _editions; }
            set { _editions = value; this.RaisePropertyChanged(r => r.Editions); }
        }

        private List<Volume> _volumes;
        public List<Volume> Volumes
        {
            get { return _volumes; }
            set { _volumes = value; this.RaisePropertyChanged(r => r.Volumes); }
        }

        public Period PeriodCurrent { get; set; }
        public Subject SubjectCurrent { get; set; }
        public Edition EditionCurrent { get; set; }
        public Volume VolumeCurrent { get; set; }

        public void GetSubject()
        {
            Subjects = AssociateBookManager.Instance.GetSubject(PeriodCurrent.PeriodId);
        }

        public void GetEdition()
        {
            Editions = AssociateBookManager.Instance.GetEdition(SubjectCurrent.SubjectId, PeriodCurrent.PeriodId);
        }

        public void GetVolume()
        {
            Volumes = AssociateBookManager.Instance.GetVolume(SubjectCurrent.SubjectId, PeriodCurrent.PeriodId, EditionCurrent.EditionId);
        }
    }
}
