/*
 * Loads usage rankings from HTTP endpoints and exposes them to a view in two ways: as ten bindable
 * rank slots, and as a spline series added directly to the view's chart. The Query command stores
 * the requested source type and calls QueryData. QueryData clears the old slots and chart, then
 * hands two fetches to AsyncHelper.DoAsync: a ranked totals list sorted by SortNum and a per-day
 * list sorted by CreateTime. Its completion callback fills the slots from the first list and draws
 * the second, unless the first is empty, in which case IsHasData turns false. MRankingView must be
 * set before any query, because QueryData touches its chart directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using Visifire.Charts;

namespace TeacherAssistant.Modules.UseRanking
{
    public class RankingViewModel : NotifyBase
    {
        #region 变量

        /// <summary>
        /// Source returned by the latest AsyncHelper.DoAsync call; QueryData requests cancellation
        /// on it before each new query and then replaces it with the new call's source.
        /// </summary>
        private CancellationTokenSource tockenSource;
        /// <summary>
        /// View whose HourlyChart is cleared and filled by this class; it has to be assigned before
        /// QueryData runs, otherwise the chart access throws and QueryData's outer catch logs it.
        /// </summary>
        public RankingView MRankingView;

        /// <summary>
        /// Backs IsShowing: set true when a query starts, and false once results are applied, when
        /// the totals list is empty, or when QueryData itself throws.
        /// </summary>
        private bool _isshowing;

        /// <summary>
        /// Backs IsHasData: reset to true at the start of every query and set false only when the
        /// ranked totals list comes back null or empty.
        /// </summary>
        private bool _ishasdata;

        /// <summary>
        /// Text inserted into each chart tooltip; QueryData picks one of two values depending on
        /// whether the usage or the resource endpoints are queried.
        /// </summary>
        private string _unit;

        /// <summary>
        /// The ten rank slots, filled by position from the totals list by GetRanking and all reset
        /// to null by ClearRanking.
        /// </summary>
        private RankingModel _first;

        private RankingModel _second;

        private RankingModel _third;

        private RankingModel _fouth;

        private RankingModel _fifth;

        private RankingModel _sixth;

        private RankingModel _seventh;

        private RankingModel _eighth;

        private RankingModel _nineth;

        private RankingModel _tenth;

        #endregion

        #region 属性

        /// <summary>
        /// Command whose string parameter becomes sourcetype, followed by a fresh query.
        /// </summary>
        public DelegateCommand<string> Query { get; private set; }

        /// <summary>
        /// "0" selects the usage endpoints; any other value selects the resource endpoints and is
        /// sent to them as sourceType.
        /// </summary>
        private string sourcetype = "0";

        /// <summary>
        /// Sent as orderType on every request; the value "3" also makes each request carry the
        /// user's OrgId instead of an empty orgId.
        /// </summary>
        private string ordertype = "1";

        #endregion

        public RankingViewModel()
        {
            try
            {
                // sourcetype is set before QueryData is called because QueryData reads it to
                // choose the endpoints and the unit; errors are logged, not rethrown.
                Query = new DelegateCommand<string>(x =>
                {
                    try
                    {
                        sourcetype = x;
                        QueryData();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        public void QueryData()
        {
            try
            {
                //取消异步请求
                if (tockenSource != null && !tockenSource.IsCancellationRequested)
                    tockenSource.Cancel();
                // IsHasData is forced back to true so an empty-data state from an earlier query
                // does not persist while the new one loads.
                IsShowing = true;
                IsHasData = true;
                MRankingView.HourlyChart.Series.Clear();
                // GetRanking assigns only as many slots as the new list has entries, so without
                // this clear a shorter ranking would leave the previous query's entries in the
                // higher slots.
                ClearRanking();
                // Any value other than "0", including null, falls to the resource branch.
                if (sourcetype == "0")
                {
                    Unit = "次";
                    // Both HTTP calls run inside the first delegate and come back as a two-element
                    // array; the second delegate receives it as e.Result, with index 0 holding the
                    // ranked totals and index 1 the per-day counts.
                    tockenSource = AsyncHelper.DoAsync(r =>
                    {
                        var useallcount = GetUseAllCount(Ordertype);
                        var usecount = GetUseCount(Ordertype);
                        return new[] { useallcount, usecount };
                    }, e =>
                    {
                        if (e.Error == null)
                        {
                            if (e.Result != null)
                            {
                                try
                                {
                                    var useallcount = e.Result[0];
                                    var usecount = e.Result[1];
                                    // Emptiness is judged by the totals list alone: when it is
                                    // empty, no chart is built even if the per-day list has
                                    // entries. The Get methods return an empty list on any
                                    // failure, so a failed request also ends here.
                                    if (useallcount == null || useallcount.Count == 0)
                                    {
                                        IsHasData = false;
                                        IsShowing = false;
                                        return;
                                    }
                                    // Slots are filled before the chart is built, and IsShowing is
                                    // cleared only after both steps finish; an exception in either
                                    // step is logged instead.
                                    GetRanking(useallcount);
                                    BuildChart(usecount);
                                    IsShowing = false;
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex);
                                }
                            }
                        }
                    });
                }
                else
                {
                    // Same flow as the usage branch, but both requests go to the resource
                    // endpoints and pass sourcetype along.
                    Unit = "个";
                    tockenSource = AsyncHelper.DoAsync(r =>
                    {
                        var useallcount = GetUseResourceAllCount(Ordertype, sourcetype);
                        var usecount = GetUseResourceCount(Ordertype, sourcetype);
                        return new[] { useallcount, usecount };
                    }, e =>
                    {
                        if (e.Error == null)
                        {
                            if (e.Result != null)
                            {
                                try
                                {
                                    var useallcount = e.Result[0];
                                    var usecount = e.Result[1];
                                    // As above, an empty resource totals list switches the view to
                                    // its no-data state and skips the chart.
                                    if (useallcount == null || useallcount.Count == 0)
                                    {
                                        IsHasData = false;
                                        IsShowing = false;
                                        return;
                                    }
                                    GetRanking(useallcount);
                                    BuildChart(usecount);
                                    IsShowing = false;
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex);
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Reached when the setup throws, for example when MRankingView is null, so the
                // loading state is turned off here.
                IsShowing = false;
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 构造统计图
        /// </summary>
        /// <param name="useallcount"></param>
        private void BuildChart(List<RankingModel> useallcount)
        {
            try
            {
                // Builds one spline series with one point per entry, in list order (already sorted
                // by CreateTime). Y is Count, X is CreateTime, and the tooltip joins Y, Unit, a
                // space, SortNum and a rank suffix. For example, Count 12 with SortNum 3 gives a
                // tooltip of 12, then the unit, then " 3" and the suffix. A null or empty list
                // adds no series, so the chart stays empty after QueryData's clear.
                if (useallcount != null && useallcount.Count > 0)
                {
                    DataSeries resultDataSeries = new DataSeries();
                    foreach (RankingModel usecount in useallcount)
                    {
                        DataPoint resultDataPoint = new DataPoint();
                        resultDataPoint.YValue = Convert.ToDouble(usecount.Count);
                        resultDataPoint.XValue = usecount.CreateTime;
                        resultDataPoint.ToolTipText = resultDataPoint.YValue + Unit + " " + usecount.SortNum + "名";
                        resultDataSeries.DataPoints.Add(resultDataPoint);
                    }
                    resultDataSeries.RenderAs = RenderAs.Spline;
                    MRankingView.HourlyChart.Series.Add(resultDataSeries);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        private void ClearRanking()
        {
            // Assigns null to every slot; each setter raises a change only if its slot held
            // something different.
            First = null;
            Second = null;
            Third = null;
            Fouth = null;
            Fifth = null;
            Sixth = null;
            Seventh = null;
            Eighth = null;
            Nineth = null;
            Tenth = null;
        }

        /// <summary>
        /// 给排名字段赋值
        /// </summary>
        /// <param name="useallcount"></param>
        private void GetRanking(List<RankingModel> useallcount)
        {
            // Copies entries into slots by position, so slot order follows the SortNum order
            // produced by the fetch. Only counts from one to ten match a case; any other count
            // assigns nothing and the slots stay as ClearRanking left them. For example, a list of
            // 3 fills First, Second and Third and leaves the other seven null.
            switch (useallcount.Count)
            {
                case 1:
                    First = useallcount[0];
                    break;
                case 2:
                    First = useallcount[0];
                    Second = useallcount[1];
                    break;
                case 3:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    break;
                case 4:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    break;
                case 5:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    Fifth = useallcount[4];
                    break;
                case 6:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    Fifth = useallcount[4];
                    Sixth = useallcount[5];
                    break;
                case 7:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    Fifth = useallcount[4];
                    Sixth = useallcount[5];
                    Seventh = useallcount[6];
                    break;
                case 8:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    Fifth = useallcount[4];
                    Sixth = useallcount[5];
                    Seventh = useallcount[6];
                    Eighth = useallcount[7];
                    break;
                case 9:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    Fifth = useallcount[4];
                    Sixth = useallcount[5];
                    Seventh = useallcount[6];
                    Eighth = useallcount[7];
                    Nineth = useallcount[8];
                    break;
                case 10:
                    First = useallcount[0];
                    Second = useallcount[1];
                    Third = useallcount[2];
                    Fouth = useallcount[3];
                    Fifth = useallcount[4];
                    Sixth = useallcount[5];
                    Seventh = useallcount[6];
                    Eighth = useallcount[7];
                    Nineth = useallcount[8];
                    Tenth = useallcount[9];
                    break;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even for an unchanged value;
        /// changing it does not start a query by itself.
        /// </summary>
        public string Ordertype
        {
            get
            {
                return ordertype;
            }
            set
            {
                ordertype = value;
                this.RaisePropertyChanged(r => r.Ordertype);
            }
        }

        /// <summary>
        /// Raises on every set, unlike IsHasData, Unit and the slot properties, which compare
        /// first.
        /// </summary>
        public bool IsShowing
        {
            get
            {
                return _isshowing;
            }
            set
            {
                _isshowing = value;
                this.RaisePropertyChanged(r => r.IsShowing);
            }
        }

        /// <summary>
        /// Recomputed from the local clock as year-month-day text on each read; it never raises
        /// PropertyChanged, so a bound view shows the date as of its last read.
        /// </summary>
        public string Now
        {
            get
            {
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Raises only when the value actually changes.
        /// </summary>
        public bool IsHasData
        {
            get { return _ishasdata; }
            set
            {
                if (value != _ishasdata)
                {
                    _ishasdata = value;
                    this.RaisePropertyChanged(r => r.IsHasData);
                }
            }
        }

        /// <summary>
        /// Raises only when the unit text changes, so repeated queries of the same kind are silent.
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set
            {
                if (value != _unit)
                {
                    _unit = value;
                    this.RaisePropertyChanged(r => r.Unit);
                }
            }
        }

        /// <summary>
        /// Like the other nine slots, raises PropertyChanged only when the new value differs from
        /// the stored one under !=.
        /// </summary>
        public RankingModel First
        {
            get
            {
                return _first;
            }
            set
            {
                if (value != _first)
                {
                    _first = value;
                    this.RaisePropertyChanged(r => r.First);
                }
            }
        }

        public RankingModel Second
        {
            get
            {
                return _second;
            }
            set
            {
                if (value != _second)
                {
                    _second = value;
                    this.RaisePropertyChanged(r => r.Second);
                }
            }
        }

        public RankingModel Third
        {
            get
            {
                return _third;
            }
            set
            {
                if (value != _third)
                {
                    _third = value;
                    this.RaisePropertyChanged(r => r.Third);
                }
            }
        }

        public RankingModel Fouth
        {
            get
            {
                return _fouth;
            }
            set
            {
                if (value != _fouth)
                {
                    _fouth = value;
                    this.RaisePropertyChanged(r => r.Fouth);
                }
            }
        }

        public RankingModel Fifth
        {
            get
            {
                return _fifth;
            }
            set
            {
                if (value != _fifth)
                {
                    _fifth = value;
                    this.RaisePropertyChanged(r => r.Fifth);
                }
            }
        }

        public RankingModel Sixth
        {
            get
            {
                return _sixth;
            }
            set
            {
                if (value != _sixth)
                {
                    _sixth = value;
                    this.RaisePropertyChanged(r => r.Sixth);
                }
            }
        }

        public RankingModel Seventh
        {
            get
            {
                return _seventh;
            }
            set
            {
                if (value != _seventh)
                {
                    _seventh = value;
                    this.RaisePropertyChanged(r => r.Seventh);
                }
            }
        }

        public RankingModel Eighth
        {
            get
            {
                return _eighth;
            }
            set
            {
                if (value != _eighth)
                {
                    _eighth = value;
                    this.RaisePropertyChanged(r => r.Eighth);
                }
            }
        }

        public RankingModel Nineth
        {
            get
            {
                return _nineth;
            }
            set
            {
                if (value != _nineth)
                {
                    _nineth = value;
                    this.RaisePropertyChanged(r => r.Nineth);
                }
            }
        }

        public RankingModel Tenth
        {
            get
            {
                return _tenth;
            }
            set
            {
                if (value != _tenth)
                {
                    _tenth = value;
                    this.RaisePropertyChanged(r => r.Tenth);
                }
            }
        }

        #region 获取当前系统总使用排名

        /// <summary>
        /// 获取当前系统总使用排名
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        private List<RankingModel> GetUseAllCount(string orderType)
        {
            try
            {
                // The body carries orderType, platformCode and orgId; orgId is the user's OrgId
                // only for orderType "3" and an empty string otherwise, as with the default "1".
                var obj = new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("orderType", orderType),
                    new Newtonsoft.Json.Linq.JProperty("platformCode", App.User.PlatformCode),
                    new Newtonsoft.Json.Linq.JProperty("orgId", orderType == "3" ? App.User.OrgId : ""));
                // Called from QueryData's DoAsync work delegate; the post returns its result
                // directly to this method.
                var httpResult = HttpHelperEx.HttpPost(AppConfig.QueryAllCountUrl, obj.ToString(), 10000);

                if (httpResult.CheckIsSucceed)
                {
                    // On success, the list payload is sorted ascending by SortNum so that the
                    // first entry lands in First.
                    return httpResult.GetMyListData<RankingModel>().OrderBy(x => x.SortNum).ToList();
                }
                // On failure, logs the URL, the request JSON and the result, then returns an empty
                // list instead of null, which QueryData treats as no data.
                Log.Error(AppConfig.QueryAllCountUrl + obj.ToString() + httpResult);
                return new List<RankingModel>();
            }
            catch (Exception ex)
            {
                // Exceptions, including a null list reaching OrderBy, also yield an empty list, so
                // this method never returns null.
                Log.Error(ex);
                return new List<RankingModel>();
            }
        }

        #endregion

        #region 获取当前系统使用排名（按日统计）

        /// <summary>
        /// 获取当前系统使用排名（按日统计）
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        private List<RankingModel> GetUseCount(string orderType)
        {
            try
            {
                // Unlike the totals request, this body adds userId; orgId follows the same
                // orderType "3" rule.
                var obj = new Newtonsoft.Json.Linq.JObject( new Newtonsoft.Json.Linq.JProperty("orderType", orderType), new Newtonsoft.Json.Linq.JProperty("userId", App.User.UserId), new Newtonsoft.Json.Linq.JProperty("platformCode", App.User.PlatformCode), new Newtonsoft.Json.Linq.JProperty("orgId", orderType == "3" ? App.User.OrgId : ""));
                var httpResult = HttpHelperEx.HttpPost(AppConfig.QueryUseCountUrl, obj.ToString(), 10000);

                if (httpResult.CheckIsSucceed)
                {
                    // Uses the non-paged list reader and sorts ascending by CreateTime so that
                    // chart points are added in time order.
                    return httpResult.GetMyNopageListData<RankingModel>().OrderBy(x => x.CreateTime).ToList();
                }
                Log.Error(AppConfig.QueryUseCountUrl + obj.ToString() + httpResult);
                return new List<RankingModel>();
            }
            catch (Exception ex)
            {
                // As with the totals request, any exception yields an empty list.
                Log.Error(ex);
                return new List<RankingModel>();
            }
        }

        #endregion

        #region 获取当前系统资源排名

        /// <summary>
        /// 获取当前系统资源排名
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        private List<RankingModel> GetUseResourceAllCount(string orderType, string sourceType)
        {
            try
            {
                // Adds sourceType, userSessionId and loginPlatformCode to the usual orderType,
                // platformCode and orgId fields.
                var obj = new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("orderType", orderType), new Newtonsoft.Json.Linq.JProperty("sourceType", sourceType), new Newtonsoft.Json.Linq.JProperty("userSessionId", App.User.USessionId), new Newtonsoft.Json.Linq.JProperty("loginPlatformCode", App.User.LoginPlatformCode), new Newtonsoft.Json.Linq.JProperty("platformCode", App.User.PlatformCode), new Newtonsoft.Json.Linq.JProperty("orgId", orderType == "3" ? App.User.OrgId : ""));
                var httpResult = HttpHelperEx.HttpPost(AppConfig.QueryAllResourceUrl, obj.ToString(), 10000);

                if (httpResult.CheckIsSucceed)
                {
                    // Sorted by SortNum like the usage totals, since GetRanking fills slots by
                    // position.
                    return httpResult.GetMyListData<RankingModel>().OrderBy(x => x.SortNum).ToList();
                }
                // This failure log carries the URL and the result but not the request body.
                Log.Error(AppConfig.QueryAllResourceUrl + httpResult);
                return new List<RankingModel>();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return new List<RankingModel>();
            }
        }

        #endregion

        #region 获取当前系统资源使用排名（按日统计）

        /// <summary>
        /// 获取当前系统资源使用排名（按日统计）
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        private List<RankingModel> GetUseResourceCount(string orderType, string sourceType)
        {
            try
            {
                // Carries the resource totals fields plus userId.
                var obj = new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("orderType", orderType), new Newtonsoft.Json.Linq.JProperty("sourceType", sourceType), new Newtonsoft.Json.Linq.JProperty("userSessionId", App.User.USessionId), new Newtonsoft.Json.Linq.JProperty("loginPlatformCode", App.User.LoginPlatformCode), new Newtonsoft.Json.Linq.JProperty("platformCode", App.User.PlatformCode), new Newtonsoft.Json.Linq.JProperty("userId", App.User.UserId), new Newtonsoft.Json.Linq.JProperty("orgId", orderType=="3"?App.User.OrgId:""));
                var httpResult = HttpHelperEx.HttpPost(AppConfig.QueryResourceUrl, obj.ToString(), 10000);

                if (httpResult.CheckIsSucceed)
                {
                    // Sorted by CreateTime for chart order, as in GetUseCount.
                    return httpResult.GetMyNopageListData<RankingModel>().OrderBy(x => x.CreateTime).ToList();
                }
                Log.Error(AppConfig.QueryResourceUrl + httpResult);
                return new List<RankingModel>();
            }
            catch (Exception ex)
            {
                // Any exception yields an empty list, so BuildChart then adds no series.
                Log.Error(ex);
                return new List<RankingModel>();
            }
        }

        #endregion

    }
}
