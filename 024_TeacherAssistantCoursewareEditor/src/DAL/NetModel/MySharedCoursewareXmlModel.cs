/*
 * Turns the XML reply listing the user's shared coursewares into a list of bindable Courseware
 * objects plus three paging figures. Init is the only entry point. It parses the text and reads
 * count, pagesize and currentpage from the first body element's attributes. It then builds one
 * Courseware for each courseware element found anywhere under that body. Courseware derives from
 * ObservableObject and calls Notify whenever a property really changes, so views bound to an item
 * refresh when it is edited later. Count, PageSize and CurrentPage have no public setters and
 * change only when Init runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class MySharedCoursewareXmlModel : ModelBase
    {

        /// <summary>
        /// Backing list for Coursewares. Init clears and refills this same instance, so a caller
        /// holding a reference to it sees the new contents. If another list is assigned through the
        /// setter, that list becomes the one Init clears and fills.
        /// </summary>
        private List<Courseware> models = new List<Courseware>();

        #region 属性集合
        public List<Courseware> Coursewares
        {
            get { return models; }
            set { models = value; }
        }
        /// <summary>
        /// 共享课件总记录数
        /// </summary>
        private int _Count;
        /// <summary>
        /// 共享课件总记录数
        /// </summary>
        public int Count
        {
            // Holds the value Init read from the body's count attribute, or 0 when that attribute
            // gave no number.
            get
            {
                return _Count;
            }
        }

        /// <summary>
        /// 共享课件分页大小
        /// </summary>
        private int _PageSize;
        /// <summary>
        /// 共享课件分页大小
        /// </summary>
        public int PageSize
        {
            // Holds the value Init read from the body's pagesize attribute, or 0 when that
            // attribute gave no number.
            get
            {
                return _PageSize;
            }
        }

        /// <summary>
        /// 共享课件分页当前页
        /// </summary>
        private int _Currentpage;
        /// <summary>
        /// 共享课件分页当前页
        /// </summary>
        public int CurrentPage
        {
            // Holds the value Init read from the body's currentpage attribute, or 0 when that
            // attribute gave no number.
            get
            {
                return _Currentpage;
            }
        }
        #endregion
        /// <summary>
        /// Gives this model its NameSpace path, a property inherited from ModelBase.
        /// </summary>
        public MySharedCoursewareXmlModel()
        {
            NameSpace = "netbk/mySharedCourseware";
        }

        /// <summary>
        /// Builds the whole list from one reply string; earlier items are discarded first.
        /// </summary>
        public override void Init(string result)
        {
            // Clearing comes before parsing, so a reply that makes XDocument.Parse throw still
            // leaves Coursewares empty.
            models.Clear();
            XDocument doc = XDocument.Parse(result);
            // Only the first body element in the document is read. If there is none, the list
            // stays empty and Count, PageSize and CurrentPage keep whatever an earlier Init set.
            XElement bodyElement = doc.Descendants(XName.Get("body")).FirstOrDefault();
            if (bodyElement != null)
            {
                // Where GetAttributeIntValue yields null the value becomes 0. For example,
                // count="25" pagesize="10" currentpage="3" gives Count 25, PageSize 10 and
                // CurrentPage 3.
                _Count = GetAttributeIntValue(bodyElement, "count") ?? 0;
                _PageSize = GetAttributeIntValue(bodyElement, "pagesize") ?? 0;
                _Currentpage = GetAttributeIntValue(bodyElement, "currentpage") ?? 0;

                // Descendants matches courseware elements at any depth under body, in document
                // order, so nested ones are included too.
                var coursewareElements = bodyElement.Descendants("courseware");
                foreach (var coursewareElement in coursewareElements)
                {
                    Courseware courseware = new Courseware();
                    // Fallbacks differ per field when a helper yields null. GradeId and
                    // DownloadNumber become -1, ViewNumber becomes 0 and UpdateTime becomes the
                    // local time at parsing.
                    courseware.GradeId = GetElementIntValue(coursewareElement, "rjs_grade_id") ?? -1;
                    courseware.DownloadNumber = GetElementIntValue(coursewareElement, "download_number") ?? -1;
                    courseware.ChapterId = GetElementValue(coursewareElement, "rjs_chapter_id");
                    courseware.VersionId = GetElementValue(coursewareElement, "rjs_version_id");
                    // FileSize stores the text that Utils.GetFormatSize returns for the raw
                    // file_size value, not a number.
                    courseware.FileSize = Utils.GetFormatSize(GetElementValue(coursewareElement, "file_size"));
                    courseware.UpdateTime = GetElementDateTimeValue(coursewareElement, "update_time") ?? DateTime.Now;
                    courseware.CourseWareAuthor = GetElementValue(coursewareElement, "course_ware_author");
                    courseware.SubjectId = GetElementValue(coursewareElement, "rjs_subject_id");
                    courseware.FilePath = GetElementValue(coursewareElement, "src_file_path");
                    courseware.CourseWareDescribe = GetElementValue(coursewareElement, "course_ware_describe");
                    courseware.CourseWareName = GetElementValue(coursewareElement, "course_ware_name");
                    courseware.Source = GetElementValue(coursewareElement, "src_source");
                    courseware.CourseWareId = GetElementValue(coursewareElement, "course_ware_id");
                    courseware.ViewNumber = GetElementIntValue(coursewareElement, "view_number") ?? 0;
                    courseware.Status = GetElementValue(coursewareElement, "status");
                    // NodePerson is filled from the note_person element.
                    courseware.NodePerson = GetElementValue(coursewareElement, "note_person");
                    courseware.Pkid = GetElementValue(coursewareElement, "pkid");
                    // Every image element under this courseware, at any depth, adds its text to
                    // Images in document order. With none, Images stays the empty list created
                    // with the object.
                    var node = coursewareElement.Descendants("image");
                    foreach (var item in node)
                    {
                        // Add raises no Notify, because only assigning Images does. The item is
                        // not yet in the list at this point, so nothing bound to it misses the
                        // change.
                        courseware.Images.Add(item.Value);
                    }

                    models.Add(courseware);
                }
            }
        }

        /// <summary>
        /// 共享课件信息
        /// </summary>
        public class Courseware : ObservableObject
        {
            /// <summary>
            /// Most string fields start as string.Empty. _NodePsenson and _Pkid start as null until
            /// they are assigned.
            /// </summary>
            private string _ChapterId = string.Empty;


            private string _CourseWareAuthor = string.Empty;

            private string _CourseWareDescribe = string.Empty;

            private string _CourseWareId = string.Empty;

            private string _CourseWareName = string.Empty;

            private string _FilePath = string.Empty;

            private string _FileSize = string.Empty;
            private int _DownloadNumber;
            private int _GradeId;

            private string _NodePsenson;
            private string _Pkid;

            private string _Source = string.Empty;

            private string _Status = string.Empty;

            private string _SubjectId = string.Empty;

            /// <summary>
            /// Starts at DateTime.MinValue; Init always replaces it, with DateTime.Now as the
            /// fallback.
            /// </summary>
            private DateTime _UpdateTime = DateTime.MinValue;

            private string _VersionId = string.Empty;
            private int _ViewNumber;
            #region 属性集合
            /// <summary>
            /// 年级Id
            /// </summary>
            public int GradeId
            {
                get
                {
                    return _GradeId;
                }
                set
                {
                    // Each setter in this class returns early when the new value equals the old
                    // one, so Notify fires only on a real change. For strings this is value
                    // equality: assigning "A" twice raises one notification.
                    if (_GradeId == value)
                    {
                        return;
                    }
                    _GradeId = value;
                    // Notify takes the property name as a literal string, so renaming a property
                    // means changing this string as well.
                    Notify("GradeId");
                }
            }
            /// <summary>
            /// 下载次数
            /// </summary>
            public int DownloadNumber
            {
                get
                {
                    return _DownloadNumber;
                }
                set
                {
                    if (_DownloadNumber == value)
                    {
                        return;
                    }
                    _DownloadNumber = value;
                    Notify("DownloadNumber");
                }
            }
            /// <summary>
            /// 综合交互教具所属课时
            /// </summary>
            public string ChapterId
            {
                get { return _ChapterId; }
                set
                {
                    if (_ChapterId == value)
                    {
                        return;
                    }
                    _ChapterId = value;
                    Notify("ChapterId");
                }
            }
            /// <summary>
            /// 综合交互教具大小
            /// </summary>
            public string FileSize
            {
                get
                {
                    return _FileSize;
                }
                set
                {
                    if (_FileSize == value)
                    {
                        return;
                    }
                    _FileSize = value;
                    Notify("FileSize");
                }
            }
            /// <summary>
            /// 综合交互教具版本Id
            /// </summary>
            public string VersionId
            {
                get { return _VersionId; }
                set
                {
                    if (_VersionId == value)
                    {
                        return;
                    }
                    _VersionId = value;
                    Notify("VersionId");
                }
            }

            /// <summary>
            /// 共享课件更新日期
            /// </summary>
            public DateTime UpdateTime
            {
                get
                {
                    return _UpdateTime;
                }
                set
                {
                    if (_UpdateTime == value)
                    {
                        return;
                    }

                    _UpdateTime = value;
                    Notify("UpdateTime");
                }
            }

            /// <summary>
            /// 课件作者
            /// </summary>
            public string CourseWareAuthor
            {
                get
                {
                    return _CourseWareAuthor;
                }
                set
                {
                    if (_CourseWareAuthor == value)
                    {
                        return;
                    }

                    _CourseWareAuthor = value;
                    Notify("CourseWareAuthor");
                }
            }

            /// <summary>
            /// 综合交互教具所属学科
            /// </summary>
            public string SubjectId
            {
                get
                {
                    return _SubjectId;
                }
                set
                {
                    if (_SubjectId == value)
                    {
                        return;
                    }

                    _SubjectId = value;
                    Notify("SubjectId");
                }
            }

            /// <summary>
            /// 共享课件路径
            /// </summary>
            public string FilePath
            {
                get
                {
                    return _FilePath;
                }
                set
                {
                    if (_FilePath == value)
                    {
                        return;
                    }

                    _FilePath = value;
                    Notify("FilePath");
                }
            }

            /// <summary>
            /// 共享课件描述
            /// </summary>
            public string CourseWareDescribe
            {
                get
                {
                    return _CourseWareDescribe;
                }
                set
                {
                    if (_CourseWareDescribe == value)
                    {
                        return;
                    }

                    _CourseWareDescribe = value;
                    Notify("CourseWareDescribe");
                }
            }

            /// <summary>
            /// 共享课件名
            /// </summary>
            public string CourseWareName
            {
                get
                {
                    return _CourseWareName;
                }
                set
                {
                    if (_CourseWareName == value)
                    {
                        return;
                    }

                    _CourseWareName = value;
                    Notify("CourseWareName");
                }
            }

            /// <summary>
            /// 共享课件来源
            /// </summary>
            public string Source
            {
                get
                {
                    return _Source;
                }
                set
                {
                    if (_Source == value)
                    {
                        return;
                    }

                    _Source = value;
                    Notify("Source");
                }
            }

            /// <summary>
            /// 共享课件Id
            /// </summary>
            public string CourseWareId
            {
                get
                {
                    return _CourseWareId;
                }
                set
                {
                    if (_CourseWareId == value)
                    {
                        return;
                    }

                    _CourseWareId = value;
                    Notify("CourseWareId");
                }
            }

            /// <summary>
            /// 共享课件查看次数
            /// </summary>
            public int ViewNumber
            {
                get
                {
                    return _ViewNumber;
                }
                set
                {
                    if (_ViewNumber == value)
                    {
                        return;
                    }

                    _ViewNumber = value;
                    Notify("ViewNumber");
                }
            }

            /// <summary>
            /// 共享课件状态
            /// </summary>
            public string Status
            {
                get
                {
                    return _Status;
                }
                set
                {
                    if (_Status == value)
                    {
                        return;
                    }

                    _Status = value;
                    // StatusEx, IsApproval and IsAdvice have no setters and are computed from
                    // Status, so they are notified here too. Without these calls, bound views
                    // would keep showing their old values after Status changes.
                    Notify("Status");
                    Notify("StatusEx");
                    Notify("IsApproval");
                    Notify("IsAdvice");
                }
            }

            /// <summary>
            /// 图片集合
            /// </summary>
            private List<string> _Images = new List<string>();
            /// <summary>
            /// 缩略图地址集合
            /// </summary>
            public List<string> Images
            {
                get { return _Images; }
                set
                {
                    // The comparison is by reference. Assigning a different list with the same
                    // items still notifies, while Add or Remove on the current list raises
                    // nothing.
                    if (_Images == value)
                    {
                        return;
                    }
                    _Images = value;
                    Notify("Images");
                }
            }

            /// <summary>
            /// 是否是待修改的共享课件
            /// </summary>
            public bool IsAdvice
            {
                get
                {
                    // True only when Status exactly matches "不通过" (ordinal, case-sensitive); null
                    // or any other text gives false.
                    return string.Equals(Status, "不通过");
                }
            }

            /// <summary>
            /// 是否是已通过的共享课件
            /// </summary>
            public bool IsApproval
            {
                get
                {
                    // Exact match only, so a Status of "不通过" does not count here even though it
                    // contains "通过"; null gives false.
                    return string.Equals(Status, "通过");
                }
            }
            /// <summary>
            /// 审核人
            /// </summary>
            public string NodePerson
            {
                get
                {
                    return _NodePsenson;
                }
                set
                {
                    if (_NodePsenson == value)
                    {
                        return;
                    }
                    _NodePsenson = value;
                    Notify("NodePerson");
                }
            }
            /// <summary>
            /// 共享课件表中的pkid（主要用于获取课件ｉｄ后用作修改）
            /// </summary>
            public string Pkid
            {
                get
                {
                    return _Pkid;
                }
                set
                {
                    if (_Pkid == value)
                    {
                        return;
                    }
                    _Pkid = value;
                    Notify("Pkid");
                }
            }

            /// <summary>
            /// Display text: "不通过" maps to "未通过" and "通过" maps to "已通过". Any other Status,
            /// including null or empty, is returned unchanged.
            /// </summary>
            public string StatusEx
            {
                get
                {
                    if (Status == "不通过")
                    {
                        return "未通过";
                    }
                    else if (Status == "通过")
                    {
                        return "已通过";
                    }
                    return Status;
                }
            }
            #endregion
        }
    }
}
