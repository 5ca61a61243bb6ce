/*
 * Runs work through AsyncHelper.DoAsync while showing the current window's busy indicator, then
 * hides it and calls the caller's callback. The static BusyTokenDict, guarded by LockObj, maps
 * each indicator to the CancellationTokenSource of the call using it, so a new call on the same
 * indicator cancels the earlier one before taking over. Indicator changes go through the WPF
 * dispatcher with Invoke: once before the work starts, and again in the completion callback, which
 * also removes the dictionary entry. Callback exceptions are logged, not rethrown.
 * DoAsyncWithBusyNew leaves out the indicator handling entirely.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using System.Threading;

namespace TeacherAssistant.Core
{
    public class AsyncHelperEx
    {

        /// <summary>
        /// Single lock for every read and write of BusyTokenDict, since the dictionary is touched
        /// both when a call starts and from completion callbacks.
        /// </summary>
        private static object LockObj = new object();
        /// <summary>
        /// Holds at most one token source per indicator. An entry is added after DoAsync returns,
        /// and is removed when a newer call cancels it or when the call completes without being
        /// cancelled.
        /// </summary>
        private static Dictionary<IBusyIndicator, CancellationTokenSource> BusyTokenDict = new Dictionary<IBusyIndicator, CancellationTokenSource>();

        /// <summary>
        /// 简单的异步操作，完成加繁忙符合提示
        /// </summary>
        /// <param name="funcAction"></param>
        /// <param name="callBackAction"></param>
        /// <returns></returns>
        public static CancellationTokenSource DoAsyncWithBusy<T>(Func<T> funcAction, Action<AsyncEventArgs<T>> callBackAction = null, object busyContent = null, ThicknessAgent agent = null)
        {
            // May be null; then the work runs with no indicator, cancels no earlier call and adds
            // no dictionary entry.
            IBusyIndicator busyIndicator = TWindowIndicator.GetCurrentBusyIndicator();

            CancellationTokenSource cancelTaken = null;
            object msg = null;

            ThicknessAgent last = null;
            if (busyIndicator != null)
            {
                lock (LockObj)
                {
                    // Cancelling and removing the earlier entry hands the indicator to this call.
                    // If the earlier run then reports Cancelled, its callback returns before
                    // touching the indicator, so it cannot switch off the busy state this call is
                    // about to set.
                    if (BusyTokenDict.ContainsKey(busyIndicator))
                    {
                        BusyTokenDict[busyIndicator].Cancel();
                        BusyTokenDict.Remove(busyIndicator);
                    }
                }

                // The current content and offset are saved so the completion callback can put them
                // back. For example, with BusyContent "Ready" and busyContent "Loading", the
                // indicator shows "Loading" while running and "Ready" again afterwards.
                msg = busyIndicator.BusyContent;
                last = new ThicknessAgent(busyIndicator.BusyIndicatorOffset);
                // Invoke blocks until the dispatcher has applied these changes, so the indicator
                // is already busy before DoAsync starts the work.
                Application.Current.Dispatcher.Invoke(new Action(() =>//当前执行在执行线程，需要切换回来
                {

                    busyIndicator.IsBusy = true;
                    if (busyContent != null)
                        busyIndicator.BusyContent = busyContent;
                    if (agent != null)
                        busyIndicator.SetMarginOffset(agent);//设置宽高
                }));

            }

            cancelTaken = AsyncHelper.DoAsync((r) =>
            {
                return funcAction();
            },
                (e) =>
                {
                    //取消，不执行CallBackAction
                    if (e.Cancelled)
                    {
                        // When the cancel came from a newer call on the same indicator, that call
                        // now owns both the indicator state and the dictionary entry, so nothing
                        // is reset here.
                        return;
                    }

                    try
                    {
                        // The inner try stops a failure while resetting the indicator from
                        // skipping the callback; such failures are dropped without logging.
                        try
                        {
                            if (busyIndicator != null)
                            {
                                lock (LockObj)
                                {
                                    if (BusyTokenDict.ContainsKey(busyIndicator))
                                    {
                                        BusyTokenDict.Remove(busyIndicator);
                                    }
                                }
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        busyIndicator.IsBusy = false;
                                        // Content and offset are restored only when this call
                                        // changed them; otherwise they are left as they are.
                                        if (busyContent != null)
                                            busyIndicator.BusyContent = msg;
                                        if (agent != null)
                                            busyIndicator.SetMarginOffset(last);
                                    }));
                            }

                        }
                        catch
                        {

                        }



                        // The callback runs after the indicator has been reset, so it sees the
                        // window no longer busy. Its exceptions reach the outer catch and are
                        // logged rather than passed to the caller.
                        if (callBackAction != null)
                        {
                            callBackAction(e);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error(ex);
                    }
                }
                    );

            // Registration happens only after DoAsync has returned the source. The ContainsKey
            // check keeps any entry another call stored in the meantime instead of overwriting it.
            lock (LockObj)
            {
                if (busyIndicator != null && !BusyTokenDict.ContainsKey(busyIndicator))
                {
                    BusyTokenDict[busyIndicator] = cancelTaken;
                }
                
            }

            // Returned even when no indicator was found, so the caller can still cancel the work.
            return cancelTaken;
        }


        /// <summary>
        /// Runs funcAction through AsyncHelper.DoAsync with no busy indicator and no BusyTokenDict
        /// entry, so it neither cancels nor is cancelled by other calls in this class. Only the
        /// cancellation check and the logged callback remain.
        /// </summary>
        public static CancellationTokenSource DoAsyncWithBusyNew<T>(Func<T> funcAction, Action<AsyncEventArgs<T>> callBackAction = null, object busyContent = null, ThicknessAgent agent = null)
        {
            CancellationTokenSource cancelTaken = null; 

          
            cancelTaken = AsyncHelper.DoAsync((r) =>
            {
                return funcAction();
            },
                (e) =>
                {
                    //取消，不执行CallBackAction
                    if (e.Cancelled)
                    {
                        return;
                    }
                    try
                    {
                        if (callBackAction != null)
                        {
                            callBackAction(e);
                        }
                    }
                    catch (Exception ex) { Logger.Log.Error(ex); }
                }
                    );

            return cancelTaken;
        }
              

    

        /// <summary>
        /// 简单的异步操作，完成加繁忙符合提示
        /// </summary>
        /// <param name="action"></param>
        /// <param name="callBackAction"></param>
        /// <returns></returns>
        public static CancellationTokenSource DoAsyncWithBusy(Action action, Action<AsyncCompletedEventArgs> callBackAction = null, object busyContent = null, ThicknessAgent agent = null)
        {
            // Follows the same sequence as the generic overload: cancel any earlier call on this
            // indicator, save and set the busy state, run, then restore and call back. Only the
            // work and callback types differ.
            IBusyIndicator busyIndicator = TWindowIndicator.GetCurrentBusyIndicator();

            CancellationTokenSource cancelTaken = null;
            object msg = null;

            ThicknessAgent last = null;
            if (busyIndicator != null)
            {
                lock (LockObj)
                {
                    if (BusyTokenDict.ContainsKey(busyIndicator))
                    {
                        BusyTokenDict[busyIndicator].Cancel();
                        BusyTokenDict.Remove(busyIndicator);
                    }
                }

                msg = busyIndicator.BusyContent;
                last = new ThicknessAgent(busyIndicator.BusyIndicatorOffset);
                Application.Current.Dispatcher.Invoke(new Action(() =>//当前执行在执行线程，需要切换回来
                {

                    busyIndicator.IsBusy = true;
                    if (busyContent != null)
                        busyIndicator.BusyContent = busyContent;
                    if (agent != null)
                        busyIndicator.SetMarginOffset(agent);//设置宽高
                }));

            }

            cancelTaken = AsyncHelper.DoAsync((r) =>
            {
                action();
            },
                (e) =>
                {
                    //取消，不执行CallBackAction
                    if (e.Cancelled)
                    {
                        return;
                    }

                    try
                    {
                        try
                        {

                            if (busyIndicator != null)
                            {
                                lock (LockObj)
                                {
                                    if (BusyTokenDict.ContainsKey(busyIndicator))
                                    {
                                        BusyTokenDict.Remove(busyIndicator);
                                    }
                                }
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        busyIndicator.IsBusy = false;
                                        if (busyContent != null)
                                            busyIndicator.BusyContent = msg;
                                        if (agent != null)
                                            busyIndicator.SetMarginOffset(last);
                                    }));
                            }
                        }
                        catch
                        {

                        }
                        // As in the generic overload, the callback still runs when resetting the
                        // indicator throws.
                        if (callBackAction != null)
                        {
                            callBackAction(e);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error(ex);
                    }
                }
                    );

            // Same rule as above: an entry registered by another call in the meantime is kept, not
            // replaced.
            lock (LockObj)
            {
                if (busyIndicator != null &&  !BusyTokenDict.ContainsKey(busyIndicator))
                {
                    BusyTokenDict[busyIndicator] = cancelTaken;
                }
            }

            return cancelTaken;
        }



    }
}
