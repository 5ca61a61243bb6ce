using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.Comm.ViewModel.SubjectTools;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.SubjectTools
{
    /// <summary>
    /// The tool palette shared by the physics and chemistry subject tools.
    /// </summary>
    public partial class ChePhySubjectToolControl : UserControl, IChePhyUserContrl
    {
        public ChePhySubjectToolViewModel vm = new ChePhySubjectToolViewModel();

        public ChePhySubjectToolControl()
        {
            InitializeComponent();
            vm.CurrentControl = this;
            DataContext = vm;
        }

        /// <summary>
        /// Binds the palette to the courseware the tools are inserted into and lists the tools.
        /// </summary>
        public void LoadVM(Courseware course)
        {
            vm.Course = course;
            toolList.Children.Clear();
            foreach (var tool in vm.DicThumbnails)
            {
                var rb = new RadioButton { Tag = tool.Key, Content = new Image { Source = new BitmapImage(new Uri(tool.Value, UriKind.RelativeOrAbsolute)), Width = 48, Height = 48 } };
                vm.InitRadioButtonEvents(rb);
                toolList.Children.Add(rb);
            }
        }

        public void ForbidenForDownload(string imgIndex, bool isForbiden = true)
        {
            var rb = Find(imgIndex);
            if (rb != null)
            {
                rb.IsEnabled = !isForbiden;
            }
        }

        public bool CanClickForDownload(string imgIndex)
        {
            var rb = Find(imgIndex);
            return rb != null && rb.IsEnabled;
        }

        private RadioButton Find(string imgIndex)
        {
            return toolList.Children.OfType<RadioButton>().FirstOrDefault(x => (x.Tag as string) == imgIndex);
        }
    }
}
