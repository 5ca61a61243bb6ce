using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 精品课程：the classic course package of the chapter, its resources by classification.
    /// </summary>
    public partial class ClassicCourceView : TUserControl
    {
        public ClassicCourceView()
        {
            InitializeComponent();
            DataContext = new ClassicCourceViewModel();
        }
    }

    public class ClassicCourceViewModel : NavPageVMBase<ClassifyRes>
    {
        private ClassicCourse _Course;

        public ClassicCourceViewModel()
        {
            Preview = new Quanevel.Common.Utility.Commands.DelegateCommand<ClassicResFile>(obj =>
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                new PreResourceCommentScoreVMForClassical(obj, "2", SelectedChapter).ShowDialog();
            });
        }

        public ClassicCourse Course
        {
            get { return _Course; }
            set { _Course = value; RaisePropertyChanged("Course"); }
        }

        public ICommand Preview { get; private set; }

        /// <summary>The chapter's package; every classification lists its resources as ClassicResFile.</summary>
        public override void QueryData()
        {
            DoAsyncWithBusy(() =>
            {
                var course = App.IsOnline ? PreResourceManager.Instance.GetClassicCoursePackage(SelectedChapter.ChapterId) : null;
                if (course != null && course.ClassifyList != null)
                {
                    foreach (var classify in course.ClassifyList)
                    {
                        classify.ClassicResFileList = (classify.ResList ?? new ClassicFile[0]).Select(f => new ClassicResFile(f, true)).ToList();
                    }
                }
                return course;
            }, e =>
            {
                if (e.Error == null && e.Result != null)
                {
                    Course = e.Result;
                    CurrentObjectList = new ObservableCollection<ClassifyRes>(e.Result.ClassifyList ?? new ClassifyRes[0]);
                    TotalCount = CurrentObjectList.Count;
                }
                else
                {
                    Course = null;
                    CurrentObjectList.Clear();
                    TotalCount = 0;
                    if (e.Error != null) Logger.Log.Error("获取精品课程失败！", e.Error);
                }
            });
        }

        public override void PageSwitch()
        {
        }
    }
}
