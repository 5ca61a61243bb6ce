namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    using System;

    /// <summary>
    /// Result of a probe request; only filled by GetFileInfo.
    /// </summary>
    internal class RemoteFileInfo
    {       

        #region Properties

        public string Url { get; set; }           // File (Http) URL

        public string MimeType { get; set; }      // Mime Type

        /// <summary>
        /// True only when the server sends "Accept-Ranges: bytes", so ranged requests can be split.
        /// </summary>
        public bool AcceptRanges { get; set; }    // Is Support Ranges ?

        public long FileSize { get; set; }        // File Size

        public DateTime LastModified { get; set; } // Last Modified Date
        #endregion
    }
}
