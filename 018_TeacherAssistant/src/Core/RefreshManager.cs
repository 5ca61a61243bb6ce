/*
 * A static registry that lets one view model ask another to reload. Views register an IRefresh
 * under a name. A request for that name either refreshes at once, when it matches
 * LastActivatedName, or is queued in a set until RefreshIfHas consumes it. Clear empties both
 * collections, and Dispose also disposes registered items that implement IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 用于不同ViewModel之间解耦的列表或“我的课程”刷新
    /// </summary>
    public class RefreshManager
    {
        /// <summary>
        /// Maps a name to its refresher; registering the same name again replaces the old one.
        /// </summary>
        private static Dictionary<string,IRefresh> AllRefreshDict = new Dictionary<string,IRefresh>();

        /// <summary>
        /// Because this is a set, several requests for a name before it is shown still produce a
        /// single refresh.
        /// </summary>
        private static HashSet<string> ToRefreshList = new HashSet<string>();

        private static string _LastActivatedName;
        public static string LastActivatedName
        {
            get { return _LastActivatedName; }
            set { _LastActivatedName = value; }
        }

        /// <summary>
        /// 注册ViewModel提供组件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="refresh"></param>
        public static void Regester(string name, IRefresh refresh)
        {
            AllRefreshDict[name]=refresh;
        }

        public static void UnRegester(string name)
        {
            if (AllRefreshDict.ContainsKey(name))
                AllRefreshDict.Remove(name);
        }
        /// <summary>
        /// 添加到刷新列表
        /// </summary>
        /// <param name="name"></param>
        public static void AddToRefresh(string name)
        {
            if (!ToRefreshList.Contains(name))
                ToRefreshList.Add(name);
        }

        /// <summary>
        /// Only Type.Name is used, so typeof(MyVm) queues "MyVm". The view model must register
        /// under that simple name to be found.
        /// </summary>
        public static void AddToRefresh(Type type)
        {
            AddToRefresh(type.Name);
        }
        /// <summary>
        /// 如果在刷新列表，从列表移除
        /// </summary>
        /// <param name="name"></param>
        public static void RemoveRefreh(string name)
        {
            if (ToRefreshList.Contains(name))
                ToRefreshList.Remove(name);
        }

        /// <summary>
        /// 如果需要刷新则立即刷新
        /// </summary>
        /// <param name="name"></param>
        public static void RefreshIfHas(string name)
        {
            // The name leaves the queue before the refresh, and is dropped even if no refresher is
            // registered for it.
            if (ToRefreshList.Contains(name))
            {
                ToRefreshList.Remove(name);
                RefreshNow(name);
            }
        }
        /// <summary>
        /// 立即刷新
        /// </summary>
        /// <param name="name"></param>
        public static void RefreshNow(string name)
        {
            if (AllRefreshDict.ContainsKey(name))
                AllRefreshDict[name].Refresh();
        }

        /// <summary>
        /// 刷新上一次导航的ViewModel
        /// </summary>
        public static void RefreshLast()
        {
            // LastActivatedName must have been set before this runs, because
            // Dictionary.ContainsKey throws on a null key.
            if (AllRefreshDict.ContainsKey(RefreshManager.LastActivatedName))
                AllRefreshDict[RefreshManager.LastActivatedName].Refresh();
        }

        /// <summary>
        /// 如果当前刷新相同的组件立即刷新
        /// 如果不同的组件则加入到列表
        /// </summary>
        /// <param name="name"></param>
        public static void AddToRefreshOrNow(string name)
        {
            // For example, with LastActivatedName "A", a request for "A" refreshes "A" at once,
            // while a request for "B" waits in the queue until RefreshIfHas("B").
            if (name != RefreshManager.LastActivatedName)
            {
                AddToRefresh(name);
            }
            else
            {
                RefreshLast();
            }
        }

        /// <summary>
        /// Returns true only when name equals LastActivatedName, which is the same test
        /// AddToRefreshOrNow uses.
        /// </summary>
        public static bool IsInSameModule(string name)
        {
            if (name != RefreshManager.LastActivatedName)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static void Clear()
        {
            AllRefreshDict.Clear();
            ToRefreshList.Clear();
        }


        public static void Dispose()
        {
            // Only registered items are disposed; then both collections are cleared, as in Clear.
            foreach (var item in AllRefreshDict)
            {
              
                if (item.Value is IDisposable)
                {
                    (item.Value as IDisposable).Dispose();
                }
            }

            AllRefreshDict.Clear();
            ToRefreshList.Clear();
        }


    }
}
