/*
 * Keeps one 32-bit count in a small shared memory region named after the channel, so every process
 * using that name sees the same value, and a named mutex makes each read-modify-write atomic
 * across processes. MemoryFileManager counts its reader loops in and out with it and calls
 * ResetIfNeed to recover when the count stays stuck.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace IntelligentDesktop.Ipc.MemoryFileImpl
{
    /// <summary>
    /// 读取器计数器
    /// </summary>
    public class ReaderCounter
    {
        //计数器
        private readonly MemoryMappedFile _memoryMappedFile;
        //互斥量，用于计数器加减时的线程同步
        private readonly NamedWaitHandle _readerWriterMutex;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        public ReaderCounter(string name)
        {
            _memoryMappedFile = NamedWaitHandle.CreateOrOpen("MemoryMappedFile_" + name + "_ReaderCounter", 4);
            _readerWriterMutex = NamedWaitHandle.Mutex("ReadWriteLock_Mutex_" + name + "_ReaderCounter");
        }
        /// <summary>
        /// 增加
        /// </summary>
        public int Increment()
        {
            int counter = 0;
            //进入互斥锁
            _readerWriterMutex.WaitOneNotCareAbandoned();
            try
            {
                using (var viewAccessor = _memoryMappedFile.CreateViewAccessor())
                {
                    counter = viewAccessor.ReadInt32(0) + 1;
                    viewAccessor.Write(0, counter);
                }
            }
            finally
            {
                // Released in finally, so an exception during the view access cannot leave other
                // processes waiting on the mutex.
                _readerWriterMutex.ReleaseMutex();
            }
            return counter;
        }
        /// <summary>
        /// 减少
        /// </summary>
        public int Decrement()
        {
            int counter = 0;
            //进入互斥锁
            _readerWriterMutex.WaitOneNotCareAbandoned();
            try
            {
                using (var viewAccessor = _memoryMappedFile.CreateViewAccessor())
                {
                    // Floored at 0, so a decrement after ResetIfNeed has zeroed the count cannot
                    // make it negative.
                    counter = Math.Max(0, viewAccessor.ReadInt32(0) - 1);
                    viewAccessor.Write(0, counter);
                }
            }
            finally
            {
                _readerWriterMutex.ReleaseMutex();
            }
            return counter;
        }
        /// <summary>
        /// 重置为0
        /// </summary>
        public void Reset()
        {
            _readerWriterMutex.WaitOneNotCareAbandoned();
            try
            {
                using (var viewAccessor = _memoryMappedFile.CreateViewAccessor())
                {
                    viewAccessor.Write(0, 0);
                }
            }
            finally
            {
                _readerWriterMutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Gives up if the mutex is not obtained within 1 ms, leaving the work to the next poll.
        /// Holding the mutex, it sleeps 10 ms, then only when the count is still above zero sets it
        /// to 0 and runs the action under the lock. Among several pollers, only the first to see a
        /// positive count performs the release.
        /// </summary>
        public void ResetIfNeed(Action action)
        {
            if (!_readerWriterMutex.WaitOneNotCareAbandoned(1))
            { return; }
            Thread.Sleep(10);
            try
            {
                using (var viewAccessor = _memoryMappedFile.CreateViewAccessor())
                {
                    if (viewAccessor.ReadInt32(0) > 0)
                    {
                        viewAccessor.Write(0, 0);
                        action?.Invoke();
                    }
                }
            }
            finally
            {
                _readerWriterMutex.ReleaseMutex();
            }
        }
    }
}
