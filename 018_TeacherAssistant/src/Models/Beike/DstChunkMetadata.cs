/*
 * Holds the metadata for one destination chunk, a rolling checksum and an MD5 string, and turns it
 * into "rolling,md5" text with ToString and back with Parse. Chunk numbers come from a static
 * counter that is shared across the whole process. ResetCounter has to run before a new file is
 * numbered so that its chunks start again at 0. Parse never sets ChunkNumber.
 */
using System;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// DstChunkMetadata
    /// </summary>
    public class DstChunkMetadata
    {
        /// <summary>
        /// RollingCheckSum
        /// </summary>
        public int RollingCheckSum { get; set; }

        /// <summary>
        /// Md5CheckSum
        /// </summary>
        public string Md5CheckSum { get; set; }

        /// <summary>
        /// ChunkNumber
        /// </summary>
        public int ChunkNumber { get; set; }

        /// <summary>
        /// Spliter
        /// </summary>
        public static char Spliter { get { return ','; } }

        /// <summary>
        /// Static, so every instance and every caller shares this one counter.
        /// </summary>
        private static int _chunkNumber = 0;

        /// <summary>
        /// GetNextChunkNumber
        /// </summary>
        /// <returns></returns>
        public static int GetNextChunkNumber()
        {
            // Post-increment returns the current value and then advances it, so the first call
            // after a reset gives 0 and the next gives 1.
            return _chunkNumber++;
        }

        /// <summary>
        /// ResetCounter
        /// </summary>
        public static void ResetCounter()
        {
            _chunkNumber = 0;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, a checksum of 1234 and an MD5 of "abc" give "1234,abc"; ChunkNumber is
            // not written.
            return RollingCheckSum.ToString() + Spliter + Md5CheckSum;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DstChunkMetadata Parse(string str)
        {
            DstChunkMetadata dstChunk = new DstChunkMetadata();
            try
            {
                // With fewer than two parts, strData[1] throws and the catch below handles it;
                // fields after the second are ignored.
                var strData = str.Split(Spliter);
                dstChunk.RollingCheckSum = int.Parse(strData[0]);
                dstChunk.Md5CheckSum = strData[1];
            }
            catch (Exception ex)
            {
                // Null input, a non-integer checksum or a missing second field all make the method
                // return null, so callers must check for it.
                dstChunk = null;
                Log.Error(ex);
            }

            return dstChunk;
        }
    }
}
