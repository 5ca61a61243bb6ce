namespace System
{
    /// <summary>
    /// 大端字节序的转换
    /// </summary>
    public static class BigBitConverter
    {
        public static byte[] GetBytes(bool value) => BitConverter.GetBytes(value);

        public static byte[] GetBytes(short value) => Reverse(BitConverter.GetBytes(value));

        public static byte[] GetBytes(ushort value) => Reverse(BitConverter.GetBytes(value));

        public static byte[] GetBytes(int value) => Reverse(BitConverter.GetBytes(value));

        public static byte[] GetBytes(uint value) => Reverse(BitConverter.GetBytes(value));

        public static byte[] GetBytes(long value) => Reverse(BitConverter.GetBytes(value));

        public static byte[] GetBytes(ulong value) => Reverse(BitConverter.GetBytes(value));

        public static bool ToBoolean(byte[] value, int startIndex) => BitConverter.ToBoolean(value, startIndex);

        public static short ToInt16(byte[] value, int startIndex) => BitConverter.ToInt16(Read(value, startIndex, 2), 0);

        public static ushort ToUInt16(byte[] value, int startIndex) => BitConverter.ToUInt16(Read(value, startIndex, 2), 0);

        public static int ToInt32(byte[] value, int startIndex) => BitConverter.ToInt32(Read(value, startIndex, 4), 0);

        public static uint ToUInt32(byte[] value, int startIndex) => BitConverter.ToUInt32(Read(value, startIndex, 4), 0);

        public static long ToInt64(byte[] value, int startIndex) => BitConverter.ToInt64(Read(value, startIndex, 8), 0);

        public static ulong ToUInt64(byte[] value, int startIndex) => BitConverter.ToUInt64(Read(value, startIndex, 8), 0);

        private static byte[] Read(byte[] value, int startIndex, int length)
        {
            var bytes = new byte[length];
            Array.Copy(value, startIndex, bytes, 0, length);
            return Reverse(bytes);
        }

        private static byte[] Reverse(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }
    }
}
