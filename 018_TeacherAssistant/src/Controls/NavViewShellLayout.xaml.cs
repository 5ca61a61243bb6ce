/*
 * Navigation shell that takes a NavViewItemsCollection, binds it to the items list and shows the
 * checked item's view in mainContent. Each item's view is built lazily by its CreateViewFunc the
 * first time it is shown, then cached per item, so switching tabs reuses the same view instance.
 * When a view loads, the shell adopts its DataContext. If that view model tracks a chapter, it is
 * synced with the tree control's current chapter and with RefreshManager. Clicking a tab queues a
 * behavior message chosen by the item's title, and Dispose releases the cached items, their views
 * and view models.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Quanevel.Common.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using TeacherAssistant.Core;
using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// NavViewShellLayout.xaml 的交互逻辑
    /// </summary>
    public partial class NavViewShellLayout : TUserControl, IDisposable
    {
        //菜单组集合
        public static readonly DependencyProperty NavItemsProperty = DependencyProperty.Register("NavItems", typeof(NavViewItemsCollection), typeof(NavViewShellLayout), new PropertyMetadata((sender, ee) =>
        {
            (sender as NavViewShellLayout).items.ItemsSource = ee.NewValue as NavViewItemsCollection;
            (sender as NavViewShellLayout).InitNavItems();
        }));

        //缓存所有View视图
        Dictionary<NavViewItem, IView> CacheNavViewItemList = new Dictionary<NavViewItem, IView>();

        public NavViewShellLayout()
        {
            InitializeComponent();
        }

        //选中后触发事件
        void TabViewButton_Checked(object sender, RoutedEventArgs e)
        {
            // The tab's DataContext is its NavViewItem; a sender with any other DataContext is
            // ignored.
            var itemvm = (sender as RadioButton).DataContext as NavViewItem;
            if (itemvm != null)
            {
                SetContent(itemvm);
            }
        }

        void TabViewButton_Click(object sender, RoutedEventArgs e)
        {
            var itemvm = (sender as RadioButton).DataContext as NavViewItem;
            if (itemvm != null)
            {
                // Matching is by exact title string, so renaming a tab changes which message, if
                // any, is queued; titles not listed queue nothing.
                switch (itemvm.Title)
                {
                    case "我的导学":
                        MessageQueueManage.MessageQueue("KQDX-PC013");
                        break;
                    case "共享导学":
                        MessageQueueManage.MessageQueue("KQDX-PC130");
                        break;
                    case "精品导学":
                        MessageQueueManage.MessageQueue("KQDX-PC146");
                        break;
                    case "我的资源":
                        MessageQueueManage.MessageQueue("JCZY-PC013");
                        break;
                    case "共享资源":
                        MessageQueueManage.MessageQueue("JCZY-PC061");
                        break;
                    case "精品资源":
                        MessageQueueManage.MessageQueue("JCZY-PC092");
                        break;
                    case "我的课件":
                        MessageQueueManage.MessageQueue("TBBK-PC013");
                        break;
                    case "共享课件":
                        MessageQueueManage.MessageQueue("TBBK-PC043");
                        break;
                    case "精品课件":
                        MessageQueueManage.MessageQueue("TBBK-PC059");
                        break;
                    case "我的课堂":
                        MessageQueueManage.MessageQueue("HDKT-PC013");
                        break;
                    case "我的习题":
                        MessageQueueManage.MessageQueue("STJC-PC013");
                        break;
                    case "共享习题":
                        MessageQueueManage.MessageQueue("STJC-PC088");
                        break;
                    case "精品习题":
                        MessageQueueManage.MessageQueue("STJC-PC113");
                        break;
                    case "已推送检测":
                        MessageQueueManage.MessageQueue("STJC-PC133");
                        break;
                }
            }
        }

        //切换视图
        private void SetContent(NavViewItem item)
        {
            if (item != null)
            {
                // First visit only: build the view, store it on item.View, register an IRefresh
                // view model with RefreshManager, hook Loaded and cache it. Later visits skip
                // straight to showing the cached view.
                if (!CacheNavViewItemList.ContainsKey(item))
                {
                    item.View = item.CreateViewFunc();
                    var fv = item.View;
                    var fe = fv as FrameworkElement;
                    // The registration key is the view model's type name, so view models sharing a
                    // type name share one key.
                    if (fe.DataContext is IRefresh) RefreshManager.Regester(fe.DataContext.GetType().Name, fe.DataContext as IRefresh);
                    // Loaded fires each time the cached view re-enters the visual tree as
                    // mainContent's content, so fe_Loaded runs again on every switch back to this
                    // tab.
                    fe.Loaded += fe_Loaded;
                    CacheNavViewItemList.Add(item, fv);
                }
                // The cached instance is shown, so a view's state survives switching to other tabs
                // and back.
                mainContent.Content = CacheNavViewItemList[item];
            }
        }

        //获取所有关联子视图方法
        public IEnumerable<Func<IView>> GetAllFuncViews()
        {
            // Enumeration is lazy: NavItems is read when the caller iterates, and each func reads
            // item.View only when invoked.
            foreach (var item in NavItems)
            {
                if (item.View != null)
                {
                    yield return () => item.View;
                }
                else
                {
                    // For an item not yet shown, the func sets IsChecked before reading item.View.
                    // Because only SetContent fills item.View, the result is non-null only if that
                    // check reaches SetContent before the return.
                    yield return () =>
                    {
                        item.IsChecked = true;
                        return item.View;
                    };
                }
            }
        }

        //处理知识树
        public void fe_Loaded(object sender, RoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            var itemVM = fe.DataContext;
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The last activated view model type name is recorded before any chapter syncing.
                RefreshManager.LastActivatedName = itemVM.GetType().Name;
                if (itemVM is ISelectedChapterVM)
                {
                    var vm = (ISelectedChapterVM)itemVM;

                    // With no chapter selected in the tree, the view model's chapter is left
                    // untouched and no refresh is triggered.
                    if (spPanel.TreeCtl.CurrentTreeSelectedChapter == null)
                    {
                    }
                    else if (spPanel.TreeCtl != null && vm.SelectedChapter != spPanel.TreeCtl.CurrentTreeSelectedChapter)
                    {
                        // When the chapters differ, the tree's chapter is pushed into the view
                        // model, and RemoveRefreh is called for its type name instead of
                        // RefreshIfHas.
                        vm.SelectedChapter = spPanel.TreeCtl.CurrentTreeSelectedChapter;

                        RefreshManager.RemoveRefreh(itemVM.GetType().Name);
                    }
                    else
                    {
                        // When the view model already holds the tree's chapter, RefreshIfHas is
                        // called for its type name.
                        RefreshManager.RefreshIfHas(itemVM.GetType().Name);
                    }
                }
            }
            // The shell takes the loaded view's DataContext, so bindings below the shell that use
            // the inherited DataContext now target the active view's view model.
            base.DataContext = itemVM;
        }

        //先初始化一次
        void InitNavItems()
        {
            // Runs from the NavItems change callback. Every checked item is created and cached; if
            // several are checked, the last one ends up in mainContent.
            foreach (var item in NavItems)
            {
                if (item.IsChecked)
                {
                    SetContent(item);
                }
            }
        }

        /// <summary>
        /// 获取或设置
        /// </summary>
        public NavViewItemsCollection NavItems
        {
            // Assigning a different collection rebinds the items list and reruns InitNavItems
            // through the property callback. Adding items to the same list does neither.
            get
            {
                return GetValue(NavItemsProperty) as NavViewItemsCollection;
            }
            set
            {
                SetValue(NavItemsProperty, value);
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // For each cached entry: the item's references are cleared first, then the view's
            // DataContext is disposed if it is IDisposable, then the view itself.
            foreach (KeyValuePair<NavViewItem, Quanevel.Common.Business.IView> item in CacheNavViewItemList)
            {
                if (item.Key != null)
                    item.Key.Dispose();
                var fe = item.Value as FrameworkElement;
                if (fe != null && fe.DataContext != null && fe.DataContext is IDisposable)
                {
                    (fe.DataContext as IDisposable).Dispose();
                }
                if (item.Value is IDisposable)
                {
                    (item.Value as IDisposable).Dispose();
                }
            }
        }
    }

    public class NavViewItemsCollection : List<NavViewItem>
    {

    }

    /// <summary>
    /// 导航菜单项
    /// </summary>
    public class NavViewItem : NotifyBase, IDisposable
    {
        //是否选中
        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Change notification is raised on every set, even when the value is unchanged.
                _IsChecked = value;
                this.RaisePropertyChanged(r => r.IsChecked);
            }
        }

        //内容显隐
        private Visibility _ContentVisibility;

        public Visibility ContentVisibility
        {
            get { return _ContentVisibility; }
            set { _ContentVisibility = value; this.RaisePropertyChanged(r => r.ContentVisibility); }
        }

        //菜单显隐
        private Visibility _visView = Visibility.Visible;

        public Visibility VisView
        {
            get { return _visView; }
            set { _visView = value; this.RaisePropertyChanged(r => r.VisView); }
        }

        /// <summary>
        /// This constructor leaves CreateViewFunc null, so it must be assigned before SetContent
        /// first shows the item.
        /// </summary>
        public NavViewItem() { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="createViewFunc">创建View方法</param>
        /// <param name="isChecked">是否激活</param>
        public NavViewItem(string title, Func<IView> createViewFunc, bool isChecked = false)
        {
            Title = title;
            IsChecked = isChecked;
            CreateViewFunc = createViewFunc;
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// 激活图片
        /// </summary>
        public string ActivateImage { get; set; }

        /// <summary>
        /// 对应视图
        /// </summary>
        public IView View { get; set; }

        /// <summary>
        /// 标记
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 视图创建方法
        /// </summary>
        public Func<IView> CreateViewFunc { get; set; }

        /// <summary>
        /// Only clears references; the view and its view model are disposed by the shell's Dispose,
        /// not here.
        /// </summary>
        public void Dispose()
        {
            ActivateImage = null;
            Image = null;
            View = null;
            Tag = null;
            CreateViewFunc = null;
        }
    }
}
