/*
 * Holds the paging, sorting, count and loading state for a WPF list of T, and wraps background
 * loads in busy, empty and timeout flags. Page changes reach subscribers only through
 * PageChangedCommand. It raises PageChangedEvent with the current PageIndex unless
 * IsPausePageChangedEvent is set, and NotFireToSetPageIndex sets that flag around a page
 * assignment. Replacing one non-null OrderByItem with another raises OrderByChangedEvent.
 * DoAsyncWithBusy cancels the previous load, shows the busy state and runs the work through
 * AsyncHelperEx. For a load that is not cancelled, it runs the caller's callback before choosing
 * the empty, timeout or filled state.
 */
using System;
using Quanevel.Common.Business.ViewModel;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows;
using Quanevel.Common.Utility;
using System.Threading;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Controls;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 显示对象的分页数据列表的视图模型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PageListViewModel<T> : ObjectSelectListViewModel<T>, IBusyViewModel
    {
        #region 成员

        private MainItemsType _MainItemsType;
        /// <summary>
        /// 菜单面板类型（如：资源，课件，酷站）
        /// </summary>
        public MainItemsType MainItemsType
        {
            get { return _MainItemsType; }
            set
            {
                _MainItemsType = value;
                this.RaisePropertyChanged(r => r.MainItemsType);
            }
        }

        private bool _IsExpandedFittle;
        /// <summary>
        /// 是否展开了菜单
        /// </summary>
        public bool IsExpandedFittle
        {
            get { return _IsExpandedFittle; }
            set
            {                
                _IsExpandedFittle = value;                
                this.RaisePropertyChanged(r => r.IsExpandedFittle);
            }
        }

        /// <summary>
        /// Paging starts on page 1 with 10 items per page, and page numbers start at 1.
        /// </summary>
        private int _PageIndex = 1;
        private int _PageSize = 10;

        #endregion

        #region 附加属性

        /// <summary>
        /// 页码切换事件
        /// </summary>
        public event Action<int> PageChangedEvent;

        /// <summary>
        /// 排序方式改变事件
        /// </summary>
        public event Action<IOrderByItem> OrderByChangedEvent;
        
        private IOrderByItem _OrderByItem;
        /// <summary>
        /// 搜索排序方式
        /// </summary>
        public IOrderByItem OrderByItem
        {
            get { return _OrderByItem; }
            set {
                // While the field is null, the first assignment is stored silently, so setting the
                // initial sort starts no query. Later non-null assignments raise
                // OrderByChangedEvent even when the same item is assigned again. A null value is
                // stored silently, and no PropertyChanged is raised in any case.
                if (value != null && _OrderByItem != null)
                {
                    _OrderByItem = value;
                    if (OrderByChangedEvent != null)
                        OrderByChangedEvent(value);
                }
                else
                {
                    _OrderByItem = value;
                }
            }

        }

        private int _LocalCount;
        /// <summary>
        /// 本地文件存在的个数，对于资源或者课件等会出现，服务器上没有，但是也需统一显示在列表中
        /// </summary>
        public int LocalCount
        {
            get { return _LocalCount; }
            set
            {
                // Both notifications are raised because TotalCountAndLocalCount depends on this
                // value.
                _LocalCount = value;
                this.RaisePropertyChanged(r => r.LocalCount);
                this.RaisePropertyChanged(r => r.TotalCountAndLocalCount);
            }
        }

        public int TotalCountAndLocalCount
        {
            get
            {
                // Adds local-only files to the server total; for example, TotalCount 25 and
                // LocalCount 3 display 28.
                return LocalCount + TotalCount;
            }
        }

        private int _TotalCount;
        /// <summary>
        /// 总项数
        /// </summary>
        public int TotalCount
        {
            get { return _TotalCount; }
            set
            {                
                if(_TotalCount != value)
                {
                    _TotalCount = value;
                    this.RaisePropertyChanged(r => r.TotalCount);
                    this.RaisePropertyChanged(r => r.TotalCountAndLocalCount);
                } 
                
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set
            {
                // This setter only notifies bindings. Queries start from PageChangedCommand
                // through PageChangedEvent subscribers.
                if(_PageIndex != value)
                {
                    _PageIndex = value;
                    this.RaisePropertyChanged(r => r.PageIndex);
                  
                }
               
            }
        }

        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set
            {
                if(_PageSize != value)
                {
                    _PageSize = value;
                    this.RaisePropertyChanged(r => r.PageSize);
                }
                
            }
        }
        #endregion

        /// <summary>
        /// 分页切换命令
        /// </summary>
        public DelegateCommand<int?> PageChangedCommand { get; set; }

        /// <summary>
        /// 分页列表视图模型构造
        /// </summary>
        public PageListViewModel()
        {
            PageChangedCommand = new DelegateCommand<int?>((p) => {
                // The event carries PageIndex rather than the command parameter, so PageIndex must
                // already hold the new page when the command executes.
                if(!IsPausePageChangedEvent)  if (PageChangedEvent != null) PageChangedEvent(PageIndex);
            });
        }

        public void NotFireToSetPageIndex(int pageindex)
        {
            // While the flag is set, any PageChangedCommand execution that happens synchronously
            // during this assignment is ignored. The flag is cleared right afterwards, so later
            // page changes by the user still fire.
            IsPausePageChangedEvent = true;//不触发pagetiindex的命令
            PageIndex = pageindex;
            IsPausePageChangedEvent = false;
            
        }

        public bool IsPausePageChangedEvent { get; set; }

        /// <summary>
        /// 加载状态
        /// </summary>
        bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (value != _IsBusy)
                {
                    _IsBusy = value;
                    this.RaisePropertyChanged(r => r.IsBusy);
                }
            }
        }


        /// <summary>
        /// 加载的内容 消息或者控件
        /// </summary>
        object _BusyContent = "正在加载，请稍候...";
        public object BusyContent
        {
            get { return _BusyContent; }
            set
            {
                // The comparison on object is by reference, so an equal but distinct string still
                // notifies.
                if (value != _BusyContent)
                {
                    _BusyContent = value;
                    this.RaisePropertyChanged(r => r.BusyContent);
                }
            }
        }

        /// <summary>
        /// 列表是否为空
        /// </summary>
        bool _IsEmpty;
        public bool IsEmpty
        {
            get { return _IsEmpty; }
            set
            {
                if (value != _IsEmpty)
                {
                    _IsEmpty = value;
                    this.RaisePropertyChanged(r => r.IsEmpty);
                }
            }
        }

        /// <summary>
        /// 是否显示超时
        /// </summary>
        bool _IsTimeout;
        public bool IsTimeout
        {
            get { return _IsTimeout; }
            set
            {
                _IsTimeout = value;
                this.RaisePropertyChanged(r => r.IsTimeout);
            }
        }



        /// <summary>
        /// 超时重试命令（如教师资源的）
        /// </summary>
        public DelegateCommand TimeoutRefreshCommand { get; set; }

        public int ObjectListCount
        {
            // Checked after the load callback to decide whether the load produced any items.
            get { return CurrentObjectList.Count; }
        }

        CancellationTokenSource lastCancellationTokenSource;
        /// <summary>
        /// 带返回值（可以用于获取数据与总量）
        /// </summary>
        /// <param name="funcAction"></param>
        /// <param name="callBackAction"></param>
        protected CancellationTokenSource DoAsyncWithBusy<T0>(Func<T0> funcAction, Action<AsyncEventArgs<T0>> callBackAction = null, object busyContent = null)
        {
            // Blocks the calling thread for 100 ms before each load starts.
            Thread.Sleep(100);
            // Only the latest load is tracked. A previous load whose cancellation was not yet
            // requested is cancelled and its token source disposed before the new one starts.
            if(lastCancellationTokenSource!=null && !lastCancellationTokenSource.IsCancellationRequested)
            {
                lastCancellationTokenSource.Cancel();
                lastCancellationTokenSource.Dispose();
            }
            // Clears the empty and timeout states and collapses the menu, so only the busy
            // indicator shows during the load.
            IsExpandedFittle = false;
            IsEmpty = false;
            IsTimeout = false;
            if (busyContent != null)
                BusyContent = busyContent;

            // The IsBusy setter ignores equal values, so forcing false first makes sure a fresh
            // true notification is raised even when an earlier load left it busy.
            IsBusy = false;//reset
            IsBusy = true;

            var cancelTokenSource = AsyncHelperEx.DoAsyncWithBusyNew(funcAction, e =>
            {
                // A cancelled load leaves every flag untouched, so the busy state set by a newer
                // load remains.
                if (!e.Cancelled)
                {
                    IsBusy = false;
                    // The callback runs before the count check, so the list it fills decides the
                    // empty state.
                    if (callBackAction != null) callBackAction(e);
                    // Items present override any error. With no items, no error shows the empty
                    // state, a WebException shows the timeout state instead, and any other error
                    // shows empty.
                    if (ObjectListCount != 0)
                    {
                        IsEmpty = false;
                    }
                    else if (e.Error == null)
                        IsEmpty = ObjectListCount == 0;
                    else if (e.Error is System.Net.WebException)
                    {
                        IsTimeout = true;
                        IsEmpty = false;
                    }
                    else
                        IsEmpty = true;

                }
            }, busyContent);
            // Stored so the next call can cancel this load, and returned so the caller can cancel
            // it as well.
            lastCancellationTokenSource = cancelTokenSource;
            return lastCancellationTokenSource;
        }
    }
}
