using System;

namespace Quanevel.Common.NetTaskCore
{
    /// <summary>
    /// What the server tells about the file: size, type, date and whether it serves byte ranges.
    /// </summary>
    public class RemoteFileInfo
    {
        public string MimeType { get; set; }

        public bool AcceptRanges { get; set; }

        public long FileSize { get; set; }

        public DateTime LastModified { get; set; }
    }
}
