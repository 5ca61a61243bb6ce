/*
 * Holds mixed homework preview data: the resource type, a thumbnail URI and the audio or video
 * duration as text.
 */
namespace TeacherAssistant.Controls.PreviewMixedExt
{
    public class PMixedExtModel
    {
        public MixedExtType MixedExtType { get; set; }

        /// <summary>
        /// 说明：缩略图URI
        /// </summary>
        public string ThumbnailsUrl { get; set; }

        /// <summary>
        /// 说明：音频视频时间字符
        /// </summary>
        public string TotalTimeStr { get; set; }
    }
}
