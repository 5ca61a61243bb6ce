using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// Shows a chapter tree as TreeViewItems whose DataContext is the ChapterModel, and selects the given chapter.
    /// </summary>
    public partial class ChapterUserControl : UserControl
    {
        private readonly List<ChapterModel> chapters = new List<ChapterModel>();

        public ChapterUserControl()
        {
            InitializeComponent();
        }

        public ETreeViewNewType TreeViewNewType { get; set; }

        /// <summary>
        /// Chapters that have resources new to the user.
        /// </summary>
        public List<NewUpdateMediaResourceModel> NewUpdateMediaResourceModels { get; } = new List<NewUpdateMediaResourceModel>();

        public int SourceType { get; set; }

        public string VolumeID { get; set; }

        public string SubjectID { get; set; }

        public string GradeID { get; set; }

        /// <summary>
        /// Run by the owner after it sets CmbGradeSelectedValue / CmbVolumeSelectedValue.
        /// </summary>
        public ICommand ComboBoxGradeSelectionChanged { get; set; }

        public ICommand ComboBoxVersionSelectionChanged { get; set; }

        public object CmbGradeSelectedValue
        {
            get { return cmbGrade.SelectedValue; }
            set { SelectOrAdd(cmbGrade, value); }
        }

        public object CmbVolumeSelectedValue
        {
            get { return cmbVolume.SelectedValue; }
            set { SelectOrAdd(cmbVolume, value); }
        }

        /// <summary>
        /// Every chapter of the tree, at any depth.
        /// </summary>
        public IEnumerable<ChapterModel> Chapters
        {
            get { return chapters; }
        }

        public ChapterModel TreeViewSelectedItem
        {
            get
            {
                var item = tvChapterLevel.SelectedItem as TreeViewItem;
                return item == null ? null : item.DataContext as ChapterModel;
            }
        }

        /// <summary>
        /// Rebuilds the tree from the root chapters and selects (and opens the way to) the selected one.
        /// </summary>
        public void RefreshData(ObservableCollection<ChapterModel> roots, ChapterModel selected)
        {
            chapters.Clear();
            tvChapterLevel.Items.Clear();
            foreach (var root in roots)
            {
                tvChapterLevel.Items.Add(CreateItem(root, selected));
            }
            if (tvChapterLevel.SelectedItem == null && tvChapterLevel.Items.Count > 0)
            {
                ((TreeViewItem)tvChapterLevel.Items[0]).IsSelected = true;
            }
        }

        private TreeViewItem CreateItem(ChapterModel chapter, ChapterModel selected)
        {
            chapters.Add(chapter);
            var item = new TreeViewItem { Header = chapter.Title, DataContext = chapter };
            if (chapter.Chapters != null)
            {
                foreach (var child in chapter.Chapters)
                {
                    var childItem = CreateItem(child, selected);
                    item.Items.Add(childItem);
                    if (childItem.IsSelected || childItem.IsExpanded)
                    {
                        item.IsExpanded = true;
                    }
                }
            }
            if (selected != null && chapter.Id == selected.Id)
            {
                item.IsSelected = true;
            }
            return item;
        }

        private static void SelectOrAdd(ComboBox box, object value)
        {
            if (value != null && !box.Items.Cast<object>().Contains(value))
            {
                box.Items.Add(value);
            }
            box.SelectedItem = value;
        }
    }
}
