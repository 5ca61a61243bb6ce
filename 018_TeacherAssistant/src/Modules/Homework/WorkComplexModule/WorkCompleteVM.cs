/*
 * Loads which students have and have not handed in a homework and exposes the result for binding.
 * QueryData runs the service call off the UI thread, then in its callback splits the reply into a
 * commit list and a noCommit list, publishes both counts, writes the completed count back onto the
 * homework model, and starts image loading for every student. WorkStudent and WorkStudentList are
 * the JSON shapes of that reply. WorkStudent raises a change notice when its image is set, so
 * pictures that arrive later still show up in the view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;
using TeacherAssistant.Events;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Services;
using TeacherAssistant.Core.Utility;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.Homework.WorkComplexModule
{
    /// <summary>
    /// Creates its own WorkCompleteView in the constructor and binds the view to itself, so callers
    /// show View and then call QueryData.
    /// </summary>
    public class WorkCompleteVM : ViewModelBase
    {
        public int CompletNum
        {
            get
            {
                return _completNum;
            }
            set
            {
                _completNum = value;
                this.RaisePropertyChanged(t => t.CompletNum);
            }
        }

        public int UnCompletNum
        {
            get
            {
                return _unCompletNum;
            }
            set
            {
                _unCompletNum = value;
                this.RaisePropertyChanged(t => t.UnCompletNum);
            }
        }

        public string ClassName
        {
            get
            {
                return _className;
            }
            set
            {
                _className = value;
                this.RaisePropertyChanged(t => t.ClassName);
            }
        }
                

        /// <summary>
        /// Typed as IImamge rather than WorkStudent so the same list can be handed to
        /// ImageByIdUtility.GetImageByList.
        /// </summary>
        public List<IImamge> CompletList
        {
            get
            {
                return _completList;
            }
            set
            {
                _completList = value;
                this.RaisePropertyChanged(t => t.CompletList);
            }
        }


        public List<IImamge> UnCompletList
        {
            get
            {
                return _unCompletList;
            }
            set
            {
                _unCompletList = value;
                this.RaisePropertyChanged(t => t.UnCompletList);
            } 
        }

        public HomeworkEntity HomeWorkNow
        {
            get
            {
                return _homeWorkNow;
            }
            set
            {
                _homeWorkNow = value;
                this.RaisePropertyChanged(t => t.HomeWorkNow);
            }
        }


        private int _completNum;
       
        private int _unCompletNum;
        private string _className;
        private List<IImamge> _completList;
        private List<IImamge> _unCompletList;

        private HomeworkEntity _homeWorkNow;

        #region View

        WorkCompleteView _view;
        public WorkCompleteView View
        {
            get { return _view; }
            private set { _view = value; }
        }
        #endregion


        public WorkCompleteVM()
        {
            View = new WorkCompleteView();
            View.DataContext = this;
        }

        /// <summary>
        /// A null model does nothing. When the async call fails, the previous lists and counts are
        /// left as they were.
        /// </summary>
        public void QueryData(HomeworkEntity model)
        {
            if (model != null)
            {
                AsyncHelper.DoAsync<WorkStudentList>(() =>
                {
                    return HomeworkManager.Instance.GetStudentComplete(App.User.UserId, model.HwId, model.CId);
                }, 
                (e) => {
                    if (e.Error == null)
                    {
                        WorkStudentList completeData = e.Result;
                        // Each count is read from the list just built. For example, 3 commit
                        // entries and 2 noCommit entries give CompletNum 3, UnCompletNum 2 and
                        // model.CompeletNum "3".
                        CompletList = completeData.Commit.ToList<IImamge>();
                        CompletNum = CompletList.Count;

                        UnCompletList = completeData.NoCommit.ToList<IImamge>();
                        UnCompletNum = UnCompletList.Count;
                        // The model keeps the completed count as a string, so it is converted
                        // here.
                        model.CompeletNum = CompletList.Count.ToString();

                        // Image loading starts only after both lists have been assigned and
                        // counted.
                        ImageByIdUtility.GetImageByList(CompletList);
                        ImageByIdUtility.GetImageByList(UnCompletList);
                    }
                });
            }
            
        }
    }

    /// <summary>
    /// Deserialized from the sName, sid and isCommit JSON fields. IsCommit is kept as the raw
    /// string.
    /// </summary>
    public class WorkStudent : NotifyBase,IImamge
    {
        [Newtonsoft.Json.JsonProperty("sName")]
        public string SName{get;set;}
        [Newtonsoft.Json.JsonProperty("sid")]
        public string Sid{get;set;}
        [Newtonsoft.Json.JsonProperty("isCommit")]
        public string IsCommit { get; set; }

        public System.Windows.Media.Imaging.BitmapImage SImage 
        {
            get
            {
                return _sImage;
            } 
            set
            {
                _sImage = value;
                this.RaisePropertyChanged(r => r.SImage);
            }

        }

        /// <summary>
        /// The callback assigns SImage, and its setter raises the change notice that refreshes the
        /// bound image.
        /// </summary>
        public void GetImageByID()
        {
            ImageByIdUtility.GetImageById(Sid,"2",(img)=>
                {
                    SImage = img; 
                });
        }

        private System.Windows.Media.Imaging.BitmapImage _sImage;


        /// <summary>
        /// A read-only alias of Sid.
        /// </summary>
        public string ImageId
        {
            get {
                return Sid;
            }
        }
    }

    /// <summary>
    /// Holds the reply split into commit and noCommit arrays. QueryData turns each array into its
    /// own list.
    /// </summary>
    public class WorkStudentList{
        [Newtonsoft.Json.JsonProperty("commit")]
        public List<WorkStudent> Commit { get; set; }
        [Newtonsoft.Json.JsonProperty("noCommit")]
        public List<WorkStudent> NoCommit { get; set; }
    }

}
