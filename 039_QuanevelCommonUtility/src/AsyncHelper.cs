using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Outcome of a background job, handed to its completion callback.
    /// </summary>
    public class AsyncEventArgs<T> : AsyncCompletedEventArgs
    {
        /// <summary>
        /// A cancelled job reports Cancelled with an OperationCanceledException as Error.
        /// </summary>
        public AsyncEventArgs(T result, Exception error, bool cancelled)
            : base(error, cancelled, null)
        {
            Result = result;
        }

        public T Result { get; private set; }
    }

    /// <summary>
    /// Runs a job on the thread pool and calls back on the thread that started it (the UI
    /// thread), so the callback may touch controls.
    /// </summary>
    public static class AsyncHelper
    {
        public static CancellationTokenSource DoAsync<T>(Func<T> work, Action<AsyncEventArgs<T>> completed)
        {
            return DoAsync<T>(token => work(), completed);
        }

        public static CancellationTokenSource DoAsync<T>(Func<CancellationToken, T> work, Action<AsyncEventArgs<T>> completed)
        {
            CancellationTokenSource source = new CancellationTokenSource();
            CancellationToken token = source.Token;
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Factory.StartNew(() =>
            {
                T value = default(T);
                Exception error = null;
                try
                {
                    value = work(token);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                bool cancelled = token.IsCancellationRequested;
                AsyncEventArgs<T> result = cancelled
                    ? new AsyncEventArgs<T>(default(T), new OperationCanceledException(token), true)
                    : new AsyncEventArgs<T>(value, error, false);
                if (completed == null)
                {
                    return;
                }
                if (context != null)
                {
                    context.Post(s => completed(result), null);
                }
                else
                {
                    completed(result);
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            return source;
        }

        public static CancellationTokenSource DoAsync(Action work, Action<AsyncCompletedEventArgs> completed = null)
        {
            return DoAsync(token => work(), completed);
        }

        public static CancellationTokenSource DoAsync(Action<CancellationToken> work, Action<AsyncCompletedEventArgs> completed)
        {
            return DoAsync<object>(token =>
            {
                work(token);
                return null;
            }, completed == null ? (Action<AsyncEventArgs<object>>)null : e => completed(e));
        }
    }
}
