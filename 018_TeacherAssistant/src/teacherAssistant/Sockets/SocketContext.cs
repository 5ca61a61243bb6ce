/*
 * Holds one message, made of a text Action, a byte payload and its length, and turns it into
 * frames for sending. Both serializers write the UTF-8 Action bytes, then Length as a 4-byte int
 * in machine byte order via BitConverter, then payload bytes. toArrays yields one frame of exact
 * size. toLongArrays pads every frame's payload to a fixed block and splits larger payloads across
 * several frames. Both overwrite Length with Data.Length and return an empty list when Data is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace teacherAssistant.Sockets
{
    public class SocketContext
    {
        private string action;
        private int length;
        private byte[] data;

        public string Action
        {
            get
            {
                return action;
            }

            set
            {
                action = value;
            }
        }
        public int Length
        {
            get
            {
                return length;
            }

            set
            {
                length = value;
            }
        }
        public byte[] Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }


        /// <summary>
        /// The frame size is Action bytes + 4 + Data.Length; for example, Action "EP" with 10 data
        /// bytes gives 2 + 4 + 10 = 16 bytes.
        /// </summary>
        public List<byte[]> toArrays()
        {
            var list = new List<byte[]>();

            if (Data != null)
            {
                // Length is recomputed from Data here, so any value set on it earlier is replaced.
                Length = Data.Length;
                var send = new List<Byte>();
                send.AddRange(Encoding.UTF8.GetBytes(Action));
                send.AddRange(BitConverter.GetBytes(Length));
                send.AddRange(Data);
                list.Add(send.ToArray());
            }

            return list;
        }



        public List<byte[]> toLongArrays()
        {
            var list = new List<byte[]>();

            // Every frame's payload area is exactly this many bytes, zero-filled past the copied
            // data; with a two-byte Action each frame totals 2 + 4 + 2097146 = 2097152 bytes.
            var dataLength = 2097146;
            if (Data != null)
            {
                Length = Data.Length;

                if (Data.Length <= dataLength)
                {
                    var send = new List<Byte>();
                    byte[] d = new byte[dataLength];
                    System.Buffer.BlockCopy(Data, 0, d, 0, Data.Length);
                    send.AddRange(Encoding.UTF8.GetBytes(Action));
                    send.AddRange(BitConverter.GetBytes(Length));
                    send.AddRange(d);
                    list.Add(send.ToArray());
                }
                else
                {
                    for (int i = 0; i < Data.Length;)
                    {

                        // Each chunk takes at most dataLength bytes; for example, 5000000 bytes
                        // yields chunks of 2097146, 2097146 and 805708, so three frames.
                        int cpL = Data.Length - i > dataLength ? dataLength : Data.Length - i;

                        var send = new List<Byte>();
                        byte[] d = new byte[dataLength];
                        System.Buffer.BlockCopy(Data, i, d, 0, cpL);
                        send.AddRange(Encoding.UTF8.GetBytes(Action));
                        // Every chunk's header carries the total payload Length rather than the
                        // chunk's own size, and the last chunk's unused tail stays zero.
                        send.AddRange(BitConverter.GetBytes(Length));
                        send.AddRange(d);
                        list.Add(send.ToArray());
                        i += cpL;
                    }
                }
            }



            return list;
        }
    }
}
