namespace TeacherAssistant.Marking
{
    internal static class ByteArrayExtensions
    {
        /// <summary>
        /// Each byte XORed with the key, into a new array; applying it twice gives the input back.
        /// </summary>
        public static byte[] XOR(this byte[] bytes, byte key)
        {
            var result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                result[i] = (byte)(bytes[i] ^ key);
            }
            return result;
        }
    }
}
