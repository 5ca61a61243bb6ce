using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models;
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

        /// <summary>The user's shelf, which a new textbook joins (PostBookInfos checks it for doubles).</summary>
        public ObservableCollection<TeachingChapter> AssociateBookList
        {
            get { return AssociateBookManager.Instance.TeacherChapterList ?? new ObservableCollection<TeachingChapter>(); }
        }

        private bool _isEmpty;
        /// <summary>Loading the textbook data failed (the form shows WrongMessage).</summary>
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { _isEmpty = value; this.RaisePropertyChanged(r => r.IsEmpty); }
        }

        private bool _isEmpty2;
        public bool IsEmpty2
        {
            get { return _isEmpty2; }
            set { _isEmpty2 = value; this.RaisePropertyChanged(r => r.IsEmpty2); }
        }

        private string _wrongMessage;
        public string WrongMessage
        {
            get { return _wrongMessage; }
            set { _wrongMessage = value; this.RaisePropertyChanged(r => r.WrongMessage); }
        }

        private string _tipsTxt;
        /// <summary>Why the textbook cannot be added (an incomplete choice, or the server's refusal).</summary>
        public string TipsTxt
        {
            get { return _tipsTxt; }
            set { _tipsTxt = value; this.RaisePropertyChanged(r => r.TipsTxt); }
        }

        private bool _isEnableOKBtn;
        public bool IsEnableOKBtn
        {
            get { return _isEnableOKBtn; }
            set { _isEnableOKBtn = value; this.RaisePropertyChanged(r => r.IsEnableOKBtn); }
        }

        private bool _isShowAssociateBook;
        public bool IsShowAssociateBook
        {
            get { return _isShowAssociateBook; }
            set { _isShowAssociateBook = value; this.RaisePropertyChanged(r => r.IsShowAssociateBook); }
        }

        private bool _isAdding;
        /// <summary>A textbook is being added (until the server answers).</summary>
        public bool IsAdding
        {
            get { return _isAdding; }
            set { _isAdding = value; this.RaisePropertyChanged(r => r.IsAdding); }
        }

        /// <summary>
        /// Whether the four choices are made; if not, TipsTxt says what is missing and OK is off.
        /// </summary>
        public bool CheckOKComCanExcute()
        {
            TipsTxt = PeriodCurrent == null ? "请选择学段" : SubjectCurrent == null ? "请选择学科"
                : EditionCurrent == null ? "请选择版本" : VolumeCurrent == null ? "请选择册别" : string.Empty;
            IsEnableOKBtn = string.IsNullOrEmpty(TipsTxt);
            return IsEnableOKBtn;
        }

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

        /// <summary>
        /// Puts the chosen book on the teacher's shelf; on success the shelf and the chapter cache
        /// take it and done is called. A book already there or a refusal is shown.
        /// </summary>
        public void AddBook(Action done)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            if (PeriodCurrent == null || SubjectCurrent == null || EditionCurrent == null || VolumeCurrent == null)
            {
                Msg.ShowInfo("请选择完整的教材信息");
                return;
            }
            var shelf = AssociateBookManager.Instance.TeacherChapterList ?? new ObservableCollection<TeachingChapter>();
            AsyncHelper.DoAsync(() => AssociateBookManager.Instance.PostBookInfos(shelf, App.User.UserId, PeriodCurrent, SubjectCurrent, EditionCurrent, VolumeCurrent), e =>
            {
                if (e.Error != null)
                {
                    Log.Error("添加教材失败", e.Error);
                    Msg.ShowInfo(e.Error.Message == "DataNeedUpdate" ? "该教材已经存在！" : e.Error is ApplicationException || e.Error is AddBookExistException ? e.Error.Message : "添加教材失败！");
                    return;
                }
                Book book = e.Result;
                // Shelf entries hold the name without its two-character prefix.
                book.FolderName = book.FolderName.Substring(2, book.FolderName.Length - 2);
                UserManager.Instance.UpdateTeachingChapterCache(book, true);
                AssociateBookManager.Instance.UpdateLocalTextBooksInfo();
                if (shelf.Count <= 0) App.IsOnlyOne = true;
                App.GetEvent<AssociateBookAddEvent>().Publish(book);
                if (done != null) done();
            });
        }
    }
}
