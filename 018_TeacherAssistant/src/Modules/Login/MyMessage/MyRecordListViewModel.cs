using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Modules.Login.MyMessage
{
    /// <summary>
    /// A list of the personal centre (collected or shared items of one kind): fetched page by
    /// page from the platform, each item can be taken back (cancel collection / cancel share).
    /// </summary>
    public abstract class MyRecordListViewModel<T> : ViewModelBase
    {
        private bool _isShowDataNullInfo;
        private bool _isLoading;

        protected MyRecordListViewModel()
        {
            DataList = new ObservableCollection<T>();
            PageSize = 20;
            CurrPage = 1;
            CancelCommand = new DelegateCommand<T>(Cancel);
            NextPageCommand = new DelegateCommand(() =>
            {
                if (CurrPage < TotalPage)
                {
                    CurrPage++;
                    QueryData();
                }
            });
        }

        public ObservableCollection<T> DataList { get; private set; }

        public int CurrPage { get; set; }

        public int PageSize { get; set; }

        public int TotalPage { get; private set; }

        public DelegateCommand<T> CancelCommand { get; private set; }

        public DelegateCommand NextPageCommand { get; private set; }

        public bool IsShowDataNullInfo
        {
            get { return _isShowDataNullInfo; }
            set { _isShowDataNullInfo = value; RaisePropertyChanged(); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// One page of the list from the platform.
        /// </summary>
        protected abstract PageListAgent<T> QueryPage(int currPage, int pageSize);

        /// <summary>
        /// A fetched page with each entity wrapped in its list row, the page info kept.
        /// </summary>
        protected static PageListAgent<T> Rows<TEntity>(PageListAgent<TEntity> page, Func<TEntity, T> row)
        {
            return new PageListAgent<T>
            {
                DataList = (page.DataList ?? new List<TEntity>()).Select(row).ToList(),
                PageInfo = page.PageInfo == null ? null : new PageListAgent<T>.PageInfoAgent { RecordCount = page.PageInfo.RecordCount, TotalPage = page.PageInfo.TotalPage }
            };
        }

        /// <summary>
        /// Takes the item back on the platform; true when the platform agreed.
        /// </summary>
        protected abstract bool CancelItem(T item);

        /// <summary>
        /// Fetches the current page in the background; page 1 replaces the list, later pages are
        /// appended.
        /// </summary>
        public void QueryData()
        {
            IsLoading = true;
            AsyncHelper.DoAsync(() => QueryPage(CurrPage, PageSize), e =>
            {
                IsLoading = false;
                if (e.Error != null)
                {
                    Log.Error("获取列表失败", e.Error);
                    IsShowDataNullInfo = DataList.Count == 0;
                    return;
                }
                Fill(e.Result);
            });
        }

        /// <summary>
        /// Puts a fetched page into the list.
        /// </summary>
        public void Fill(PageListAgent<T> page)
        {
            if (CurrPage <= 1) DataList.Clear();
            if (page != null && page.DataList != null)
            {
                foreach (var item in page.DataList) DataList.Add(item);
            }
            TotalPage = page != null && page.PageInfo != null ? page.PageInfo.TotalPage : CurrPage;
            IsShowDataNullInfo = DataList.Count == 0;
        }

        private void Cancel(T item)
        {
            if (item == null) return;
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            AsyncHelper.DoAsync(() => CancelItem(item), e =>
            {
                if (e.Error == null && e.Result)
                {
                    DataList.Remove(item);
                    IsShowDataNullInfo = DataList.Count == 0;
                }
                else
                {
                    Log.Error("取消失败", e.Error);
                    Msg.ShowInfo("取消失败，请稍后再试");
                }
            });
        }
    }
}
