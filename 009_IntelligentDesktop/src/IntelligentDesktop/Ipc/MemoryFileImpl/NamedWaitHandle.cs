using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;

namespace IntelligentDesktop.Ipc.MemoryFileImpl
{
    /// <summary>
    /// 跨进程的命名事件/互斥量与内存映射文件。Windows 上就是命名的 EventWaitHandle、Mutex 和 MemoryMappedFile；
    /// Mono 只在本进程内共享命名的对象，所以在 Mono 上映射临时目录下的同名文件，信号状态（1 为有信号）也放在
    /// 这样的文件里，由各进程轮询。互斥量被占用时文件里是占用进程 id 的负数，占用进程已结束时等待者接手（Windows 上的遗弃互斥量）。
    /// 各进程对打开的文件持共享锁直到结束；没有进程打开时，下一个打开者把文件清零当作新建（Windows 上命名对象随最后一个句柄消失）。
    /// </summary>
    public sealed unsafe class NamedWaitHandle : WaitHandle
    {
        static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;
        static readonly int Owner = -Process.GetCurrentProcess().Id;
        const int O_RDWR = 2, LOCK_SH = 1, LOCK_EX = 2, LOCK_NB = 4, ESRCH = 3;

        [DllImport("libc", SetLastError = true)]
        static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        static extern int flock(int fd, int operation);

        [DllImport("libc", SetLastError = true)]
        static extern int kill(int pid, int signal);

        readonly WaitHandle _handle;
        readonly bool _autoReset;
        readonly bool _mutex;
        readonly MemoryMappedViewAccessor _view;
        readonly int* _state;

        NamedWaitHandle(string name, bool initialState, bool autoReset, WaitHandle handle, bool mutex = false)
        {
            _handle = handle;
            _autoReset = autoReset;
            _mutex = mutex;
            if (handle != null)
                return;
            _view = _OpenFile(name, 4, out var created).CreateViewAccessor();
            byte* pointer = null;
            _view.SafeMemoryMappedViewHandle.AcquirePointer(ref pointer);
            _state = (int*)pointer;
            if (created && initialState)
                Interlocked.CompareExchange(ref *_state, 1, 0);
        }

        /// <summary>
        /// 命名事件
        /// </summary>
        public static NamedWaitHandle Event(string name, bool initialState, EventResetMode mode)
        {
            return new NamedWaitHandle(name, initialState, mode == EventResetMode.AutoReset, IsMono ? null : new EventWaitHandle(initialState, mode, name));
        }

        /// <summary>
        /// 命名互斥量（Mono 上是初始有信号、记下占用进程的自动重置事件）
        /// </summary>
        public static NamedWaitHandle Mutex(string name)
        {
            return new NamedWaitHandle(name, true, true, IsMono ? null : new Mutex(false, name), true);
        }

        /// <summary>
        /// 创建或打开命名的内存映射文件
        /// </summary>
        public static MemoryMappedFile CreateOrOpen(string mapName, long capacity)
        {
            return IsMono ? _OpenFile(mapName, capacity, out _) : MemoryMappedFile.CreateOrOpen(mapName, capacity);
        }

        static MemoryMappedFile _OpenFile(string mapName, long capacity, out bool created)
        {
            var path = Path.Combine(Path.GetTempPath(), mapName);
            var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
            var fd = open(path, O_RDWR);
            created = flock(fd, LOCK_EX | LOCK_NB) == 0;
            if (created)
                stream.SetLength(0);
            flock(fd, LOCK_SH);
            if (stream.Length < capacity)
                stream.SetLength(capacity);
            return MemoryMappedFile.CreateFromFile(stream, null, capacity, MemoryMappedFileAccess.ReadWrite, null, HandleInheritability.None, false);
        }

        public bool Set()
        {
            if (_handle != null)
                return ((EventWaitHandle)_handle).Set();
            Interlocked.Exchange(ref *_state, 1);
            return true;
        }

        public bool Reset()
        {
            if (_handle != null)
                return ((EventWaitHandle)_handle).Reset();
            Interlocked.Exchange(ref *_state, 0);
            return true;
        }

        public void ReleaseMutex()
        {
            if (_handle != null)
                ((Mutex)_handle).ReleaseMutex();
            else
                Interlocked.Exchange(ref *_state, 1);
        }

        public override bool WaitOne() => WaitOne(Timeout.Infinite, false);

        public override bool WaitOne(int millisecondsTimeout) => WaitOne(millisecondsTimeout, false);

        public override bool WaitOne(int millisecondsTimeout, bool exitContext)
        {
            if (_handle != null)
                return _handle.WaitOne(millisecondsTimeout, exitContext);
            var watch = Stopwatch.StartNew();
            while (!(_autoReset ? Interlocked.CompareExchange(ref *_state, _mutex ? Owner : 0, 1) == 1 : Volatile.Read(ref *_state) == 1))
            {
                var holder = Volatile.Read(ref *_state);
                if (_mutex && holder != 1 && !_IsAlive(-holder) && Interlocked.CompareExchange(ref *_state, Owner, holder) == holder)
                    throw new AbandonedMutexException();
                if (millisecondsTimeout != Timeout.Infinite && watch.ElapsedMilliseconds >= millisecondsTimeout)
                    return false;
                Thread.Sleep(1);
            }
            return true;
        }

        static bool _IsAlive(int processId)
        {
            return processId > 0 && (kill(processId, 0) == 0 || Marshal.GetLastWin32Error() != ESRCH);
        }
    }
}
