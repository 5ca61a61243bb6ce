using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Modules.Beike;

namespace TeacherAssistant.Beike.Model
{
    /// <summary>
    /// Base of the courseware viewers: the page images of courseware fId under TempPreview\fId.
    /// </summary>
    public abstract class EduxViewBase : NotifyBase
    {
        protected EduxViewBase(string fId, bool isMyBeike, bool IsShareCourse = false,
            CoursewareModel coursemode = null, int localImageCount = 0)
        {
            FId = fId;
            IsMyBeike = isMyBeike;
            this.IsShareCourse = IsShareCourse;
            CourseMode = coursemode;
            LocalImageCount = localImageCount;
        }

        public string FId { get; private set; }
        public bool IsMyBeike { get; private set; }
        public bool IsShareCourse { get; private set; }
        public CoursewareModel CourseMode { get; private set; }
        public int LocalImageCount { get; private set; }
        public Courseware Res { get; set; }

        public ObservableCollection<string> Pages { get; } = new ObservableCollection<string>();

        protected abstract void InitData();

        public void Preview()
        {
            Pages.Clear();
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempPreview", FId ?? string.Empty);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    Pages.Add(file);
                }
            }
            RaisePropertyChanged("Pages");
        }

        public void ClosePreview()
        {
            Pages.Clear();
        }
    }
}
