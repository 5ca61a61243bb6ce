/*
 * Describes a resource file kept on disk, holding its identity, checksum, owner, upload state and
 * extension as plain strings.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Quanevel.Common.Business;
using Quanevel.Common.Data.Interface;
namespace TeacherAssistant.CoursewareEditor.CallResource
{
    /// <summary>
    /// 本地资源信息
    /// </summary>
    public class LocalCallResoucre
    {
        public string Id { get; set; }
        public string Md5 { get; set; }
        public string FilePath { get; set; }
        public string UserId { get; set; }
        public string UploadTime { get; set; }
        public string IsUploading { get; set; }
        public string FileExt { get; set; }
        public string LoginPlantFormCode { get; set; }
        /// <summary>
        /// FilePath is resolved against the folder of the executing assembly rather than the
        /// working directory; if FilePath is already absolute, Path.Combine returns it unchanged.
        /// </summary>
        public string FileFullPath
        {
            get
            {
                string applicationDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return Path.Combine(applicationDirectory, FilePath);
            }
        }
    }

}
