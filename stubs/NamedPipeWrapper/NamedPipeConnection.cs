// Stand-in for NamedPipeWrapper: one open pipe carrying typed messages, each sent as a 4-byte length and its BinaryFormatter bytes.
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace NamedPipeWrapper
{
    public delegate void ConnectionEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection)
        where TRead : class where TWrite : class;

    public delegate void ConnectionMessageEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection, TRead message)
        where TRead : class where TWrite : class;

    public class NamedPipeConnection<TRead, TWrite> where TRead : class where TWrite : class
    {
        private static int lastId;

        public readonly int Id;
        public readonly string Name;

        public event ConnectionEventHandler<TRead, TWrite> Disconnected;
        public event ConnectionMessageEventHandler<TRead, TWrite> ReceiveMessage;

        private readonly PipeStream stream;
        private readonly BinaryFormatter formatter = new BinaryFormatter();
        private volatile bool closed;

        internal NamedPipeConnection(string name, PipeStream stream)
        {
            Id = Interlocked.Increment(ref lastId);
            Name = name;
            this.stream = stream;
        }

        public bool IsConnected
        {
            get { return !closed && stream.IsConnected; }
        }

        /// <summary>
        /// Starts reading messages on a background thread.
        /// </summary>
        internal void Open()
        {
            new Thread(ReadLoop) { IsBackground = true }.Start();
        }

        public void PushMessage(TWrite message)
        {
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, message);
            byte[] data = ms.ToArray();
            lock (stream)
            {
                stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                stream.Write(data, 0, data.Length);
                stream.Flush();
            }
        }

        public void Close()
        {
            closed = true;
            stream.Close();
        }

        private void ReadLoop()
        {
            try
            {
                byte[] length;
                while (!closed && (length = ReadBytes(4)) != null)
                {
                    byte[] data = ReadBytes(BitConverter.ToInt32(length, 0));
                    if (data == null) break;
                    TRead message = (TRead)formatter.Deserialize(new MemoryStream(data));
                    if (ReceiveMessage != null) ReceiveMessage(this, message);
                }
            }
            catch (Exception)
            {
                // A broken or closed pipe ends the connection.
            }
            closed = true;
            stream.Close();
            if (Disconnected != null) Disconnected(this);
        }

        /// <summary>
        /// Null when the pipe ends first.
        /// </summary>
        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }
    }
}
