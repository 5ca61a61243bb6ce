/*
 * Carries named commands with optional byte payloads between processes over a shared memory
 * channel and hands each received command to the handlers subscribed to it. FireEvent packs a log
 * id, the command and the payload into one buffer, encrypts it with a key that every process
 * derives the same way, and passes it to the MemoryFileManager. The manager's MessageReceived
 * event brings every written frame back, the sender's own included, into the decrypt-and-dispatch
 * handler. On and Un keep the command-to-handler table that this handler reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MireRa.Logger;
using IntelligentDesktop.Ipc.MemoryFileImpl;

namespace IntelligentDesktop.Ipc
{
    /// <summary>
    /// 内存作为IPC的一种实现
    /// </summary>
    public class IpcMemory
    {
        /// <summary>
        /// Created during the type's static initialization, and its constructor also sets the
        /// static _AesKey, so the key is ready before FireEvent or any received frame uses it.
        /// </summary>
        public static IpcMemory Instance = new IpcMemory();
        /// <summary>
        /// Caps the payload FireEvent accepts and the decrypted frame accepted on receive; the
        /// manager's shared region is sized from this same value.
        /// </summary>
        const int MaxMessageSize = 1024 * 1024;
        static byte[] _AesKey { get; set; }
        /// <summary>
        /// 观察列表
        /// </summary>
        ConcurrentDictionary<string, List<(WeakReference objRef, MethodInfo method)>> _observerDic = new ConcurrentDictionary<string, List<(WeakReference objRef, MethodInfo method)>>();
        /// <summary>
        /// 内存文件管理
        /// </summary>
        MemoryFileManager _memoryFileManager = new MemoryFileManager("IntelligentDesktop", MaxMessageSize);
        /// <summary>
        /// Subscribing here routes every frame read from the shared region, including the ones this
        /// process sends, into _memoryFileManager_MessageReceived.
        /// </summary>
        private IpcMemory()
        {
            _AesKey = _GenerateAesKey();
            _memoryFileManager.MessageReceived += _memoryFileManager_MessageReceived;
        }
        /// <summary>
        /// Runs on a task the manager starts for each frame read. The decrypted frame is read back
        /// in the order FireEvent wrote it: a 1-byte-prefixed id, a 2-byte-prefixed command and a
        /// 4-byte-prefixed payload, so a payload sent as null or empty arrives here as null.
        /// </summary>
        private void _memoryFileManager_MessageReceived(byte[] encryptBytes)
        {
            var bytes = encryptBytes.ToAESDecryptBytes(_AesKey);//解密
            // FireEvent never builds a frame this short: command "Ping" with no payload gives 1 +
            // 32 + 2 + 4 + 4 = 43 bytes before encryption.
            if (bytes.Length < 4)
            {
                Log<MireRa.Logger.IPC>.Error($"接收数据长度 {bytes.Length} 小于4，返回");
                return;
            }
            if (bytes.Length > MaxMessageSize)
            {
                Log<MireRa.Logger.IPC>.Error($"接收数据长度 {bytes.Length} 大于 {MaxMessageSize}，返回");
                return;
            }
            using var ms = new MemoryStream(bytes);//转流
            var guidString = ms.ReadString1();
            var command = ms.ReadString2();
            var msgBytes = ms.ReadBytes4();
            // A frame whose command has no subscriber in this process is only logged.
            if (_observerDic.ContainsKey(command))
            {
                Log<MireRa.Logger.IPC>.Info($"接收数据 <- ID:{guidString}，协议：【{command}】，数据：{(msgBytes == null ? "空" : msgBytes.ToUTF8String())}");
                var list = _observerDic[command];
                // The lock keeps On from adding to this list while the handlers are scheduled.
                // Each handler then runs on its own pool task, not under the lock, so their order
                // is not fixed and an exception from one handler stays inside its own task.
                lock (list)
                {
                    //进行回调
                    list.ForEach(item =>
                    {
                        Task.Run(() =>
                        {
                            var (objRef, method) = item;
                            // A static handler has no target and is always called. An instance
                            // handler is called only while its weakly held target is alive;
                            // otherwise the entry is skipped without notice until Un prunes it.
                            if (method.IsStatic)
                            {
                                method.Invoke(null, new object[] { msgBytes });
                            }
                            else if (objRef.Target != null)
                            {
                                method.Invoke(objRef.Target, new object[] { msgBytes });
                            }
                        });
                    });
                }//lock
            }
            else
            {
                Log<MireRa.Logger.IPC>.Info($"接收数据，未注册命令 {command}");
            }
        }
        /// <summary>
        /// 生成aesKey
        /// </summary>
        /// <returns></returns>
        byte[] _GenerateAesKey()
        {
            // The key comes from a constant input run through a fixed byte-mixing loop and
            // SHA-256, so each process computes identical key bytes, which the encryption in
            // FireEvent and the decryption on receive both depend on.
            var guid = new Guid("00000000-0000-0000-0000-000000000000");
            var bytes = guid.ToByteArray();
            for (var i = 1; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(bytes[i - 1] | (bytes[i] >> 1) ^ bytes[i]);
                if (i % 2 == 0)
                    bytes[i] = (byte)((bytes[i] >> 1) ^ (bytes[i] << 1));
            }
            return bytes.ToSHA256Bytes();
        }

        /// <summary>
        /// 事件触发
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="msgBytes">发送的数据</param>
        public static bool FireEvent(string command, byte[] msgBytes = null)
        {
            // Only the payload is checked here. The id, the command and the prefixes, plus
            // encryption, make the sent buffer larger, and any exception from the send below is
            // logged and turned into a false result.
            if (msgBytes != null && msgBytes.Length > MaxMessageSize)
            {
                throw new Exception("发送数据长度不能超过1M");
            }
            // A 32-character hex id that the receiving side uses only in its log line, to pair
            // each send with its receives.
            string guidString = Guid.NewGuid().ToString("N");
            var ms = new MemoryStream();
            ms.WriteString1(guidString);
            ms.WriteString2(command);
            // A null or empty payload is written as length 0 and reaches handlers as null.
            ms.WriteBytes4(msgBytes);
            var plainBytes = ms.ToArray();//转字节
            Log<MireRa.Logger.IPC>.Info($"发送数据 -> ID:{guidString}，协议：【{command}】{command}，数据：{(msgBytes == null ? "空" : msgBytes.ToUTF8String())}");
            try
            {
                // SendMessage blocks until the shared region is free for writing, so this call can
                // wait on other processes.
                Instance._memoryFileManager.SendMessage(plainBytes.ToAESEncryptBytes(_AesKey));
                return true;
            }
            catch (Exception ex)
            {
                Log<MireRa.Logger.IPC>.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 事件触发
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="msgBytes">发送的数据</param>
        public static void FireEventAsync(string command, byte[] msgBytes = null)
        {
            // Moves that wait off the caller's thread, but the bool result and any exception,
            // including the size check, stay inside the task.
            System.Threading.Tasks.Task.Run(() => FireEvent(command, msgBytes));
        }
        /// <summary>
        /// 订阅事件
        /// </summary>
        /// <param name="command"></param>
        /// <param name="action"></param>
        public static void On(string command, Action<byte[]> action)
        {
            // Only a weak reference to the delegate's target is stored, so subscribing does not
            // keep the subscriber alive, and once the target is collected the handler stops being
            // called.
            var observerDic = Instance._observerDic;
            if (observerDic.ContainsKey(command))
            {
                List<(WeakReference objRef, MethodInfo method)> list = observerDic[command];
                lock (list)
                {
                    var tuple = list.FirstOrDefault(item => item.objRef.Target == action.Target && item.method == action.Method);
                    // FirstOrDefault on a list of value tuples yields (null, null) when nothing
                    // matches, so a non-null field means this target and method are already
                    // registered and the call does nothing.
                    if (tuple.objRef is object || tuple.method != null)
                    {
                        return;//已经注册过了，不能重复注册
                    }
                    list.Add((new WeakReference(action.Target), action.Method));
                }
            }
            else
            {
                // The first handler for a command creates that command's list.
                observerDic.TryAdd(command, new List<(WeakReference, MethodInfo)>() { (new WeakReference(action.Target), action.Method) });
            }
        }
        /// <summary>
        /// 反订阅Command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="subscriber"></param>
        public static void Un(string command, object subscriber)
        {
            // Removes entries whose target is the given subscriber, plus instance entries whose
            // target has been collected. Static handlers have a null target, so passing null
            // removes them. When the list empties, the command is dropped, and frames for it are
            // then only logged.
            var observerDic = Instance._observerDic;
            if (!observerDic.ContainsKey(command))
            {
                return;
            }
            observerDic[command].RemoveAll(sub => (!sub.method.IsStatic && !sub.objRef.IsAlive) || sub.objRef.Target == subscriber);
            if (!observerDic[command].Any())
            {
                observerDic.TryRemove(command, out _);
            }
        }
    }
}
