/*
 * Pairs a drop-down list of root textbook entries with a chapter tree. Picking a textbook calls
 * Select, which either loads that book's chapter tree asynchronously or reuses the loaded tree
 * when its first node already belongs to that book. It then selects the remembered chapter or the
 * first node. Changes to the SelectedItem dependency property raise SelectedItemChanged and are
 * recorded in the static LastSelectedChapter, which persists the chapter id in
 * CustomConfiguration.LastChapterId. Application events for adding, deleting and changing
 * associate books rebuild or trim the list, and these subscriptions are dropped when the host
 * window closes or Dispose is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

using Quanevel.Common.Utility;
using Quanevel.Common.Controls;
using Quanevel.Common.Business.Trees;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.ManageUserBehavior;

using TeacherAssistant.Core;
using TeacherAssistant.Models.AssociateBook;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Controls
{
    public partial class TeachingSelectorControl1 : TUserControl
    {
        #region SelectedItem
        /// <summary>
        /// Static, so every instance of the control shares one remembered chapter.
        /// </summary>
        public static TeachingChapter _lastSelectedChapter = null;

        /// <summary>
        /// Goes through the property setter, so the field becomes null but
        /// CustomConfiguration.LastChapterId keeps its previous value.
        /// </summary>
        public static void ClearCache()
        {
            LastSelectedChapter = null;
        }
        public static TeachingChapter LastSelectedChapter
        {
            get { return _lastSelectedChapter; }
            // A null value, or a chapter with an empty ChapterId, still replaces the field but
            // leaves the persisted chapter id untouched.
            set
            {
                if (value != _lastSelectedChapter)
                {
                    if (value != null && !string.IsNullOrEmpty(value.ChapterId))
                        CustomConfiguration.LastChapterId = value.ChapterId;
                    _lastSelectedChapter = value;
                }
            }
        }

        /// <summary>
        /// The callback raises SelectedItemChanged before queueing the message and recording the
        /// chapter. A non-null value that is not a TeachingChapter becomes null through the cast,
        /// clearing LastSelectedChapter. A null new value leaves it as it was.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
           DependencyProperty.Register("SelectedItem",
               typeof(object),
               typeof(TeachingSelectorControl1),
               new PropertyMetadata((s, e) =>
               {
                   (s as TeachingSelectorControl1).RaiseSelectedItemChangedEvent();
                   MessageQueueManage.MessageQueue("JCZY-PC010");
                   if (e.NewValue != null)
                   {
                       LastSelectedChapter = e.NewValue as TeachingChapter;
                   }
               })
           );
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Direct routing means only handlers attached to this control receive the event; it does
        /// not bubble to parents.
        /// </summary>
        public static readonly RoutedEvent SelectedItemChangedEvent =
         EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(TeachingSelectorControl1));
        public event RoutedEventHandler SelectedItemChanged
        {
            add { this.AddHandler(SelectedItemChangedEvent, value); }
            remove { this.RemoveHandler(SelectedItemChangedEvent, value); }
        }

        private void RaiseSelectedItemChangedEvent()
        {
            var args = new RoutedEventArgs(SelectedItemChangedEvent);
            this.RaiseEvent(args);
        }
        #endregion
        public ObservableCollection<TeachingChapter> TeacherChapterList {
            get;
            set;
        }
        /// <summary>
        /// Set to true when the asynchronous chapter load reports an error. It is reset only after
        /// a successful load that returns at least one chapter. While true, opening the drop-down
        /// does not resync the list selection.
        /// </summary>
        bool IsGetChapterFail = false;

        public TeachingSelectorControl1()
        {
            InitializeComponent();
            
            // The same collection instance is handed to AssociateBookManager, so removals made by
            // DeleteAssociateBookListChanged are visible there too.
            TeacherChapterList = new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());
            AssociateBookManager.Instance.TeacherChapterList = TeacherChapterList;
            listBoxButton.listBox.ItemsSource = TeacherChapterList;//本地加载
            // App.CurrentTeachingChapterId is seeded with the last saved textbook id; Select and
            // tDropDownBtn_Click compare it against list entry ids.
            App.CurrentTeachingChapterId = CustomConfiguration.LastTextBookId;
            listBoxButton.listBox.SelectionChanged += new SelectionChangedEventHandler(cbBox_SelectionChanged);
            listBoxButton.tDropDownBtn.Click += new RoutedEventHandler(tDropDownBtn_Click);
            this.Loaded += TeachingSelectorControl_Loaded;
            // These three subscriptions are released in MainWin_Closed or Dispose.
            App.GetEvent<AssociateBookAddEvent>().Subscribe(this.AddAssociateBookListChanged);
            App.GetEvent<AssociateBookDeleteEvent>().Subscribe(this.DeleteAssociateBookListChanged);
            App.GetEvent<AssociateBookChangeEvent>().Subscribe(this.ChangeAssociateBook);
            listBoxButton.listBox.MaxHeight = 200;
            listBoxButton.listBox.Tag = false;
            listBoxButton.ChildButton.Visibility = System.Windows.Visibility.Hidden;
        }

        private void tDropDownBtn_Click(object sender, RoutedEventArgs e)
        {
            if(!IsGetChapterFail)
            {
                // Root entries are matched by Id rather than TextbookId. Setting SelectedItem here
                // fires cbBox_SelectionChanged when the selection actually changes.
                if(App.CurrentTeachingChapterId !=null && TeacherChapterList.Any(r=>r.Id.ToString() == App.CurrentTeachingChapterId))
                    listBoxButton.listBox.SelectedItem = TeacherChapterList.FirstOrDefault(r => r.Id.ToString() == App.CurrentTeachingChapterId);
            }
        }

        private void TeachingSelectorControl_Loaded(object sender, RoutedEventArgs e)
        {
            var mainWin = Window.GetWindow(this);
            if (mainWin != null)
            {
                // Removing before adding keeps a single Closed handler even if Loaded fires more
                // than once, for example when the control is reloaded into the same window.
                mainWin.Closed -= new System.EventHandler(MainWin_Closed);
                mainWin.Closed += new System.EventHandler(MainWin_Closed);
            }
        }

        private void MainWin_Closed(object sender, System.EventArgs e)
        {
            App.GetEvent<AssociateBookAddEvent>().Unsubscribe(this.AddAssociateBookListChanged);
            App.GetEvent<AssociateBookDeleteEvent>().Unsubscribe(this.DeleteAssociateBookListChanged);
            App.GetEvent<AssociateBookChangeEvent>().Unsubscribe(this.ChangeAssociateBook);
        }

        void cbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBoxButton.listBox.SelectedItem != null)
            {
                var book = listBoxButton.listBox.SelectedItem as TeachingChapter;
                MessageQueueManage.MessageQueue("JCZY-PC009");
                // Passes the remembered chapter id even for a newly picked book. If that chapter
                // is not in the new book's tree, Select falls back to the tree's first node.
                Select(book.TextbookId, CustomConfiguration.LastChapterId);
            }
        }

        public void Select(string textBookId, string chapterId)
        {
            try
            {
                // Skips all work when the tree already shows this book with this chapter selected.
                // This stops repeated selections from reloading the tree.
                if (!(CurrentTreeSelectedChapter != null &&
                    CurrentTreeSelectedChapter.TextbookId == textBookId &&
                    CurrentTreeSelectedChapter.ChapterId == chapterId))
                {
                    Func<IList<TeachingChapter>> getDataFunc = null;
                    Action<AsyncEventArgs<IList<TeachingChapter>>> getCompletedAction = null;
                    // An unknown textbook id is replaced by the first list entry's textbook. With
                    // an empty list, FirstOrDefault yields null, the access throws, and the catch
                    // block handles it.
                    if (!TeacherChapterList.Any(r => r.TextbookId.ToString() == textBookId))
                    {
                        textBookId = TeacherChapterList.FirstOrDefault().TextbookId;
                    }
                    App.CurrentTeachingChapterId = textBookId;
                    var item = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    if (item == null || item.TextbookId != textBookId)
                    {
                        // The handler is detached around this programmatic selection so it does
                        // not re-enter Select through cbBox_SelectionChanged.
                        listBoxButton.listBox.SelectionChanged -= new SelectionChangedEventHandler(cbBox_SelectionChanged);
                        // Root entries carry the textbook id in Id; AddAssociateBookListChanged,
                        // for example, sets both Id and TextbookId to the book's FolderId.
                        listBoxButton.listBox.SelectedItem = TeacherChapterList.FirstOrDefault(r => r.Id.ToString() == textBookId);
                        listBoxButton.listBox.SelectionChanged += new SelectionChangedEventHandler(cbBox_SelectionChanged);
                    }
                    item = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    listBoxButton.tDropDownBtn.Content = item.ObjectName;
                    AssociateBookManager.Instance.CurrentTextbook = item;

                    // With a chapter id, the closure walks the whole tree and keeps the last node
                    // whose ChapterId matches. If nothing matches, it uses the first root node of
                    // the result. Without a chapter id, it selects the first tree item.
                    Action<IList<TeachingChapter>> actionToSelected
                       = reslult =>
                       {
                           if (!string.IsNullOrEmpty(chapterId))
                           {
                               TeachingChapter selectedChapter = null;
                               TreeHelper.ForEachTree(reslult, r =>
                               {
                                   if (r.ChapterId == chapterId) selectedChapter = r;
                               });
                               if (selectedChapter == null) selectedChapter = reslult[0];
                               TeachingSelectorControl1.LastSelectedChapter = selectedChapter;
                               if (TeachingSelectorControl1.LastSelectedChapter != null)
                               {
                                   this.TreeView.SelectedItem2 = TeachingSelectorControl1.LastSelectedChapter;
                               }
                           }
                           else
                           {
                               this.TreeView.SelectedItem2 = this.TreeView.Items[0];
                           }
                       };

                    // Loads from UserManager when the tree has no source yet or its first node
                    // belongs to another textbook. Otherwise the current ItemsSource is reused and
                    // only the selection is applied.
                    if (TreeView.ItemsSource == null || (TreeView.Items.Count > 0 && (TreeView.Items[0] as TeachingChapter).TextbookId != textBookId))
                    {
                        if (getDataFunc == null) getDataFunc = () => UserManager.Instance.GetNoRootTeachingChapterTreeByRoot(item);
                        if (getCompletedAction == null)
                            getCompletedAction = (ee) =>
                            {
                                if (ee.Error == null)
                                {
                                    // The textbook id is persisted only after a successful load,
                                    // so a failed load keeps the previously saved book.
                                    CustomConfiguration.LastTextBookId = App.CurrentTeachingChapterId;
                                    var currentBook = listBoxButton.listBox.SelectedItem as TeachingChapter;
                                    CurrentChapterCache = currentBook;
                                    // An empty result leaves the old tree, AssociateBookManager's
                                    // chapter info and IsGetChapterFail unchanged.
                                    if (ee.Result.Count > 0)
                                    {
                                        // A List is used because the reuse branch casts
                                        // ItemsSource to IList<TeachingChapter>. UpdateLayout runs
                                        // before selecting so the tree can create its item
                                        // containers first.
                                        this.treeView.ItemsSource = new System.Collections.Generic.List<TeachingChapter>(ee.Result);
                                        this.treeView.UpdateLayout();
                                        actionToSelected(ee.Result);
                                        AssociateBookManager.Instance.CurrentChapterInfos = new System.Collections.Generic.List<TeachingChapter>(ee.Result);
                                        IsGetChapterFail = false;
                                    }
                                }
                                else
                                {
                                    // When the error is not caused by a login switch, the user
                                    // decides: confirming retries Select with the same ids, and
                                    // dismissing reverts the list to the saved or first textbook.
                                    IsGetChapterFail = true;
                                    if (!TeacherAssistant.Services.UserManager.Instance.IsChangeLogin)
                                    {
                                        var isClicked = Msg.ShowError("加载“" + item.ObjectName + "”章节信息失败！ 点击“确定”按钮将重新加载,直接关闭提示窗口则不再进行加载操作。", ee.Error);
                                        if (isClicked)
                                        {
                                            isClicked = false;
                                            Select(textBookId, chapterId);
                                        }
                                        else
                                        {
                                            CurrentChapterCache = TeacherChapterList.FirstOrDefault(r => r.TextbookId == CustomConfiguration.LastTextBookId);
                                            if (CurrentChapterCache == null)
                                                CurrentChapterCache = TeacherChapterList.FirstOrDefault();
                                            listBoxButton.tDropDownBtn.Content = CurrentChapterCache.ObjectName;
                                            // The change handler is still attached here, so this
                                            // selection runs cbBox_SelectionChanged and calls
                                            // Select again for the fallback book.
                                            listBoxButton.listBox.SelectedItem = CurrentChapterCache;
                                        }
                                    }
                                }
                            };
                        AsyncHelper.DoAsync(getDataFunc, getCompletedAction);
                    }
                    else
                    {
                        actionToSelected((TreeView.ItemsSource as IList<TeachingChapter>));
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown on the calling thread, such as an empty list or a
                // missing selection. It offers the same retry-or-revert choice as the asynchronous
                // error path.
                Logger.Log.Debug(ex.ToString());
                Logger.Log.Info(ex.ToString());
                if (!TeacherAssistant.Services.UserManager.Instance.IsChangeLogin)
                {
                    TeachingChapter item = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    var isClicked = Msg.ShowInfo("加载“" + (item == null ? string.Empty : item.ObjectName) + "”章节信息失败！ 点击“确定”按钮将重新加载,直接关闭提示窗口则不再进行加载操作。");
                    if (isClicked)
                    {
                        isClicked = false;
                        Select(textBookId, chapterId);
                    }
                    else
                    {
                        CurrentChapterCache = TeacherChapterList.FirstOrDefault(r => r.TextbookId == CustomConfiguration.LastTextBookId);
                        if (CurrentChapterCache == null)
                            CurrentChapterCache = TeacherChapterList.FirstOrDefault();

                        // The null check covers an empty list, where both fallbacks return null.
                        if (CurrentChapterCache != null)
                            listBoxButton.tDropDownBtn.Content = CurrentChapterCache.ObjectName;

                        listBoxButton.listBox.SelectedItem = CurrentChapterCache;
                    }
                }
            }
        }
        /// <summary>
        /// Holds the book whose chapters were last loaded successfully, or the fallback book chosen
        /// after a failed load.
        /// </summary>
        public TeachingChapter CurrentChapterCache { get; set; }

        /// <summary>
        /// Null when nothing is selected or the selected tree item is not a TeachingChapter.
        /// </summary>
        public TeachingChapter CurrentTreeSelectedChapter
        {
            get { return this.TreeView.SelectedItem as TeachingChapter; }
        }


        public TeachingChapterTree TreeView
        {
            get { return this.treeView; }
        }


        /// <summary>
        /// Preference order: the saved chapter within the current textbook id; then the list's
        /// selected book with no chapter, which selects the first tree node; then the current
        /// textbook id with no chapter.
        /// </summary>
        public void SelectLastChapter()
        {
            if (!string.IsNullOrEmpty(CustomConfiguration.LastChapterId))
            {
                Select(App.CurrentTeachingChapterId, CustomConfiguration.LastChapterId);
            }
            else
            {
                if (listBoxButton.listBox.SelectedItem != null)
                {
                    var book = listBoxButton.listBox.SelectedItem as TeachingChapter;
                    Select(book.TextbookId, string.Empty);
                }
                else
                {
                    Select(App.CurrentTeachingChapterId, string.Empty);
                }
            }
        }
        /// <summary>
        /// Repeats the unsubscriptions done in MainWin_Closed and also detaches that Closed
        /// handler, so a later window close does not run it.
        /// </summary>
        public void Dispose()
        {
            App.GetEvent<AssociateBookAddEvent>().Unsubscribe(this.AddAssociateBookListChanged);
            App.GetEvent<AssociateBookDeleteEvent>().Unsubscribe(this.DeleteAssociateBookListChanged);
            App.GetEvent<AssociateBookChangeEvent>().Unsubscribe(this.ChangeAssociateBook);
            var mainWin = Window.GetWindow(this);
            if (mainWin != null)
            {
                mainWin.Closed -= new System.EventHandler(MainWin_Closed);
            }
        }
        /// <summary>
        /// 下拉列表动态变化
        /// </summary>
        public void AddAssociateBookListChanged(Book b)
        {
            // A null book is ignored. The new root entry uses the book's FolderId as both Id and
            // TextbookId, matching the keys Select and tDropDownBtn_Click compare against.
            if (b != null)
            {
                
                    TeachingChapter item = new TeachingChapter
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
                // The cache is updated first because the list is then rebuilt from
                // UserManager.GetAllRootTeachingChapter.
                UserManager.Instance.UpdateTeachingChapterCache(b, true);
                AssociateBookManager.Instance.HasGetTextBookOnline = false;
                AssociateBookManager.Instance.UpdateLocalTextBooksInfo();
                // A new collection replaces the old one, so it is reassigned to both the list box
                // and AssociateBookManager to keep all three pointing at the same instance.
                TeacherChapterList= new ObservableCollection<TeachingChapter>(UserManager.Instance.GetAllRootTeachingChapter());
                listBoxButton.listBox.ItemsSource = TeacherChapterList;
                
                AssociateBookManager.Instance.TeacherChapterList = TeacherChapterList;
                // Only a visible control selects the new book. Selecting it triggers
                // cbBox_SelectionChanged and Select, which loads the new book's tree.
                if(this.IsVisible)
                listBoxButton.listBox.SelectedItem = item;
                
                AssociateBookManager.Instance.UpdateLocalChapterInfo(item);
            }
        }
        /// <summary>
        /// The integer argument is not used. The list is resynced to
        /// CustomConfiguration.LastTextBookId; if no entry matches, the selection becomes null, and
        /// cbBox_SelectionChanged ignores a null selection.
        /// </summary>
        public void ChangeAssociateBook(int i)
        {
                
            var selectedBook = listBoxButton.listBox.SelectedItem as TeachingChapter;
            if (selectedBook == null || selectedBook.Id.ToString() != CustomConfiguration.LastTextBookId)
            {
                    listBoxButton.listBox.SelectedItem = TeacherChapterList.FirstOrDefault(r => r.Id.ToString() == CustomConfiguration.LastTextBookId);
            }
        }

        public void DeleteAssociateBookListChanged(Book b)
        {
            if (b != null)
            {
                // Removes only the first entry whose TextbookId equals the book's FolderId. The
                // chapter tree is not reloaded, even if it was showing the removed book.
                TeachingChapter item = TeacherChapterList.FirstOrDefault(r => r.TextbookId == b.FolderId);
                if (item != null)
                {
                        TeacherChapterList.Remove(item);
                }
            }
        }
        private void TreeView_OnManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops WPF from moving the window when a touch scroll
            // hits the end of the tree.
            e.Handled = true;
        }

        /// <summary>
        /// 只能选择一个节点，如果有一节点为展开则收缩
        /// </summary>
        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Selects the expanded item and collapses every other expanded sibling in the same
            // parent, so only one branch per level stays open. Other sources of the Expanded event
            // are ignored.
            TreeViewItem treeItem = e.OriginalSource as TreeViewItem;
            if (treeItem != null)
            {
                treeItem.IsSelected = true;
                ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(treeItem);
                for (int i = 0; i < itemsControl.Items.Count; i++)
                {
                    TreeViewItem childExpanderItem = itemsControl.ItemContainerGenerator.ContainerFromItem(itemsControl.Items[i]) as TreeViewItem;
                    if (childExpanderItem.IsExpanded && treeItem != childExpanderItem)
                    {
                        childExpanderItem.IsExpanded = false;
                    }
                }
            }
        }
        
    }
}
