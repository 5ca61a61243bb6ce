using System;
using System.Threading;

namespace Quanevel.Common.NetTaskCore.Concurrency
{
    /// <summary>
    /// Read/write lock handed out as IDisposable, for use in a using block; the same thread may
    /// take the write lock again.
    /// </summary>
    public class ReaderWriterObjectLocker
    {
        private readonly ReaderWriterLock locker = new ReaderWriterLock();

        public IDisposable LockForRead()
        {
            locker.AcquireReaderLock(Timeout.Infinite);
            return new Releaser(locker.ReleaseReaderLock);
        }

        public IDisposable LockForWrite()
        {
            locker.AcquireWriterLock(Timeout.Infinite);
            return new Releaser(locker.ReleaseWriterLock);
        }

        private class Releaser : IDisposable
        {
            private Action release;

            public Releaser(Action release)
            {
                this.release = release;
            }

            public void Dispose()
            {
                if (release != null)
                {
                    release();
                    release = null;
                }
            }
        }
    }
}
