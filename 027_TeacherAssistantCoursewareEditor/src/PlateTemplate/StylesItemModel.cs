/*
 * Describes one layout style with a thumbnail, a style type and a display name. Setting StyleType
 * also sets EditName from CommonMethod.GetStyleName. Only EditName raises a change notification,
 * so a bound name follows a style change while the thumbnail does not update bindings.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;

namespace TeacherAssistant.CoursewareEditor.Model.PlateTemplate
{
    /// <summary>
    /// 版式模板
    /// </summary>
    public class StylesItemModel : TemplateModel, INotifyPropertyChanged
    {
        /// <summary>
        /// 版式缩略图
        /// </summary>
        private BitmapImage thumbnailResource;

        /// <summary>
        /// 版式类型
        /// </summary>
        private PlateStyleType styletype;

        /// <summary>
        /// 版式名称
        /// </summary>
        private string editName;

        /// <summary>
        /// 缩略图
        /// </summary>
        [Description("缩略图")]
        public BitmapImage ThumbnailResource
        {
            get { return thumbnailResource; }
            set { thumbnailResource = value; }
        }

        /// <summary>
        /// 版式名称
        /// </summary>
        public string EditName
        {
            get { return editName; }
            set
            {
                editName = value;
                OnPropertyChanged("EditName");
            }
        }

        public PlateStyleType StyleType
        {
            get { return styletype; }
            set
            {
                styletype = value;
                // Going through the EditName property, not the field, is what makes the new name
                // reach bindings.
                EditName = CommonMethod.GetStyleName(styletype);
            }
        }
    }
}
