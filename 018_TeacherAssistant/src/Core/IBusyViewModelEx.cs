/*
 * Runs work on a background thread while a view model shows as busy, and keeps at most one pending
 * operation per view model in a shared dictionary. Starting a call cancels and drops that view
 * model's previous token. The new token is stored once the work has started. When the work
 * finishes, its completion removes the entry, clears IsBusy on the UI thread and then calls the
 * callback. The generic overload also sets IsEmpty or IsTimeout from the outcome. Cancelled
 * operations skip all completion handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Windows;
using Quanevel.Common.Utility;
using Quanevel.Common.Controls;
using Quanevel.Common.Business;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Core;

namespace TeacherAssistant.Core
{
    [Obsolete]
    public static class IBusyViewModelEx
    {
        /// <summary>
        /// The dictionary is keyed by view model instance, and it is also the lock object used by
        /// both overloads.
        /// </summary>
        private static Dictionary<object, CancellationTokenSource> BusyTokenDict = new Dictionary<object, CancellationTokenSource>();
        /// <summary>
        /// IsEmpty and IsTimeout are reset before the old operation is cancelled, so stale flags do
        /// not show during the new load.
        /// </summary>
        public static CancellationTokenSource DoAsyncWithBusy<T>(this IBusyViewModel vm, Func<T> funcAction, Action<AsyncEventArgs<T>> callBackAction=null, object busyContent=null )
        {
            vm.IsEmpty = false;
            vm.IsTimeout = false;
            //互斥锁
            object lockObj = BusyTokenDict;

            lock (lockObj)
            {
                if (BusyTokenDict.ContainsKey(vm))
                {
                    BusyTokenDict[vm].Cancel();
                    BusyTokenDict.Remove(vm);
                }
            }
            // Dispatcher.Invoke blocks the caller until the UI thread has set IsBusy and the
            // optional busy content.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                vm.IsBusy = true;
                if (busyContent != null)
                    vm.BusyContent = busyContent;
            }));

            CancellationTokenSource stp = AsyncHelper.DoAsync<T>(r => funcAction.Invoke(), e =>
            {
                // A cancelled operation leaves IsBusy and the dictionary entry to the call that
                // replaced it.
                if (!e.Cancelled)
                {
                    try
                    {
                        lock (lockObj)
                        {
                            if (BusyTokenDict.ContainsKey(vm))
                            {
                                BusyTokenDict.Remove(vm);
                            }
                        }

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            vm.IsBusy = false;
                        }));
                    }
                    catch { }
                  
                    if (callBackAction != null)
                        callBackAction(e);

                    // The flags are set after the callback. For example, no error and
                    // ObjectListCount 0 gives IsEmpty true; a WebException gives IsTimeout true;
                    // any other error gives IsEmpty true.
                    if (e.Error == null)
                        vm.IsEmpty = vm.ObjectListCount == 0;
                    else if (e.Error is WebException)
                        vm.IsTimeout = true;
                    else
                        vm.IsEmpty = true;
                }
            });

            lock (lockObj)
            {
                // The token is added only if no entry exists, so a token stored by another call in
                // the meantime is kept.
                if (!BusyTokenDict.ContainsKey(vm))
                {
                    BusyTokenDict[vm] = stp;
                }
            }

            return stp;

        }

        /// <summary>
        /// 开始一次异步操作并显示一次忙碌效果,在调用次方法前需将vm.IsEmpty修改为False
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="funcAction"></param>
        /// <param name="callBackAction"></param>
        /// <returns></returns>
        public static CancellationTokenSource DoAsyncWithBusy(this IBusyViewModel vm, Action funcAction, Action<AsyncCompletedEventArgs> callBackAction=null, object busyContent = null)
        {
            // Works like the generic overload, but the callback receives plain
            // AsyncCompletedEventArgs and IsEmpty and IsTimeout are never touched.
            object lockObj = BusyTokenDict;
            
            lock (lockObj)
            {
                if (BusyTokenDict.ContainsKey(vm))
                {
                    BusyTokenDict[vm].Cancel();
                    BusyTokenDict.Remove(vm);

                }
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                vm.IsBusy = true;
                if (busyContent != null)
                    vm.BusyContent = busyContent;
            }));
            CancellationTokenSource stp = AsyncHelper.DoAsync(r => funcAction.Invoke(), e =>
            {
                if (!e.Cancelled)
                {
                    try
                    {
                        lock (lockObj)
                        {
                            if (BusyTokenDict.ContainsKey(vm))
                            {
                                BusyTokenDict.Remove(vm);
                            }
                        }
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            vm.IsBusy = false;
                        }));
                    }
                    catch { 
                    
                        
                    }
                    if (callBackAction != null)
                        callBackAction(e);
                    
                }

            });

            lock (lockObj)
            {
                if (!BusyTokenDict.ContainsKey(vm))
                {
                    BusyTokenDict[vm] = stp;
                }
            }
            return stp;
        }
    }
}
