/*
 * Keeps the selected teaching chapter for a paged list, and in the abstract navigation base turns
 * chapter, sort-order and page changes into reloads. Setting SelectedChapter raises a changing
 * event with the old and new chapters, stores the new one, updates IsRootChapter and then raises
 * the changed event. NavPageVMBase subscribes to that event and to the paging events of
 * PageListViewModel. A chapter or sort change quietly resets to page 1 and calls QueryData, and a
 * page change calls QueryData and then PageSwitch. Dispose detaches these handlers and clears both
 * commands.
 */
using System;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Models;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 带章节的分页列表视图模型
    /// </summary>
    public class ChapterPageListViewModel<T> : PageListViewModel<T>,ISelectedChapterVM
    {
        /// <summary>
        /// 选定章节改变事件
        /// </summary>
        public event Action<TeachingChapter> ChapterChangedEvent;

        /// <summary>
        /// 选定章节改变时触发
        /// </summary>
        public event Action<TeachingChapter,TeachingChapter> ChapterChangingEvent;

        TeachingChapter _SelectedChapter;
        /// <summary>
        /// 选定改变
        /// </summary>
        public TeachingChapter SelectedChapter
        {
            get { return _SelectedChapter; }
            set
            {
                // Null and an equal chapter are ignored, so reselecting the current chapter raises
                // no events and starts no reload through NavPageVMBase.
                if (value != null && !value.Equals(_SelectedChapter))
                {
                    // Handlers receive the previous chapter, which is null on the first selection,
                    // and the new one before the field changes.
                    if (ChapterChangingEvent != null)
                        ChapterChangingEvent(_SelectedChapter,value);


                    _SelectedChapter = value;

                    this.RaisePropertyChanged(r => r.SelectedChapter);
                    // A chapter with no children is treated as a leaf and sets IsRootChapter to
                    // false; a chapter with children sets it to true.
                    if (_SelectedChapter != null && _SelectedChapter.Children.Count == 0)
                    {
                        IsRootChapter = false;
                    }
                    else
                    {
                        IsRootChapter = true;
                    }
                   // Raised last, after IsRootChapter is updated, so the reload in NavPageVMBase
                   // sees the final state.
                   if(ChapterChangedEvent != null) ChapterChangedEvent(value);
                }
            }
        }

        bool _isRootChapter;
        /// <summary>
        /// 是否根章节
        /// </summary>
        public bool IsRootChapter
        {
            get { return _isRootChapter; }
            set
            {
                _isRootChapter = value;
                this.RaisePropertyChanged(r => r.IsRootChapter);
            }
        }
    }

    /// <summary>
    /// 导航分页视图模型基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class NavPageVMBase<T> : ChapterPageListViewModel<T>, IRefresh, IDisposable
    {

        #region 事件实现
        /// <summary>
        /// 构造
        /// </summary>
        public NavPageVMBase()
        {
            // Removing each handler before adding it keeps it attached only once to this instance.
            PageChangedEvent -= NavPageVMBase_PageChangedEvent; PageChangedEvent += NavPageVMBase_PageChangedEvent;
            ChapterChangedEvent -= NavPageVMBase_ChapterChangedEvent; ChapterChangedEvent += NavPageVMBase_ChapterChangedEvent;
            OrderByChangedEvent -= NavPageVMBase_OrderByChangedEvent; OrderByChangedEvent += NavPageVMBase_OrderByChangedEvent;

           // Retrying after a timeout reruns the query for the current page and chapter.
           TimeoutRefreshCommand = new Quanevel.Common.Utility.Commands.DelegateCommand(() => {
               Refresh();
           });
        }

        /// <summary>
        /// 排序方式改变时，强制回到首页
        /// </summary>
        /// <param name="obj"></param>
        private void NavPageVMBase_OrderByChangedEvent(IOrderByItem obj)
        {
            // Resetting to page 1 first makes QueryData read the new first page. The quiet setter
            // stops PageChangedCommand from starting a second query during the assignment.
            NotFireToSetPageIndex(1);
            QueryData();
        }

        /// <summary>
        /// 章节导航页被切换时
        /// </summary>
        private void NavPageVMBase_ChapterChangedEvent(TeachingChapter obj)
        {
            NotFireToSetPageIndex(1);
            QueryData();
        }

        /// <summary>
        /// 页码改变时
        /// </summary>
        private void NavPageVMBase_PageChangedEvent(int obj)
        {
            // Only page changes call PageSwitch, and they call it after QueryData returns.
            QueryData();
            PageSwitch();
        }
       #endregion

        /// <summary>
        /// 查询数据
        /// </summary>
        public abstract void QueryData();

        /// <summary>
        /// 界面切换
        /// </summary>
        public abstract void PageSwitch();


        public void Refresh()
        {
            QueryData();
        }

        public void Dispose()
        {
            PageChangedEvent -= NavPageVMBase_PageChangedEvent;
            ChapterChangedEvent -= NavPageVMBase_ChapterChangedEvent;
            OrderByChangedEvent -= NavPageVMBase_OrderByChangedEvent;


            TimeoutRefreshCommand = null;
            PageChangedCommand = null;
        }
    }
    
}
