/*
 * Holds the built-in page layouts as fixed lists of ThemePlateModel placements, each giving a
 * box's size, position, control type, order index and default font. Each layout is exposed as its
 * own property, all of them together in DefaultTemplateValue keyed by layout name, and their names
 * in order in TemplateTypeList. Every property returns the single shared instance, so a caller
 * that changes a list or one of its ThemePlateModel objects changes the defaults seen by all later
 * callers.
 */
using System.Collections.Generic;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;

namespace TeacherAssistant.CoursewareEditor.Model.Themes
{
    public class ThemePlateDefaultValue
    {
        /// <summary>
        /// Constructor arguments are width, height, left, top, control type, index, font size, font
        /// family, colour, and horizontal and vertical alignment. The title spans 924 from left 50
        /// to 974 and uses size 60 here, against 56 in the other titled layouts. Its horizontal
        /// alignment 1 maps through HorAlignToTextAlign to 2, TextAlignment.Center, while 0 stays
        /// Left. The subtitle starts at 298, 14 below the title's bottom edge of 134 + 150 = 284.
        /// </summary>
        private static readonly List<ThemePlateModel> _title_SubTitle = new List<ThemePlateModel>
                                                                            {
                                                                                    new ThemePlateModel(924, 150, 50, 134, PlateControlType.Title,1,60,new FontFamily("黑体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,1),
                                                                                    new ThemePlateModel(754, 110, 50, 298, PlateControlType.SubTitle,2,45,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                            };
        /// <summary>
        /// The content box begins 24 below the title: 56 + 130 = 186, then 210.
        /// </summary>
        private static readonly List<ThemePlateModel> _title_Content = new List<ThemePlateModel>
                                                                           {
                                                                                    new ThemePlateModel(924, 130, 50,56, PlateControlType.Title,1,56,new FontFamily("黑体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,1),
                                                                                    new ThemePlateModel(924, 465, 50,210, PlateControlType.Content,2,36,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                           };

        /// <summary>
        /// Two 450-wide columns at left 50 and 524 leave a 24 gap (50 + 450 = 500) and end at 974
        /// like the full-width title. Both columns start at 234, 24 below the title's bottom at 80
        /// + 130 = 210.
        /// </summary>
        private static readonly List<ThemePlateModel> _title_Content_Image = new List<ThemePlateModel>
                                                                                 {
                                                                                         new ThemePlateModel(924, 130, 50, 80, PlateControlType.Title,1,56,new FontFamily("黑体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,1),
                                                                                         new ThemePlateModel(450, 460, 50, 234, PlateControlType.Content,2,36,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                         new ThemePlateModel(450, 460, 524,234, PlateControlType.Image,3,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                 };

        /// <summary>
        /// Same two-column grid as the image layout, with shorter 372-high boxes starting at 284,
        /// 24 below the title's bottom at 130 + 130 = 260.
        /// </summary>
        private static readonly List<ThemePlateModel> _title_Content_Media = new List<ThemePlateModel>
                                                                                 {
                                                                                         new ThemePlateModel(924, 130,50, 130, PlateControlType.Title,1,56,new FontFamily("黑体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,1),
                                                                                         new ThemePlateModel(450, 372, 50, 284, PlateControlType.Content,2,36,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                         new ThemePlateModel(450, 372, 524, 284,PlateControlType.Media,3,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                 };

        /// <summary>
        /// Both images share the two-column grid and start at 194, 24 below the title's bottom at
        /// 40 + 130 = 170.
        /// </summary>
        private static readonly List<ThemePlateModel> _title_Image_Image = new List<ThemePlateModel>
                                                                               {
                                                                                       new ThemePlateModel(924, 130, 50, 40, PlateControlType.Title,1,56,new FontFamily("黑体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,1),
                                                                                       new ThemePlateModel(450, 500, 50, 194, PlateControlType.Image,2,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                       new ThemePlateModel(450, 500, 524, 194,PlateControlType.Image,3,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                               };

        /// <summary>
        /// No title: the left image is 540 high, and the right column stacks two 260-high images at
        /// 100 and 380 with a 20 gap, so both columns end at 640.
        /// </summary>
        private static readonly List<ThemePlateModel> _image_Image_Image = new List<ThemePlateModel>
                                                                               {
                                                                                       new ThemePlateModel(450, 540,50, 100, PlateControlType.Image,1,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                       new ThemePlateModel(450, 260, 524, 100,PlateControlType.Image,2,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                       new ThemePlateModel(450, 260, 524, 380,PlateControlType.Image,3,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                               };

        /// <summary>
        /// The 650-wide media box at left 185 ends at 835. The content strip below starts at 584,
        /// 22 under the media's bottom at 40 + 522 = 562.
        /// </summary>
        private static readonly List<ThemePlateModel> _media_Content = new List<ThemePlateModel>
                                                                           {
                                                                                   new ThemePlateModel(650, 522,185, 40, PlateControlType.Media,1,24,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                                   new ThemePlateModel(924, 135,50,584,PlateControlType.Content,2,36,new FontFamily("宋体"), new SolidColorBrush(Color.FromRgb(34, 34, 34)),0,0),
                                                                           };
       
        public static List<ThemePlateModel> Title_SubTitle
        {
            get { return _title_SubTitle; }
        }

        public static List<ThemePlateModel> Title_Content
        {
            get { return _title_Content; }
        }

        public static List<ThemePlateModel> Title_Content_Image
        {
            get
            {
                return _title_Content_Image;
            }
        }

        public static List<ThemePlateModel> Title_Content_Media
        {
            get { return _title_Content_Media; }
        }

        public static List<ThemePlateModel> Title_Image_Image
        {
            get { return _title_Image_Image; }
        }

        public static List<ThemePlateModel> Image_Image_Image
        {
            get { return _image_Image_Image; }
        }

        public static List<ThemePlateModel> Media_Content
        {
            get { return _media_Content; }
        }

        /// <summary>
        /// Static field initializers run in textual order, so this dictionary must stay below the
        /// seven list fields; declared above them, the properties it reads would still return null.
        /// </summary>
        private static readonly Dictionary<string, List<ThemePlateModel>> _defaultTemplateValue =
            new Dictionary<string, List<ThemePlateModel>>
                {
                    {"Title_SubTitle", Title_SubTitle},
                    {"Title_Content", Title_Content},
                    {"Title_Content_Image", Title_Content_Image},
                    {"Title_Content_Media", Title_Content_Media},
                    {"Title_Image_Image",Title_Image_Image },
                    {"Image_Image_Image",Image_Image_Image },
                    {"Media_Content",Media_Content  }
                };

        /// <summary>
        /// Keys are the layout names exactly as spelled in TemplateTypeList, and lookup uses the
        /// default case-sensitive string comparison.
        /// </summary>
        public static Dictionary<string, List<ThemePlateModel>> DefaultTemplateValue
        {
            get { return _defaultTemplateValue; }
        }
        //试讲恢复版式时下拉框TemplateType数据,修改时候一起修改DefaultTemplateValue字典 
        private static readonly List<string> templateType = new List<string>
                                                                        {
                                                                        "Title_SubTitle",
                                                                         "Title_Content",
                                                                         "Title_Content_Image",
                                                                        "Title_Image_Image",
                                                                        "Image_Image_Image",
                                                                        "Title_Content_Media",
                                                                        "Media_Content"
                                                                        };

        /// <summary>
        /// Each name here is also a key of DefaultTemplateValue, so an index chosen in this list
        /// can be resolved to a layout there. The order differs from the dictionary's, with
        /// Title_Image_Image at index 3 and Title_Content_Media at 5.
        /// </summary>
        public static List<string> TemplateTypeList { get { return templateType; } }
    }
}
