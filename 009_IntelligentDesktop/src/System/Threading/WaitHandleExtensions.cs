/*
 * Waits on a handle and counts an abandoned mutex as a successful wait, so callers need no
 * separate catch for it.
 */
using System.Threading;

namespace System.Threading
{
    /// <summary>
    /// 等待处理对象扩展
    /// </summary>
    public static class WaitHandleExtensions
    {
        /// <summary>
        /// 等待一次
        /// </summary>
        /// <param name="wh"></param>
        /// <returns></returns>
        public static bool WaitOneNotCareAbandoned(this WaitHandle wh)
        {
            bool ok = false;
            try
            {
                // AbandonedMutexException means the owning thread ended without releasing; the
                // wait still succeeds and the caller now owns the mutex, so returning true keeps
                // the caller's later ReleaseMutex valid.
                ok = wh.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// 等待一次
        /// </summary>
        /// <param name="wh"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static bool WaitOneNotCareAbandoned(this WaitHandle wh, int timeout)
        {
            bool ok = false;
            try
            {
                // With a timeout, false means the handle was not obtained in time; ResetIfNeed
                // relies on that to give up after 1 ms.
                ok = wh.WaitOne(timeout);
            }
            catch (AbandonedMutexException)
            {
                ok = true;
            }
            return ok;
        }
    }
}
