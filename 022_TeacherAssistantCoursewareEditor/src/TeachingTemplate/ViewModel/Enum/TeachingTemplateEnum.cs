using System;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum
{
    /// <summary>
    /// 教学模板
    /// </summary>
    public class TeachingTemplateEnum
    {
        /// <summary>
        /// 模板类型
        /// </summary>
        public enum TemplateType
        {
            /// <summary>
            /// 文本
            /// </summary>
            Text = 0,
            /// <summary>
            /// 图片
            /// </summary>
            Image,
            /// <summary>
            /// 图文混排
            /// </summary>
            TextImage,
            /// <summary>
            /// Values run Text = 0, Image = 1, TextImage = 2, Separation = 3. In ClearData,
            /// Separation as either the old or the new type only clears the video and audio names
            /// and sets the type.
            /// </summary>
            Separation
        }

        /// <summary>
        /// 画廊-状态类型
        /// </summary>
        public enum GalleryState
        {
            //预览
            Preview = 0,
            //编辑
            Edit,
            //判断
            Judge,
            //答案
            Answer
        }
    }
}
