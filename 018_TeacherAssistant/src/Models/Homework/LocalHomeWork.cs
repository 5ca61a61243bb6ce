using System;
using Quanevel.Common.Utility.PetaPoco;

namespace TeacherAssistant.Models.Homework
{
    /// <summary>
    /// The local copy of a homework file.
    /// </summary>
    [Serializable]
    [TableName("LocalHomeWork"), ExplicitColumns]
    public class LocalHomeWork
    {
        [Column]
        public string Id { get; set; }
        [Column]
        public string UserId { get; set; }
        [Column]
        public string Md5 { get; set; }
        [Column]
        public string UploadTime { get; set; }
        [Column]
        public string LoginPlantFormCode { get; set; }
        [Column]
        public string FilePath { get; set; }
        [Column]
        public string FileExt { get; set; }
        /// <summary>FilePath resolved against the program's folder (an absolute FilePath stays as it is).</summary>
        public string FileFullPath
        {
            get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), FilePath); }
        }
    }
}
