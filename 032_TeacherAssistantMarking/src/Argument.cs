/*
 * Carries the launch parameters and formats them for query strings. A new instance gets random
 * entropy. ToCommandLine serialises the instance to JSON, passes the UTF-8 bytes through the
 * XOR(0) extension, Deflate-compresses them and Base64-encodes the result. FromCommandLine
 * reverses each step and returns null for text that yields no argument. ToQueryString formats the
 * exam, person and platform fields as URL query text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace TeacherAssistant.Marking
{
    [System.Diagnostics.DebuggerDisplay( "HWnd: {HWnd}, ExamID: {ExamID,nq}, PersonID: {PersonID,nq}" )]
    internal sealed class Argument
    {
        /// <summary>
        /// The argument this process was started with (set by App); the services read it.
        /// </summary>
        internal static Argument Current { get; set; }

        [JsonProperty( "HWnd" )]
        public IntPtr HWnd { get; }

        [JsonProperty("source")]
        public string Source { get; }

        [JsonProperty( "ExamID" )]
        public string ExamID { get; }

        [JsonProperty( "orgaID" )]
        public string OrgaID { get; }

        [JsonProperty( "PersonID" )]
        public string PersonID { get; }

        [JsonProperty("PlatformCode")]
        public string PlatformCode { get; }

        /// <summary>
        /// Holds 1 to 255 non-zero random bytes and is serialised with the other fields, so two
        /// arguments with equal fields still produce different command lines.
        /// </summary>
        [JsonProperty( "Entropy" )]
        private readonly byte[] entropy;

        public Argument( IntPtr hWnd, string source, string examID, string orgaID, string personID, string platformCode )
        {
            HWnd = hWnd;
            Source = source;
            ExamID = examID;
            OrgaID = orgaID;
            PersonID = personID;
            PlatformCode = platformCode;

            // The first random byte is never zero and sets the entropy length; for example, a byte
            // of 40 gives a 40-byte array filled with further non-zero bytes.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                var b = new byte[1];

                random.GetNonZeroBytes(b);

                random.GetNonZeroBytes(entropy = new byte[b[0]]);
            }
        }

        public override string ToString()
        {
            return ToQueryString();
        }

        /// <summary>
        /// Each call appends a new GUID, so results differ between calls. With ExamID E1, PersonID
        /// P9 and PlatformCode X, the text starts
        /// examId=E1&amp;personId=P9&amp;platformCode=X&amp;examineeSheetSlices=2.
        /// </summary>
        internal string ToQueryString()
        {
            return
                $"examId={ExamID}&personId={PersonID}&platformCode={PlatformCode}&examineeSheetSlices=2&retCodeTypeWhenNoMark=2&random={Guid.NewGuid()}";
        }
        /// <summary>
        /// segments is inserted verbatim between platformCode and the fixed fields, so callers pass
        /// key=value pairs joined by &amp; with no leading or trailing &amp;.
        /// </summary>
        internal string ToQueryString( string segments )
        {
            return
                $"examId={ExamID}&personId={PersonID}&platformCode={PlatformCode}&{ segments }&examineeSheetSlices=2&retCodeTypeWhenNoMark=2&random={Guid.NewGuid()}";
        }

        internal string ToCommandLine()
        {
            return Compress( JsonConvert.SerializeObject( this ) );
        }

        internal static string BuildCommandLine( IntPtr hWnd, string source, string examID, string orgaID, string personID, string platformCode )
        {
            return new Argument( hWnd, source, examID, orgaID, personID, platformCode ).ToCommandLine();
        }

        internal static Argument FromCommandLine( string s )
        {
            // Text that decodes but is no argument gives null too, so App shows its error message
            // instead of failing in its static constructor.
            try
            {
                return JsonConvert.DeserializeObject<Argument>( Decompress( s ) );
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static string Compress( string s )
        {
            try
            {
                // Null or empty input, or any exception, yields an empty string instead of
                // throwing.
                if (!string.IsNullOrEmpty(s))
                {
                    using (var ms = new MemoryStream())
                    {
                        // The inner using disposes the DeflateStream before ms.ToArray runs, which
                        // writes its final compressed block; ToArray still works on the closed
                        // MemoryStream.
                        using (var ds = new DeflateStream(ms, CompressionLevel.Optimal))
                        using (var ss = new MemoryStream(Encoding.UTF8.GetBytes(s).XOR(0)))
                        {
                            ss.CopyTo(ds);
                        }
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        private static string Decompress( string s )
        {
            try
            {
                // Blank input, invalid Base64 or corrupt Deflate data all yield an empty string
                // instead of an exception.
                if (!string.IsNullOrWhiteSpace(s))
                {
                    using (var ms = new MemoryStream(Convert.FromBase64String(s)))
                    using (var ds = new DeflateStream(ms, CompressionMode.Decompress))
                    using (var ss = new MemoryStream())
                    {
                        ds.CopyTo(ss);
                        // Applies the same XOR(0) extension as Compress, here after decompression,
                        // so the two methods mirror each other.
                        return Encoding.UTF8.GetString(ss.ToArray().XOR(0));
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }
    }
}
