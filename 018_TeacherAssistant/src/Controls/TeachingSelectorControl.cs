/*
 * Lets the user pick a textbook from a drop-down list, then loads that textbook's chapter tree and
 * selects a chapter in it. The constructor fills the list from UserManager's root chapters, hands
 * the same collection to AssociateBookManager, and subscribes to four book events. Three of those
 * handlers rebuild or trim the list, and one changes the selection. A list pick and every refresh
 * path end in Select. Select syncs the list selection and loads the tree asynchronously when it
 * holds another textbook. It then selects the chapter matching a given id, or the first one. The
 * static LastSelectedChapter copies the chosen chapter into configuration and the message-queue
 * fields, and the window's Closed event removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Core;
using Quanevel.Common.Controls;
using Quanevel.Common.Business.Trees;
using TeacherAssistant.Models;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.AssociateBook;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Services;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// TeachingSelectorControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingSelectorControl : TUserControl
    {
        public TeachingSelectorControl()
        {
            InitializeComponent();

            // The list built here is replaced by later handlers. Each replacement re-assigns the
            // list's ItemsSource and the manager's reference so that all three keep pointing at
            // one collection.
            TeacherChapterList = new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());

            AssociateBookManager.Instance.TeacherChapterList = TeacherChapterList;
            listBoxButton.listBox.ItemsSource = TeacherChapterList;
            // Starts from the saved textbook id. tDropDownBtn_Click compares this value with item
            // Id, and Select overwrites it with a TextbookId.
            App.CurrentTeachingChapterId = CustomConfiguration.LastTextBookId;

            // Hooked after ItemsSource is assigned, so only later selection changes reach
            // cbBox_SelectionChanged.
            listBoxButton.listBox.SelectionChanged += cbBox_SelectionChanged;
            listBoxButton.tDropDownBtn.Click += tDropDownBtn_Click;
            this.Loaded += TeachingSelectorControl_Loaded;

            // These four subscriptions are removed again in MainWin_Closed when the hosting window
            // closes.
            App.GetEvent<AssociateBookAddEvent>().Subscribe(AddAssociateBookListChanged);
            App.GetEvent<AssociateBookDeleteEvent>().Subscribe(DeleteAssociateBookListChanged);
            App.GetEvent<AssociateBookChangeEvent>().Subscribe(ChangeAssociateBook);
            App.GetEvent<AssociateBookFreshEvent>().Subscribe(FreshAssociateBook);
        }

        /// <summary>
        /// Re-selects the entry for App.CurrentTeachingChapterId when the drop-down button is
        /// clicked, unless the last chapter load failed. If that entry differs from the current
        /// selection, this raises SelectionChanged and runs Select.
        /// </summary>
        private void tDropDownBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!IsGetChapterFail)
            {
                // Any and FirstOrDefault use the same Id string match, so the assignment only
                // happens when a match exists and never clears the selection.
                if (App.CurrentTeachingChapterId != null && TeacherChapterList.Any(r => r.Id.ToString() == App.CurrentTeachingChapterId))
                    listBoxButton.listBox.SelectedItem = TeacherChapterList.FirstOrDefault(r => r.Id.ToString() == App.CurrentTeachingChapterId);
            }
        }

        /// <summary>
        /// Loaded can fire more than once, so the -= before += keeps a single Closed handler on the
        /// window. GetWindow yields null while the control is not inside a window.
        /// </summary>
        void TeachingSelectorControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                win.Closed -= MainWin_Closed;
                win.Closed += MainWin_Closed;
            }
        }

        /// <summary>
        /// Detaches all four book event handlers so the application events no longer call into this
        /// control after its window is gone.
        /// </summary>
        void MainWin_Closed(object sender, EventArgs e)
        {
            App.GetEvent<AssociateBookAddEvent>().Unsubscribe(AddAssociateBookListChanged);
            App.GetEvent<AssociateBookDeleteEvent>().Unsubscribe(DeleteAssociateBookListChanged);
            App.GetEvent<AssociateBookChangeEvent>().Unsubscribe(ChangeAssociateBook);
            App.GetEvent<AssociateBookFreshEvent>().Unsubscribe(FreshAssociateBook);
        }

        /// <summary>
        /// 下拉框中备课选择后发生的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is ignored.
            if (listBoxButton.listBox.SelectedItem != null)
            {
                TeachingChapter item = listBoxButton.listBox.SelectedItem as TeachingChapter;
                MessageQueueManage.MessageQueue("JCZY-PC009");
                // Passes the saved chapter id. If that id is not found in the new textbook's tree,
                // actionToSelected falls back to the first root chapter.
                Select(item.TextbookId, CustomConfiguration.LastChapterId);
            }
        }

        /// <summary>
        /// Selects textbook textBookId and chapter chapterId. It does nothing when the tree already
        /// has exactly that pair selected. Failures, whether synchronous or from the async load,
        /// offer a retry that calls Select again with the same arguments.
        /// </summary>
        public void Select(string textBookId, string chapterId)
        {
            try
            {
                // Because && binds tighter than ||, this reads: no tree selection, or a different
                // textbook, or a different chapter. For example, with textbook A chapter c1
                // selected, Select("A","c1") does nothing, but Select("A","c2") proceeds.
                if (CurrentTreeSelectedChapter == null || (CurrentTreeSelectedChapter != null && CurrentTreeSelectedChapter.TextbookId != textBookId || (CurrentTreeSelectedChapter != null && CurrentTreeSelectedChapter.ChapterId != chapterId)))
                {
                    // An unknown textbook id falls back to the first list entry. On an empty list,
                    // FirstOrDefault gives null and the dereference throws into the catch below.
                    if (!TeacherChapterList.Any(r => r.TextbookId == textBookId))
                    {
                        textBookId = TeacherChapterList.FirstOrDefault().TextbookId;
                    }
                    App.CurrentTeachingChapterId = textBookId;
                    TeachingChapter item = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    if (item == null || item.TextbookId != textBookId)
                    {
                        // Detached while the selection is set in code, so cbBox_SelectionChanged
                        // does not re-enter Select.
                        listBoxButton.listBox.SelectionChanged -= cbBox_SelectionChanged;
                        // Matches on the entry's Id string, not its TextbookId.
                        listBoxButton.listBox.SelectedItem = TeacherChapterList.FirstOrDefault(r => r.Id.ToString() == textBookId);
                        listBoxButton.listBox.SelectionChanged += cbBox_SelectionChanged;
                    }

                    // Re-read after the possible reassignment. The next line needs a non-null
                    // entry.
                    item = listBoxButton.listBox.SelectedItem as TeachingChapter;

                    listBoxButton.tDropDownBtn.Content = item.ObjectName;
                    AssociateBookManager.Instance.CurrentTextbook = item;

                    // Picks the tree node to select once the tree holds chapters. With a chapter
                    // id, it walks the tree; the last node passed whose ChapterId matches wins,
                    // falling back to the first root. Without an id, it selects the first tree
                    // item.
                    Action<IList<TeachingChapter>> actionToSelected = reslult =>
                    {
                        if (!string.IsNullOrEmpty(chapterId))
                        {
                            TeachingChapter selectedChapter = null;

                            TreeHelper.ForEachTree(reslult, r =>
                            {
                                if (r.ChapterId == chapterId)
                                    selectedChapter = r;
                            });
                            if (selectedChapter == null)
                                selectedChapter = reslult[0];
                            // Assigning LastSelectedChapter saves the chapter id and fills the
                            // message-queue fields before the tree selection is set.
                            LastSelectedChapter = selectedChapter;
                            if (LastSelectedChapter != null)
                                TreeView.SelectedItem2 = LastSelectedChapter;

                        }
                        else
                        {
                            TreeView.SelectedItem2 = TreeView.Items[0];
                        }
                    };

                    //获取章节信息
                    if (TreeView.ItemsSource == null || TreeView.Items.Count > 0 && (TreeView.Items[0] as TeachingChapter).TextbookId != textBookId)
                    {
                        // The tree is reloaded only when it has no source yet, or its first item
                        // belongs to another textbook. Otherwise the current items are reused in
                        // the else branch below. A set but empty source also takes that branch.
                        Func<IList<TeachingChapter>> getChapterTaskSource = () =>
                        {
                            return UserManager.Instance.GetNoRootTeachingChapterTreeByRoot(item);
                        };
                        // The fetch runs through AsyncHelper.DoAsync. The callback receives either
                        // an Error or the Result list and uses the item, textBookId and chapterId
                        // captured here.
                        AsyncHelper.DoAsync(getChapterTaskSource, ee =>
                        {
                            if (ee.Error == null)
                            {
                                // The textbook id is saved only after its chapters load without
                                // error. The failure path below relies on LastTextBookId still
                                // holding the previous textbook.
                                CustomConfiguration.LastTextBookId = App.CurrentTeachingChapterId;

                                TeachingChapter selectedChapter = listBoxButton.listBox.SelectedItem as TeachingChapter;
                                CurrentChapterCache = selectedChapter;
                                // An empty result leaves the old tree, CurrentChapterInfos and
                                // IsGetChapterFail unchanged.
                                if (ee.Result.Count > 0)
                                {
                                    treeView.ItemsSource = new List<TeachingChapter>(ee.Result);
                                    // Forces a layout pass so the new items are laid out before
                                    // actionToSelected selects one.
                                    this.treeView.UpdateLayout();
                                    actionToSelected(ee.Result);
                                    AssociateBookManager.Instance.CurrentChapterInfos = new List<TeachingChapter>(ee.Result);
                                    IsGetChapterFail = false;
                                }
                            }
                            else
                            {
                                // Makes tDropDownBtn_Click skip its re-selection until a later
                                // load succeeds.
                                IsGetChapterFail = true;
                                // No prompt is shown while a login change is in progress.
                                if (UserManager.Instance.IsChangeLogin == false)
                                {
                                    // A true answer retries by calling Select again with the same
                                    // arguments. Any other answer restores the list to the last
                                    // saved textbook, or to the first entry.
                                    bool isReTry = Msg.ShowError("加载“" + item.ObjectName + "”章节信息失败！ 点击“确定”按钮将重新加载,直接关闭提示窗口则不再进行加载操作。", ee.Error);
                                    if (isReTry)
                                    {
                                        isReTry = false;
                                        //重新加载
                                        Select(textBookId, chapterId);
                                    }
                                    else
                                    {
                                        // If the restored entry differs from the current
                                        // selection, setting SelectedItem raises SelectionChanged,
                                        // and Select runs for that textbook.
                                        CurrentChapterCache = TeacherChapterList.FirstOrDefault(r => r.TextbookId == CustomConfiguration.LastTextBookId);
                                        if (CurrentChapterCache == null)
                                            CurrentChapterCache = TeacherChapterList.FirstOrDefault();
                                        listBoxButton.tDropDownBtn.Content = CurrentChapterCache.ObjectName;
                                        listBoxButton.listBox.SelectedItem = CurrentChapterCache;
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        actionToSelected(TreeView.ItemsSource as IList<TeachingChapter>);
                    }
                }
            }
            catch (Exception ex)
            {
                // A synchronous failure anywhere in Select is logged at Debug and at Info, then
                // handled like the async failure, but through ShowInfo.
                Logger.Log.Debug(ex.ToString());
                Quanevel.Common.Utility.Logger.Log.Info(ex.ToString());
                if (UserManager.Instance.IsChangeLogin == false)
                {
                    // The selection may be null here, so the name is guarded.
                    TeachingChapter item = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    bool isReTry = Msg.ShowInfo("加载“" + (item != null ? item.ObjectName : string.Empty) + "”章节信息失败！ 点击“确定”按钮将重新加载,直接关闭提示窗口则不再进行加载操作。");
                    if (isReTry)
                    {
                        isReTry = false;
                        //重新加载
                        Select(textBookId, chapterId);
                    }
                    else
                    {
                        CurrentChapterCache = TeacherChapterList.FirstOrDefault(r => r.TextbookId == CustomConfiguration.LastTextBookId);
                        if (CurrentChapterCache == null)
                            CurrentChapterCache = TeacherChapterList.FirstOrDefault();
                        // Both the button text and the selection use the fallback entry. When the
                        // list is empty, the selection is set to null.
                        if (CurrentChapterCache != null)
                            listBoxButton.tDropDownBtn.Content = CurrentChapterCache.ObjectName;
                        listBoxButton.listBox.SelectedItem = CurrentChapterCache;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the selected list entry after a successful load, or the fallback entry after a
        /// declined retry.
        /// </summary>
        public TeachingChapter CurrentChapterCache { get; set; }

        /// <summary>
        /// Select compares its arguments against this node to decide whether any work is needed.
        /// </summary>
        public TeachingChapter CurrentTreeSelectedChapter
        {
            get
            {
                return this.treeView.SelectedItem as TeachingChapter;
            }
        }

        public TeachingChapterTree TreeView
        {
            get { return treeView; }
        }

        /// <summary>
        /// Clears the backing field directly, bypassing the setter. The saved chapter id and
        /// message-queue fields keep their old values.
        /// </summary>
        public static void ClearCache()
        {
            _lastSelectedChapter = null;
        }

        /// <summary>
        /// 由于缓存的数据与网络异步加载的数据并不是同一对象，所以网络上全部数据加载完成之后调用该方法重新选择以刷新界面。
        /// </summary>
        public void SelectLastChapter()
        {
            // Priority order: the saved chapter id with the current textbook id; otherwise the
            // listed selection's textbook with no chapter; otherwise the current textbook id with
            // no chapter.
            if (!string.IsNullOrEmpty(CustomConfiguration.LastChapterId))
            {
                Select(App.CurrentTeachingChapterId, CustomConfiguration.LastChapterId);
            }
            else
            {
                if (listBoxButton.listBox.SelectedItem != null)
                {
                    TeachingChapter tchp = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    Select(tchp.TextbookId, string.Empty);
                }
                else
                {
                    Select(App.CurrentTeachingChapterId, string.Empty);
                }
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance of this control.
        /// </summary>
        public static TeachingChapter LastSelectedChapter
        {
            get
            {
                return _lastSelectedChapter;
            }
            set
            {
                // Assigning the value already held does nothing.
                if (value != _lastSelectedChapter)
                {
                    // A null value, or a chapter with an empty id, leaves the saved chapter id as
                    // it was. A null value still clears the field.
                    if (value != null && !string.IsNullOrEmpty(value.ChapterId)) TeacherAssistant.Core.CustomConfiguration.LastChapterId = value.ChapterId;
                    _lastSelectedChapter = value;
                    if (value != null)
                    {
                        // the usage events name the chapter chosen last
                        MessageQueueManage.Period_Id = value.PeriodId;
                        MessageQueueManage.Subject_Id = value.SubjectId;
                        MessageQueueManage.Edition_Id = value.EditionId;
                        MessageQueueManage.Volume_Id = value.VolumeId;
                        MessageQueueManage.Textbook_Id = value.TextbookId;
                        MessageQueueManage.Chapter_Id = value.ChapterId;
                        MessageQueueManage.Period_Name = value.SectionName;
                        MessageQueueManage.Subject_Name = value.SubjectName;
                        MessageQueueManage.Textbook_Name = value.TextbookName;
                        MessageQueueManage.Chapter_Name = value.ObjectName;
                    }
                }
            }
        }
        
        /// <summary>
        /// The setter only swaps the field. Callers re-assign the list's ItemsSource and the
        /// manager's reference themselves.
        /// </summary>
        public ObservableCollection<TeachingChapter> TeacherChapterList
        {
            get { return teacherChapterList; }
            set { teacherChapterList = value; }
        }
        
        /// <summary>
        /// Detaches the Add, Delete and Change handlers and the window's Closed handler. GetWindow
        /// gives null once the control is out of its window.
        /// </summary>
        public void Dispose()
        {
            App.GetEvent<AssociateBookAddEvent>().Unsubscribe(AddAssociateBookListChanged);
            App.GetEvent<AssociateBookDeleteEvent>().Unsubscribe(DeleteAssociateBookListChanged);
            App.GetEvent<AssociateBookChangeEvent>().Unsubscribe(ChangeAssociateBook);

            Window win = Window.GetWindow(this);
            if (win != null)
            {
                win.Closed -= MainWin_Closed;
            }
        }

        /// <summary>
        /// Backed by SelectedItemProperty, whose change callback raises SelectedItemChanged and
        /// updates LastSelectedChapter.
        /// </summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event RoutedEventHandler SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        /// <summary>
        /// Direct routing, so only handlers attached to this control receive it.
        /// </summary>
        void RaiseSelectedItemChangedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TeachingSelectorControl.SelectedItemChangedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// 有教材新增的时候处理
        /// </summary>
        /// <param name="b"></param>
        public void AddAssociateBookListChanged(Book b)
        {
            // A null book is ignored.
            if (b != null)
            {
                // A root entry made from the book. Id and TextbookId both take the folder id,
                // BookId takes the book id, and ChapterId stays empty.
                TeachingChapter newTeacher = new TeachingChapter()
                    {
                        GradeId = string.Empty,
                        PeriodId = b.PeriodId,
                        SubjectId = b.SubjectId,
                        ChapterId = string.Empty,
                        ParentId = string.Empty,
                        SubjectName = b.SubjectName,
                        EditionId = b.EditionId,
                        EditionName = b.EditionName,
                        TextbookId = b.FolderId,
                        TextbookName = b.FolderName,
                        ObjectName = b.FolderName,
                        VolumeId = b.VolumeId,
                        VolumeName = b.VolumeName,
                        IsExpanded = true,
                        Id = b.FolderId,
                        BookId = b.Id
                    };

                // The cache is updated first so that GetAllRootTeachingChapter below includes the
                // new book.
                UserManager.Instance.UpdateTeachingChapterCache(b, true);
                AssociateBookManager.Instance.HasGetTextBookOnline = false;
                AssociateBookManager.Instance.UpdateLocalTextBooksInfo();

                TeacherChapterList = new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());
                listBoxButton.listBox.ItemsSource = TeacherChapterList;

                AssociateBookManager.Instance.TeacherChapterList = TeacherChapterList;

                // Only a visible control moves its selection to the new book.
                if (IsVisible) listBoxButton.listBox.SelectedItem = newTeacher;

                AssociateBookManager.Instance.UpdateLocalChapterInfo(newTeacher);
            }
        }

        /// <summary>
        /// Rebuilds the list from the cache, then re-applies the saved textbook and chapter through
        /// SelectLastChapter.
        /// </summary>
        public void FreshAssociateBook(int i)
        {
            TeacherChapterList = new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());
            listBoxButton.listBox.ItemsSource = TeacherChapterList;

            AssociateBookManager.Instance.TeacherChapterList = TeacherChapterList;

            SelectLastChapter();
        }

        public void ChangeAssociateBook(int i)
        {
            // When the current entry's Id differs from the saved textbook id, the matching entry
            // is selected, or null if there is none.
            if ((listBoxButton.listBox.SelectedItem as TeachingChapter).Id.ToString() != CustomConfiguration.LastTextBookId)
            {
                listBoxButton.listBox.SelectedItem = TeacherChapterList.FirstOrDefault(r => r.Id.ToString() == CustomConfiguration.LastTextBookId);
            }
        }

        /// <summary>
        /// 有教材删除的时候处理
        /// </summary>
        /// <param name="b"></param>
        public void DeleteAssociateBookListChanged(Book b)
        {
            if (b != null)
            {
                // Removes only the first entry whose TextbookId equals the book's folder id. The
                // list updates through the ObservableCollection.
                TeachingChapter delteacher = TeacherChapterList.FirstOrDefault(r => r.TextbookId == b.FolderId);
                if (delteacher != null)
                {
                    TeacherChapterList.Remove(delteacher);
                }
            }
        }

        /// <summary>
        /// Marking boundary feedback handled stops the window from being dragged when a touch pan
        /// reaches the tree's scroll limit.
        /// </summary>
        private void TreeView_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Expanding a node also selects it and collapses every other expanded node under the same
        /// parent, so one branch per level stays open.
        /// </summary>
        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                item.IsSelected = true;
                // The parent is the tree itself for root nodes, or the enclosing TreeViewItem for
                // nested ones.
                var parent = ItemsControl.ItemsControlFromItemContainer(item);
                for (int i = 0; i < parent.Items.Count; i++)
                {
                    TreeViewItem currentItem = parent.ItemContainerGenerator.ContainerFromItem(parent.Items[i]) as TreeViewItem;
                    if (currentItem.IsExpanded && item != currentItem)
                    {
                        //关闭同级别其他已打开的节点
                        currentItem.IsExpanded = false;
                    }
                }
            }
        }

        /// <summary>
        /// 触摸弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_TouchUp(object sender, TouchEventArgs e)
        {
            // The scroll bar is hidden on touch up and mouse leave, and set to Auto on mouse enter
            // and touch down, so it shows only while the tree is in use.
            ScrollViewer.SetVerticalScrollBarVisibility(treeView, System.Windows.Controls.ScrollBarVisibility.Hidden);
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_MouseEnter(object sender, MouseEventArgs e)
        {
            ScrollViewer.SetVerticalScrollBarVisibility(treeView, System.Windows.Controls.ScrollBarVisibility.Auto);
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_MouseLeave(object sender, MouseEventArgs e)
        {
            ScrollViewer.SetVerticalScrollBarVisibility(treeView, System.Windows.Controls.ScrollBarVisibility.Hidden);
        }

        /// <summary>
        /// 触摸按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_TouchDown(object sender, TouchEventArgs e)
        {
            ScrollViewer.SetVerticalScrollBarVisibility(treeView, System.Windows.Controls.ScrollBarVisibility.Auto);
        }

        /// <summary>
        /// The change callback raises SelectedItemChanged, queues a usage code, and passes non-null
        /// values to LastSelectedChapter. A non-chapter value arrives there as null through the
        /// cast.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(TeachingSelectorControl), new PropertyMetadata(new PropertyChangedCallback((s, e) =>
        {
            (s as TeachingSelectorControl).RaiseSelectedItemChangedEvent();
            MessageQueueManage.MessageQueue("JCZY-PC010");
            if (e.NewValue != null)
            {
                LastSelectedChapter = e.NewValue as TeachingChapter;
            }
        })));

        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(TeachingSelectorControl));

        /// <summary>
        /// Set true by a failed async load, and false again by a successful load that returns
        /// chapters.
        /// </summary>
        bool IsGetChapterFail = false;

        /// <summary>
        /// Backing field for LastSelectedChapter. ClearCache writes it directly.
        /// </summary>
        public static TeachingChapter _lastSelectedChapter = null;

        private ObservableCollection<TeachingChapter> teacherChapterList;
    }
}
