/*
 * Reads and writes fixed-width integers, booleans, dates and length-prefixed strings and byte
 * arrays on any Stream, with synchronous and asynchronous forms that produce the same bytes.
 * Integer conversion goes through BigBitConverter, and every multi-byte read is built on Read or
 * ReadAsync, which loop until the exact count has arrived. Variable-length data is framed as a 1-,
 * 2- or 4-byte length followed by UTF-8 or raw bytes, and length 0 stands for both null and empty,
 * so empty values read back as null. A value must be read with the method matching the width it
 * was written with.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace System.IO
{
    /// <summary>
    /// 数据流扩展
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Returns exactly length bytes or throws. Length 0 returns an empty array without touching
        /// the stream.
        /// </summary>
        public static byte[] Read(this Stream stream, uint length)
        {
            var buffer = new byte[length];
            int offset = 0;
            // Stream.Read may return fewer bytes than asked, so each pass reads into the rest of
            // the buffer until it is full.
            while (offset < (int)length)
            {
                int read = stream.Read(buffer, offset, (int)length - offset);
                // A return of 0 means the stream ended early, and throwing keeps a half-filled
                // buffer from being decoded as a value.
                if (read <= 0)
                    throw new EndOfStreamException();
                offset += read;
            }
            return buffer;
        }

        /// <summary>
        /// 读取16位带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static short ReadInt16(this Stream stream)
        {
            // Each integer read takes exactly its width from the stream and pairs with the Write
            // method of the same type below; both go through BigBitConverter, so both sides use
            // the same byte order.
            return BigBitConverter.ToInt16(stream.Read(2), 0);
        }

        /// <summary>
        /// 读取16位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ushort ReadUInt16(this Stream stream)
        {
            // Used by ReadString2 for its 2-byte length prefix.
            return BigBitConverter.ToUInt16(stream.Read(2), 0);
        }

        /// <summary>
        /// 读取32位带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static int ReadInt32(this Stream stream)
        {
            return BigBitConverter.ToInt32(stream.Read(4), 0);
        }

        /// <summary>
        /// 读取32位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static uint ReadUInt32(this Stream stream)
        {
            // Used by ReadString4 and ReadBytes4 for their 4-byte length prefix.
            return BigBitConverter.ToUInt32(stream.Read(4), 0);
        }

        /// <summary>
        /// 读取64位带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static long ReadInt64(this Stream stream)
        {
            return BigBitConverter.ToInt64(stream.Read(8), 0);
        }

        /// <summary>
        /// 读取64位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ulong ReadUInt64(this Stream stream)
        {
            return BigBitConverter.ToUInt64(stream.Read(8), 0);
        }

        /// <summary>
        /// 读取布尔
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static bool ReadBoolean(this Stream stream)
        {
            // Reads the single byte WriteBoolean writes; how other byte values decode is up to
            // BigBitConverter.ToBoolean.
            return BigBitConverter.ToBoolean(stream.Read(1), 0);
        }

        /// <summary>
        /// 读取日期
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static DateTime ReadDateTime(this Stream stream)
        {
            // Reads the 8 bytes WriteDateTime writes, which come from ToUnixMilliseconds, and
            // turns them back with ToDateTime.
            return stream.ReadInt64().ToDateTime();
        }

        /// <summary>
        /// 读取以长度字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string ReadString1(this Stream stream)
        {
            // Stream.ReadByte returns -1 at the end of the stream, which fails the length > 0
            // test, so an ended stream gives null here instead of an exception; a prefix of 0 also
            // gives null. Example: bytes 03 41 42 43 read as "ABC".
            int length = stream.ReadByte();
            if (length > 0)
                return stream.Read((uint)length).ToUTF8String();
            return null;
        }

        /// <summary>
        /// 读取以长度2字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string ReadString2(this Stream stream)
        {
            // The ushort prefix allows up to 65535 bytes and widens to uint for Read. Unlike
            // ReadString1, a stream that ends inside the prefix throws EndOfStreamException,
            // because the prefix goes through Read.
            var length = stream.ReadUInt16();
            if (length > 0)
                return stream.Read(length).ToUTF8String();
            return null;
        }

        /// <summary>
        /// 读取以长度4字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string ReadString4(this Stream stream)
        {
            // The 4-byte form is the one ReadValue<string> uses.
            var length = stream.ReadUInt32();
            if (length > 0)
                return stream.Read(length).ToUTF8String();
            return null;
        }

        /// <summary>
        /// 读取以长度4字节+数据结构Bytes
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static byte[] ReadBytes4(this Stream stream)
        {
            // A prefix of 0 consumes only the 4 prefix bytes and returns null, so an empty array
            // written by WriteBytes4 reads back the same as a null one.
            var length = stream.ReadUInt32();
            if (length > 0)
                return stream.Read(length);
            return null;
        }

        /// <summary>
        /// 读取类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static T ReadValue<T>(this Stream stream)
        {
            // Compares the type argument against each supported type in turn, and the cast through
            // object only returns the value as T after that check. Only int, short, long, string,
            // bool and byte[] are handled; uint, ushort, ulong and DateTime fall through to the
            // exception even though reads for them exist above.
            Type t = typeof(T);
            if (t == typeof(int))
                return (T)(object)stream.ReadInt32();
            if (t == typeof(short))
                return (T)(object)stream.ReadInt16();
            if (t == typeof(long))
                return (T)(object)stream.ReadInt64();

            if (t == typeof(string))
                return (T)(object)stream.ReadString4();

            if (t == typeof(bool))
                return (T)(object)stream.ReadBoolean();
            if (t == typeof(byte[]))
                return (T)(object)stream.ReadBytes4();
            throw new Exception("未受支持的类型(" + t + ")");
        }

        /// <summary>
        /// 写入16位整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static void WriteInt16(this Stream stream, Int16 s)
        {
            // Writes the 2 bytes that ReadInt16 reads back.
            stream.Write(BigBitConverter.GetBytes(s), 0, 2);
        }

        /// <summary>
        /// 写入16位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static void WriteUInt16(this Stream stream, UInt16 s)
        {
            // Writes the 2-byte prefix of WriteString2.
            stream.Write(BigBitConverter.GetBytes(s), 0, 2);
        }

        /// <summary>
        /// 写入整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="i"></param>
        public static void WriteInt32(this Stream stream, Int32 i)
        {
            stream.Write(BigBitConverter.GetBytes(i), 0, 4);
        }

        /// <summary>
        /// 写入不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="i"></param>
        public static void WriteUInt32(this Stream stream, UInt32 i)
        {
            // Writes the 4-byte prefix of WriteString4 and WriteBytes4.
            stream.Write(BigBitConverter.GetBytes(i), 0, 4);
        }

        /// <summary>
        /// 写入64位整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="l"></param>
        public static void WriteInt64(this Stream stream, Int64 l)
        {
            stream.Write(BigBitConverter.GetBytes(l), 0, 8);
        }

        /// <summary>
        /// 读入64位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="l"></param>
        public static void WriteUInt64(this Stream stream, UInt64 l)
        {
            stream.Write(BigBitConverter.GetBytes(l), 0, 8);
        }

        /// <summary>
        /// 写入布尔
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="b"></param>
        public static void WriteBoolean(this Stream stream, Boolean b)
        {
            // One byte, read back by ReadBoolean.
            stream.Write(BigBitConverter.GetBytes(b), 0, 1);
        }

        /// <summary>
        /// 写入时间
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="dt"></param>
        public static void WriteDateTime(this Stream stream, DateTime dt)
        {
            // Pairs with ReadDateTime, which converts the same 8 bytes back.
            stream.WriteInt64(dt.ToUnixMilliseconds());
        }

        /// <summary>
        /// 写入以长度1字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static void WriteString1(this Stream stream, string s)
        {
            // The prefix is one byte, so the UTF-8 form must stay within 255 bytes: the length is
            // cast to byte, and 300 bytes would get prefix 44 while all 300 are written. An empty
            // string writes prefix 0, which ReadString1 returns as null.
            byte[] bytes = s == null ? null : s.ToUTF8Bytes();
            if (bytes == null)
            {
                stream.WriteByte(0);
            }
            else
            {
                stream.WriteByte((byte)bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// 写入以长度2字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static void WriteString2(this Stream stream, string s)
        {
            // Same layout with a 2-byte unsigned prefix, so at most 65535 UTF-8 bytes; longer text
            // wraps in the ushort cast in the same way.
            byte[] bytes = s == null ? null : s.ToUTF8Bytes();
            if (bytes == null)
            {
                stream.WriteUInt16(0);
            }
            else
            {
                stream.WriteUInt16((ushort)bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// 写入以长度4字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static void WriteString4(this Stream stream, string s)
        {
            // A 4-byte prefix, the form ReadValue<string> expects.
            byte[] bytes = s == null ? null : s.ToUTF8Bytes();
            if (bytes == null)
            {
                stream.WriteUInt32(0);
            }
            else
            {
                stream.WriteUInt32((uint)bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// 写入字节组
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="bytes"></param>
        public static void WriteBytes(this Stream stream, byte[] bytes)
        {
            // Writes the raw bytes with no length prefix, and nothing at all for null or empty
            // input, so the reader has to know the count from elsewhere.
            if (bytes == null || bytes.Length <= 0)
                return;

            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 写入以长度4字节+数据结构Bytes
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="bytes"></param>
        public static void WriteBytes4(this Stream stream, byte[] bytes)
        {
            // Example: a 3-byte array becomes its 4-byte length 3 and then the 3 bytes, 7 bytes in
            // all; null and empty both become prefix 0 alone.
            if (bytes == null || bytes.Length <= 0)
            {
                stream.WriteUInt32(0);
                return;
            }

            stream.WriteUInt32((uint)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        #region Async

        /// <summary>
        /// 读取字节组
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static async Task<byte[]> ReadAsync(this Stream stream, uint length, CancellationToken token = default)
        {
            // Same fill-until-complete loop as Read, awaiting each chunk and passing the token to
            // every chunk read.
            byte[] buffer = new byte[length];
            int offset = 0;
            while (offset < (int)length)
            {
                int read = await stream.ReadAsync(buffer, offset, (int)length - offset, token);
                if (read <= 0)
                    throw new EndOfStreamException();
                offset += read;
            }
            return buffer;
        }

        /// <summary>
        /// 读取字节
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<byte> ReadByteAsync(this Stream stream, CancellationToken token = default)
        {
            // Goes through ReadAsync, so at the end of the stream this throws
            // EndOfStreamException, whereas Stream.ReadByte returns -1.
            var buffer = await stream.ReadAsync(1, token);
            return buffer[0];
        }

        /// <summary>
        /// 读取16位带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<Int16> ReadInt16Async(this Stream stream, CancellationToken token = default)
        {
            // Each async integer read fetches its width through ReadAsync and converts it like the
            // synchronous read, so both forms decode the same bytes.
            return BigBitConverter.ToInt16(await stream.ReadAsync(2, token), 0);
        }

        /// <summary>
        /// 读取16位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<UInt16> ReadUInt16Async(this Stream stream, CancellationToken token = default)
        {
            return BigBitConverter.ToUInt16(await stream.ReadAsync(2, token), 0);
        }

        /// <summary>
        /// 读取32位带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<Int32> ReadInt32Async(this Stream stream, CancellationToken token = default)
        {
            return BigBitConverter.ToInt32(await stream.ReadAsync(4, token), 0);
        }

        /// <summary>
        /// 读取32位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<UInt32> ReadUInt32Async(this Stream stream, CancellationToken token = default)
        {
            return BigBitConverter.ToUInt32(await stream.ReadAsync(4, token), 0);
        }

        /// <summary>
        /// 读取64位带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<Int64> ReadInt64Async(this Stream stream, CancellationToken token = default)
        {
            return BigBitConverter.ToInt64(await stream.ReadAsync(8, token), 0);
        }

        /// <summary>
        /// 读取64位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<UInt64> ReadUInt64Async(this Stream stream, CancellationToken token = default)
        {
            return BigBitConverter.ToUInt64(await stream.ReadAsync(8, token), 0);
        }

        /// <summary>
        /// 读取布尔
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<Boolean> ReadBooleanAsync(this Stream stream, CancellationToken token = default)
        {
            return BigBitConverter.ToBoolean(await stream.ReadAsync(1, token), 0);
        }

        /// <summary>
        /// 读取以长度字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<string> ReadString1Async(this Stream stream, CancellationToken token = default)
        {
            // Because ReadByteAsync throws on an ended stream, this throws where ReadString1 would
            // return null; the prefix here is a byte, so there is no -1 case.
            byte length = await stream.ReadByteAsync(token);
            if (length > 0)
                return (await stream.ReadAsync(length)).ToUTF8String();
            return null;
        }

        /// <summary>
        /// 读取以长度2字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<string> ReadString2Async(this Stream stream, CancellationToken token = default)
        {
            // Throws EndOfStreamException if the stream ends inside the 2-byte prefix.
            var length = await stream.ReadUInt16Async(token);
            if (length > 0)
                return (await stream.ReadAsync(length)).ToUTF8String();
            return null;
        }

        /// <summary>
        /// 读取以长度4字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<string> ReadString4Async(this Stream stream, CancellationToken token = default)
        {
            var length = await stream.ReadUInt32Async(token);
            if (length > 0)
                return (await stream.ReadAsync(length)).ToUTF8String();
            return null;
        }

        /// <summary>
        /// 读取以长度4字节+数据结构Bytes
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<byte[]> ReadBytes4Async(this Stream stream, CancellationToken token = default)
        {
            // A zero prefix returns null after consuming only the 4 prefix bytes.
            var length = await stream.ReadUInt32Async(token);
            if (length > 0)
                return await stream.ReadAsync(length);
            return null;
        }

        /// <summary>
        /// 写入字节
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="b"></param>
        public static async Task WriteByteAsync(this Stream stream, byte b, CancellationToken token = default)
        {
            // Wraps the byte in a one-element array because WriteAsync takes arrays.
            await stream.WriteAsync(new[] { b }, 0, 1, token);
        }

        /// <summary>
        /// 写入16位整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static async Task WriteInt16Async(this Stream stream, Int16 s, CancellationToken token = default)
        {
            // Async writes send the same bytes as their synchronous counterparts and pass the
            // token to WriteAsync.
            await stream.WriteAsync(BigBitConverter.GetBytes(s), 0, 2, token);
        }

        /// <summary>
        /// 写入16位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static async Task WriteUInt16Async(this Stream stream, UInt16 s, CancellationToken token = default)
        {
            await stream.WriteAsync(BigBitConverter.GetBytes(s), 0, 2, token);
        }

        /// <summary>
        /// 写入整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="i"></param>
        public static async Task WriteInt32Async(this Stream stream, Int32 i, CancellationToken token = default)
        {
            await stream.WriteAsync(BigBitConverter.GetBytes(i), 0, 4, token);
        }

        /// <summary>
        /// 写入不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="i"></param>
        public static async Task WriteUInt32Async(this Stream stream, UInt32 i, CancellationToken token = default)
        {
            await stream.WriteAsync(BigBitConverter.GetBytes(i), 0, 4, token);
        }

        /// <summary>
        /// 写入64位整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="l"></param>
        public static async Task WriteInt64Async(this Stream stream, Int64 l, CancellationToken token = default)
        {
            await stream.WriteAsync(BigBitConverter.GetBytes(l), 0, 8, token);
        }

        /// <summary>
        /// 读入64位不带符号整型
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="l"></param>
        public static async Task WriteUInt64Async(this Stream stream, UInt64 l, CancellationToken token = default)
        {
            await stream.WriteAsync(BigBitConverter.GetBytes(l), 0, 8, token);
        }

        /// <summary>
        /// 写入布尔
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="b"></param>
        public static async Task WriteBooleanAsync(this Stream stream, Boolean b, CancellationToken token = default)
        {
            await stream.WriteAsync(BigBitConverter.GetBytes(b), 0, 1, token);
        }

        /// <summary>
        /// 写入以长度1字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static async Task WriteString1Async(this Stream stream, string s, CancellationToken token = default)
        {

            // Prefix and text are assembled in a MemoryStream and written to the target in a
            // single WriteAsync call; the same 255-byte limit as WriteString1 applies.
            byte[] bytes = s?.ToUTF8Bytes();
            if (bytes == null)
            {
                await stream.WriteByteAsync(0, token);
            }
            else
            {
                // The using declaration disposes the buffer when the block ends, after the awaited
                // write has completed.
                using var ms = new MemoryStream();
                ms.WriteByte((byte)bytes.Length);
                ms.WriteBytes(bytes);
                await stream.WriteBytesAsync(ms.ToArray(), token);
            }
        }

        /// <summary>
        /// 写入以长度2字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static async Task WriteString2Async(this Stream stream, string s, CancellationToken token = default)
        {
            // Produces the same bytes as WriteString2, assembled first and written in one call.
            byte[] bytes = s?.ToUTF8Bytes();
            if (bytes == null)
            {
                await stream.WriteUInt16Async(0, token);
            }
            else
            {
                using var ms = new MemoryStream();
                ms.WriteUInt16((ushort)bytes.Length);
                ms.WriteBytes(bytes);
                await stream.WriteBytesAsync(ms.ToArray(), token);
            }
        }

        /// <summary>
        /// 写入以长度4字节+数据结构字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="s"></param>
        public static async Task WriteString4Async(this Stream stream, string s, CancellationToken token = default)
        {
            // Produces the same bytes as WriteString4.
            byte[] bytes = s?.ToUTF8Bytes();
            if (bytes == null)
            {
                await stream.WriteUInt32Async(0, token);
            }
            else
            {
                using var ms = new MemoryStream();
                ms.WriteUInt32((uint)bytes.Length);
                ms.WriteBytes(bytes);
                await stream.WriteBytesAsync(ms.ToArray(), token);
            }
        }

        /// <summary>
        /// 写入字节组
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="bytes"></param>
        public static async Task WriteBytesAsync(this Stream stream, byte[] bytes, CancellationToken token = default)
        {
            // Like WriteBytes, writes no prefix and nothing at all for null or empty input; the
            // async string and Bytes4 writers send their assembled buffers through it.
            if (bytes == null || bytes.Length <= 0)
            {
                return;
            }

            await stream.WriteAsync(bytes, 0, bytes.Length, token);
        }

        /// <summary>
        /// 写入以长度4字节+数据结构Bytes
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="bytes"></param>
        public static async Task WriteBytes4Async(this Stream stream, byte[] bytes, CancellationToken token = default)
        {
            // Null and empty write only the zero prefix, matching WriteBytes4; otherwise prefix
            // and data go out in one call.
            if (bytes == null || bytes.Length <= 0)
            {
                await stream.WriteUInt32Async(0, token);
                return;
            }
            using var ms = new MemoryStream();
            ms.WriteUInt32((uint)bytes.Length);
            ms.WriteBytes(bytes);
            await stream.WriteBytesAsync(ms.ToArray(), token);
        }

        #endregion

    }
}
