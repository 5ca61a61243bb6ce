/*
 * Models one entry of a diff: either a literal byte or a reference to an existing destination
 * chunk, depending on IsDataValid. ToString writes "#" plus two hex digits for a byte, or "@" plus
 * the chunk number for a reference. Parse reverses this and returns null for anything else. The
 * constructor starts each entry in literal-byte mode.
 */
using System;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// RSyncDiffData
    /// </summary>
    public class RSyncDiffData
    {
        /// <summary>
        /// RSyncDiffData
        /// </summary>
        public RSyncDiffData() { IsDataValid = true; }

        /// <summary>
        /// Data
        /// </summary>
        public byte Data { get; set; }

        /// <summary>
        /// IsDataValid
        /// </summary>
        public bool IsDataValid { get; set; }

        /// <summary>
        /// DstFileChunkNumber
        /// </summary>
        public int DstFileChunkNumber { get; set; }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string str = "";
            // True means Data holds a literal byte; false means DstFileChunkNumber names an
            // existing chunk to reuse.
            if (IsDataValid)
            {
                // "x2" pads to two lowercase hex digits, so 10 becomes "#0a".
                str += "#" + Data.ToString("x2");
            }
            else
            {
                // For example, chunk 7 becomes "@7".
                str += "@" + this.DstFileChunkNumber.ToString();
            }
            return str;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static RSyncDiffData Parse(string str)
        {
            RSyncDiffData data = new RSyncDiffData();
            try
            {
                if (str.StartsWith("#"))
                {
                    data.IsDataValid = true;
                    // Reads base 16, so "#0a" gives 10; "#1ff" does not fit in a byte, throws, and
                    // ends as null below.
                    data.Data = Convert.ToByte(str.Substring(1), 16);
                }
                else if (str.StartsWith("@"))
                {
                    data.IsDataValid = false;
                    data.DstFileChunkNumber = int.Parse(str.Substring(1));
                }
                else
                {
                    // Any other prefix gives null. A null string throws on StartsWith and also
                    // ends as null through the catch.
                    data = null;
                }
            }
            catch (Exception ex)
            {
                data = null;
                Log.Error(ex);
            }
            return data;
        }
    }
}
