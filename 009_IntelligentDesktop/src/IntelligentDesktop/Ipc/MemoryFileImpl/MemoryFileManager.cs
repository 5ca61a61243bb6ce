/*
 * Broadcasts byte messages to every process that opens it under the same name, using a shared
 * memory region, named events and a shared reader count. The region holds one message at a time: a
 * 4-byte length at offset 0 and the bytes from offset 4. A sender takes the writer event, writes
 * and signals the reader event. Each instance's background loop, the sender's own included, counts
 * itself in, wakes, copies the message and counts itself out, and the last one out resets the
 * reader event and returns the writer event. Received bytes leave through MessageReceived on a
 * pool task.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Threading.Tasks;

namespace IntelligentDesktop.Ipc.MemoryFileImpl
{
    /// <summary>
    /// 内存文件管理类
    /// </summary>
    public class MemoryFileManager
    {
        /// <summary>
        /// Used by the one-argument constructor; the region gets 4 more bytes for the length
        /// prefix.
        /// </summary>
        public const int DefaultMaxFileSize = 2 * 1024 * 1024;
        //等待信号
        private readonly NamedWaitHandle _readerWaitHandle;
        /// <summary>
        /// Created with initial state true and AutoReset, so the first send proceeds and then one
        /// sender at a time holds the region until the readers release it.
        /// </summary>
        private readonly NamedWaitHandle _writerWaitHandle;
        /// <summary>
        /// Manual-reset; it is set once a round of reading is finished, so readers that finished
        /// early stop polling and loop back.
        /// </summary>
        private readonly NamedWaitHandle _releaseReaderWaitHandle;//用于通知进程正在释放的EventWaitHandle

        private readonly MemoryMappedFile _memoryMappedFile;

        /// <summary>
        /// Shared count of reader loops that are waiting on or reading the current message.
        /// </summary>
        private readonly ReaderCounter _readerCounter;
        /// <summary>
        /// 消息发送后的事件
        /// </summary>
        public event Action<byte[]> MessageReceived;
        /// <summary>
        /// 构造
        /// </summary>
        public MemoryFileManager(string name) : this(name, DefaultMaxFileSize) { }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxFileSize"></param>
        public MemoryFileManager(string name, long maxFileSize)
        {
            _memoryMappedFile = NamedWaitHandle.CreateOrOpen("MemoryMappedFile_" + name, maxFileSize + 4);
           
            _readerCounter = new ReaderCounter(name);

            // Manual-reset, so one Set wakes every waiting reader loop in every process, and it
            // stays set until the round's last reader resets it.
            _readerWaitHandle = NamedWaitHandle.Event("MemoryMappedFile_ReaderWaitHandle_" + name, false, EventResetMode.ManualReset);
            _writerWaitHandle = NamedWaitHandle.Event("MemoryMappedFile_WriterWaitHandle_" + name, true, EventResetMode.AutoReset);
            _releaseReaderWaitHandle = NamedWaitHandle.Event("MemoryMappedFile_ReleaseReaderWaitHandle_" + name, false, EventResetMode.ManualReset);
            // Starts this instance's reader loop at once, on a long-running thread because the
            // loop never returns.
            Task.Factory.StartNew(_ReaderLoop, default, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
        /// <summary>
        /// 读取循环
        /// </summary>
        void _ReaderLoop()
        {
            while (true)
            {
                // Counting in before waiting is what lets the round's last reader see the count
                // reach zero.
                _readerCounter.Increment();
                _readerWaitHandle.WaitOneNotCareAbandoned();
                var messageBytes = _ReadMemory();//读取消息
                // Example with three loops counted in: they get 2, 1 and 0 in the order they
                // finish, and the one that gets 0 releases the round.
                var nCount = _readerCounter.Decrement();//直到所有reader都读取到信息后才进行触发
                if (MessageReceived != null && messageBytes != null)
                {
                    // A null message, from length 0 or a failed read, is not raised. Raising on a
                    // separate task keeps a slow subscriber from delaying the release below.
                    Task.Factory.StartNew(() => MessageReceived.Invoke(messageBytes), default, TaskCreationOptions.PreferFairness, TaskScheduler.Default);
                }
                if (nCount == 0)
                {
                    _readerWaitHandle.Reset();
                    _releaseReaderWaitHandle.Set();//触发信号，通知正在释放进程的WriteMomery可以写入了
                    _writerWaitHandle.Set();
                }
                else
                {
                    //超时后，不再等待所有reader从MMF中读取信息
                    while (!_releaseReaderWaitHandle.WaitOneNotCareAbandoned(200))//通知进程正在释放的信号超时后，不再等待所有reader读取信息
                    {
                        _readerCounter.ResetIfNeed(() =>
                        {
                            _readerWaitHandle.Reset();
                            _releaseReaderWaitHandle.Set();
                            _writerWaitHandle.Set();
                        });//应对某个进程中有线程崩溃的情况
                    }
                }
            }
        }
        public void SendMessage(byte[] message)
        {
            var ctsForFix = new CancellationTokenSource();
            // Started without being awaited: if the writer event is still not obtained after one
            // second, the task signals it so this send can go ahead. The Cancel after the wait
            // stops that in the usual case.
            _FixPrevSendMessageInterrupt(ctsForFix.Token);
            _writerWaitHandle.WaitOneNotCareAbandoned();//必须 WaitOne 
            ctsForFix.Cancel();
            _WriteMemory(message);
            // This is reset before the readers are signaled, so early finishers wait for this
            // round's release instead of seeing the previous round's.
            _releaseReaderWaitHandle.Reset();//阻塞释放进程正在进行
            _readerWaitHandle.Set();//写入完毕，通知所有的reader读取信息
        }
        async Task _FixPrevSendMessageInterrupt(CancellationToken token = default)
        {
            await Task.Delay(1000);
            if (!token.IsCancellationRequested)
            {
                _writerWaitHandle.Set();
                System.Console.WriteLine("发送消息时，出现修补情况----------------------------------------");
            }
        }
        /// <summary>
        /// 读取字节
        /// </summary>
        byte[] _ReadMemory()
        {
            try
            {
                byte[] message = null;
                using (var viewAccessor = _memoryMappedFile.CreateViewAccessor())
                {
                    // A length of 0 yields null, as do a negative length and any read failure.
                    int length = viewAccessor.ReadInt32(0);
                    if (length > 0)
                    {
                        message = new byte[length];
                        viewAccessor.ReadArray(4, message, 0, length);
                    }
                    return message;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 写入字节
        /// </summary>
        /// <param name="message"></param>
        void _WriteMemory(byte[] message)
        {
            try
            {
                using (var viewAccessor = _memoryMappedFile.CreateViewAccessor())
                {
                    // Length 0 is how a null message travels; readers then skip raising
                    // MessageReceived.
                    if (message == null)
                    {
                        viewAccessor.Write(0, 0);//写入长度为0表示数据为空
                    }
                    else
                    {
                        viewAccessor.Write(0, message.Length);//写入data长度
                        viewAccessor.WriteArray(4, message, 0, message.Length);//写入data的bytes
                    }
                }
            }
            catch
            {
                // Returns the writer event so the next sender is not blocked. The reader event is
                // not set, so no reader reads the failed write.
                _writerWaitHandle.Set();//写入失败，释放写入权，不通知reader
                throw;
            }
        }
    }
}
