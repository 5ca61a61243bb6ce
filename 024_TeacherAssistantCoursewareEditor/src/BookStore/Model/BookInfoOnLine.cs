/*
 * Holds one online e-book entry for the book store. It keeps catalog fields copied from an
 * EbookModel, plus an OnlineOperate holding its operation state, progress percentage and speed.
 * Each instance gets a new GUID string as its ID, and its OnlineOperate stores that ID as
 * ParentId. Size, date, cover image and file extension are computed on each read. State changes go
 * through UpdateOperate, which swaps in a whole new OnlineOperate so the Operate change is
 * notified.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.IO;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    // BookInfoOnLine 的实例都有一个独一无二的Id
    public class BookInfoOnLine : ObservableObject
    {
        /// <summary>
        /// Set once per instance, so two objects built from the same EbookModel still have
        /// different IDs.
        /// </summary>
        private readonly string id;
        private OnlineOperate _operate;

        public BookInfoOnLine()
        {
            id = Guid.NewGuid().ToString();
            _operate = new OnlineOperate();
        }

        /// <summary>
        /// GradeId, VersionId and FileSize arrive as strings and are parsed with int.Parse and
        /// long.Parse, which throw on empty or non-numeric text.
        /// </summary>
        public BookInfoOnLine(EbookModel ebook)
        {
            _operate = new OnlineOperate();
            id = Guid.NewGuid().ToString();

            CourseWareName = ebook.CourseWareName;
            CourseWareId = ebook.CourseWareId;
            GradeName = ebook.GradeName;
            GradeId = int.Parse(ebook.GradeId);
            VersionName = ebook.VersionName;
            VersionId = int.Parse(ebook.VersionId);
            Subjectid = ebook.Subjectid;
            FileSize = long.Parse(ebook.FileSize);
            FirstPageUrl = ebook.FirstPageUrl;
            UpDateTime = ebook.UpdateTime;

            // The starting state is looked up by courseware id and update time. Assigning through
            // the property replaces the placeholder created above and raises the Operate
            // notification.
            Operate = new OnlineOperate()
            {
                Operate = BookShelfManage.Instance.GetOnLineOperateEnum(ebook.CourseWareId, ebook.UpdateTime),
                ParentId = id,
                Speed = string.Empty,
                Percentage = 0,
                FileName = ebook.CourseWareName,
                Url = ebook.FileSavePath
            };
        }

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// 课件编号
        /// </summary>
        public string CourseWareId { get; set; }

        /// <summary>
        /// 课件名称
        /// </summary>
        public string CourseWareName { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public int VersionId { get; set; }

        /// <summary>
        /// 版本名
        /// </summary>
        public string VersionName { get; set; }

        /// <summary>
        /// 年级号
        /// </summary>
        public int GradeId { get; set; }

        /// <summary>
        /// 年级名
        /// </summary>
        public string GradeName { get; set; }

        /// <summary>
        /// 学科编号
        /// </summary>
        public string Subjectid { get; set; }

        /// <summary>
        /// 课件大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string Size
        {
            get
            {
                // Sizes are shown in whole units using integer division: 500 gives 500Byte, 1536
                // gives 1KB, and 5,000,000 gives 4M.
                if (FileSize < 1024)
                {
                    return string.Format("{0:####}Byte", FileSize);
                }
                else if (FileSize < 1024 * 1024)
                {
                    return string.Format("{0:####}KB", FileSize / 1024);
                }
                else
                {
                    return string.Format("{0:####}M", FileSize / (1024 * 1024));
                }
            }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpDateTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateTime { get { return UpDateTime.ToString("yyyy-MM-dd"); } }

        /// <summary>
        /// 首页地址
        /// </summary>
        public string FirstPageUrl { get; set; }

        /// <summary>
        /// 首页图片
        /// </summary>
        public BitmapImage Image
        {
            // A new BitmapImage is built on every read. FirstPageUrl must be an absolute URI,
            // because the Uri constructor throws on null or relative text.
            get { return new BitmapImage(new Uri(FirstPageUrl)); }
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileExtension
        {
            get
            {
                // Taken from the operation's Url, not from the courseware name.
                return Path.GetExtension(Operate.Url);
            }
        }

        /// <summary>
        /// 操作类
        /// </summary>
        public OnlineOperate Operate
        {
            get
            {
                return _operate;
            }
            set
            {
                _operate = value;
                this.Notify("Operate");
            }
        }

        /// <summary>
        /// 用新的Operate替换当前Operate
        /// 保留文件名、父编号和地址
        /// </summary>
        /// <param name="operate"></param>
        /// <param name="percentage"></param>
        /// <param name="speed"></param>
        public void UpdateOperate(OnLineOperateEnum operate, double percentage = 0, string speed = "")
        {
            // Replacing the whole object, rather than editing its fields, is what raises the
            // Operate notification. FileName, ParentId and Url carry over, while state, percentage
            // and speed come from the arguments, which default to 0 and an empty string.
            Operate = new OnlineOperate()
            {
                FileName = this.Operate.FileName,
                ParentId = this.Operate.ParentId,
                Url = this.Operate.Url,
                Operate = operate,
                Percentage = percentage,
                Speed = speed
            };
        }

    }
}
