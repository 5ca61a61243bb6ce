/*
 * Shows a flat list of TeachingChapter records as a WPF tree, linking each chapter to its parent
 * through ParentId. RefreshData stores the list and the chapter being prepared, then
 * BuildChapterTreeviewItems clears the tree, takes the chapter with an empty ParentId as the book
 * root and adds that root's children as top-level items, with AddTreeNode filling each deeper
 * level by recursion. The matching chapter's item is selected and scrolled into view, and a
 * one-shot scroll handler then snaps the view back to the left edge.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TeacherAssistant.Models;

namespace TeacherAssistant.Controls.Component
{
    /// <summary>
    /// BeiKeCapterTree.xaml 的交互逻辑
    /// </summary>
    public partial class BeiKeCapterTree : UserControl
    {
        #region 属性
        /// <summary>
        /// Placeholder until a build finds a root chapter; BuildChapterTreeviewItems overwrites it
        /// with that chapter's name.
        /// </summary>
        private string _BookTitle = "book title";//树的根节点 ，第一章是这个备课里的父节点 

        public string BookTitle
        {
            get { return _BookTitle; }
            set { _BookTitle = value; }
        }
        /// <summary>
        /// 树上选中的节点
        /// </summary>
        public TeachingChapter TreeViewSelectedItem { get; set; }

        /// <summary>
        ///  当前备课的节点
        /// </summary>
        public TeachingChapter SelectedChapter { get; set; }

        /// <summary>
        /// 本册的所有章节
        /// </summary>
        public List<TeachingChapter> Chapters { get; set; }

        #endregion 属性

        #region 构造
        /// <summary>
        /// 构造示例
        /// </summary>
        public BeiKeCapterTree()
        {
            InitializeComponent();
        }
        #endregion 构造

        #region 事件处理

        private void tvChapterLevel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Takes the tree's first visual child as a Border whose Child is the ScrollViewer and
        /// subscribes sv_ScrollChanged; if the template has another shape, a cast yields null and
        /// nothing is hooked.
        /// </summary>
        private void tvChapterLevel_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            //左侧树需要横行滚动条，问题①刚加载时，新章节长度超长时，显示
            Border border = VisualTreeHelper.GetChild(tvChapterLevel, 0) as Border;

            if (border != null)
            {
                ScrollViewer scrollViewer = border.Child as ScrollViewer;

                if (scrollViewer != null)
                {
                    scrollViewer.ScrollChanged += new ScrollChangedEventHandler(sv_ScrollChanged);
                }
            }
        }

        private void sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;

            if (scrollViewer != null)
            {
                // Scrolling a deep or long item into view can push the view right, e.g. by 80
                // pixels; a positive HorizontalChange is undone so names start at the left edge,
                // while vertical scrolling is kept.
                if (e.HorizontalChange > 0)
                {
                    scrollViewer.ScrollToLeftEnd();
                }

                // Detaching after the first change makes the handler one-shot per request; a new
                // delegate removes it because delegates with the same target and method compare
                // equal.
                scrollViewer.ScrollChanged -= new ScrollChangedEventHandler(sv_ScrollChanged);
            }
        }
        #endregion 事件处理

        #region 方法

        /// <summary>
        /// 刷新树
        /// </summary>
        /// <param name="chapters"></param>
        /// <param name="SelectedChapter"></param>
        public void RefreshData(List<TeachingChapter> chapters,
            TeachingChapter SelectedChapter)
        {
            this.Chapters = chapters;
            // Both start as the passed chapter; the build may reassign TreeViewSelectedItem on a
            // first-level match.
            this.TreeViewSelectedItem = this.SelectedChapter = SelectedChapter;
            //出教材或书籍的教案用的
            BuildChapterTreeviewItems(this.SelectedChapter, false);

            //重新按照前面的层级选中章节树节点
            if (tvChapterLevel.SelectedItem != null && tvChapterLevel.SelectedItem is TreeViewItem)
            {
                var SelectedItem = tvChapterLevel.SelectedItem as TreeViewItem;
                SelectedItem.BringIntoView();
            }
        }

        /// <summary>
        /// 生成树状图 
        /// </summary>
        internal void BuildChapterTreeviewItems(TeachingChapter selectedChapter = null,
            bool IsShowRoot = false)
        {
            // A null or empty list returns before the tree is cleared, so the previous items stay
            // on screen.
            if (Chapters == null || Chapters.Count == 0)
            {
                return;
            }

            string rootId = string.Empty;
            TeachingChapter rootChapter = null;
            if (Chapters != null && Chapters.Count > 0)
            {
                // The first chapter with a null or empty ParentId is the root; if none exists
                // rootId stays empty, no chapter then has that ParentId, and no first-level items
                // are built.
                rootChapter = Chapters.FirstOrDefault(c => string.IsNullOrEmpty(c.ParentId));
                if (rootChapter != null)
                    BookTitle = rootChapter.ChapterName;
            }
            if (rootChapter != null)
            {
                rootId = rootChapter.Id;
            }
            tvChapterLevel.Items.Clear();
            TreeViewItem rootTreeViewItem = null;
            if (IsShowRoot && rootChapter != null)
            {
                rootTreeViewItem = new TreeViewItem();
                rootTreeViewItem.Header = rootChapter.ChapterName;
                rootTreeViewItem.DataContext = rootChapter;
                rootTreeViewItem.IsExpanded = true;
                rootTreeViewItem.Tag = rootChapter.Id;
                if (selectedChapter == null || (selectedChapter != null && rootChapter.Id.Equals(selectedChapter.Id)))
                {
                    rootTreeViewItem.IsSelected = true;
                }
                tvChapterLevel.Items.Add(rootTreeViewItem);
            }
            // Unnamed chapters are dropped before any level is searched, so an unnamed chapter and
            // everything below it never appear, because AddTreeNode only looks for children in
            // this filtered list.
            var chapterInfos = Chapters.Where(li => !string.IsNullOrEmpty(li.ChapterName)).ToList();
            var areaList = chapterInfos.Where(li => li.ParentId == rootId).ToList();//从一级开始
            // If every chapter is unnamed the tree is cleared again, which also removes the root
            // item added above.
            if (chapterInfos.Any() == false)//是空的
            {
                tvChapterLevel.Items.Clear();
                return;
            }

            //应用样式
            var treeStyle = FindResource("JXZS_NormalTreeViewItemStyle") as Style;
            foreach (TeachingChapter area in areaList)
            {
                var treeViewItem = new TreeViewItem();
                treeViewItem.Style = treeStyle;
                treeViewItem.Header = area.ChapterName;
                treeViewItem.DataContext = area;
                treeViewItem.IsExpanded = true;
                treeViewItem.Tag = area.Id;
                //chapterid，当前备课节点的章节，或上次选中的节点
                if (selectedChapter != null && area.Id.Equals(selectedChapter.Id))
                {
                    treeViewItem.IsSelected = true;
                    // Only a first-level match updates TreeViewSelectedItem; AddTreeNode selects a
                    // deeper match without touching this property.
                    this.TreeViewSelectedItem = area;
                }

                if (IsShowRoot)
                {
                    rootTreeViewItem.Items.Add(treeViewItem);
                }
                else
                {
                    tvChapterLevel.Items.Add(treeViewItem);
                }
                AddTreeNode(area.Id, treeViewItem, chapterInfos, selectedChapter);
            }
        }

        /// <summary>
        /// 往节点里添加子节点
        /// </summary>
        /// <param name="parentID">父节点ID</param>
        /// <param name="treeViewItem">父节点Item</param>
        /// <param name="areaList">章节列表</param>
        private void AddTreeNode(string parentID, TreeViewItem treeViewItem, IList<TeachingChapter> areaList,
            TeachingChapter selectedChapter = null)
        {
            //应用样式
            var treeStyle = FindResource("JXZS_NormalTreeViewItemStyle") as Style;
            // setedList only records siblings under this one parent, so children with Ids 5, 5, 7
            // give two items, while the same Id under different parents still appears under each.
            List<TeachingChapter> setedList = new List<TeachingChapter>();
            var areaChildNode = areaList.Where(li => li.ParentId == parentID).ToList();
            if (areaChildNode.Count > 0)
            {
                foreach (TeachingChapter area in areaChildNode)
                {
                    var treeViewItem1 = new TreeViewItem();
                    treeViewItem1.Style = treeStyle;
                    treeViewItem1.Header = area.ChapterName;
                    treeViewItem1.DataContext = area;
                    treeViewItem1.IsExpanded = true;
                    treeViewItem1.Tag = area.Id;
                    if (selectedChapter != null && area.Id.Equals(selectedChapter.Id))
                    {
                        treeViewItem1.IsSelected = true;
                    }
                    if (setedList.Any(c => c.Id.Equals(area.Id)))
                        continue;
                    treeViewItem.Items.Add(treeViewItem1);
                    AddTreeNode(area.Id, treeViewItem1, areaList, selectedChapter);
                    setedList.Add(area);
                }
            }
        }
        #endregion 方法
    }
}
