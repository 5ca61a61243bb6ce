/*
 * Binds the data that GetImageUrl reads from the instrument-image reply; each JsonProperty maps a
 * lower-camel JSON field, and every value is kept as a string.
 */
using Newtonsoft.Json;

namespace TeacherAssistant.CoursewareEditor.Comm.ViewModel.SubjectTools
{
    /// <summary>
    /// 从服务端远程获取的物理、化学实验仪器图片信息
    /// </summary>
    internal class RemoteChePhyPictureInfo
    {
       
        /// <summary>
        /// GetImageUrl reads only this property, from "filePath", and uses it as the placeholder's
        /// download URI.
        /// </summary>
        [JsonProperty(PropertyName = "filePath")]
        public string UrlForDownload { get; set; }

        
        [JsonProperty(PropertyName = "imageName")]
        public string ImageName { get; set; }

        
        [JsonProperty(PropertyName = "typeName")]
        public string TypeName { get; set; }

        
        [JsonProperty(PropertyName = "subjectName")]
        public string SubjectName { get; set; }

        
        [JsonProperty(PropertyName = "subjectId")]
        public string SubjectId { get; set; }

        
        [JsonProperty(PropertyName = "fileSize")]
        public string FileSize { get; set; }

        
        [JsonProperty(PropertyName = "createTimeStr")]
        public string CreateTimeStamp { get; set; }
    }
}
