using System;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class UserBuyServiceExtModel
    {
        /// <summary>
        /// ID
        /// </summary>
        private string serviceID;

        /// <summary>
        /// 教材版本
        /// </summary>
        private string section;

        /// <summary>
        /// 学科
        /// </summary>
        private string subject;

        /// <summary>
        /// 年级
        /// </summary>
        private string grade;

        /// <summary>
        /// 册本
        /// </summary>
        private string volume;

        /// <summary>
        /// 服务内容
        /// </summary>
        private string servicecontent;

        /// <summary>
        /// ID
        /// </summary>
        public string ServiceID
        {
            get { return serviceID; }
            set { serviceID = value; }
        }

        /// <summary>
        /// 教材版本
        /// </summary>
        public string Section
        {
            get { return section; }
            set { section = value; }
        }

        /// <summary>
        /// 学科
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        /// <summary>
        /// 年级
        /// </summary>
        public string Grade
        {
            get { return grade; }
            set { grade = value; }
        }

        /// <summary>
        /// 册本
        /// </summary>
        public string Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        /// <summary>
        /// 服务内容
        /// </summary>
        public string ServiceContent
        {
            get { return servicecontent; }
            set { servicecontent = value; }
        }

        /// <summary>
        /// 价格
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 封面url
        /// </summary>
        public string CoverPictureUrl { get; set; }

        /// <summary>
        /// Creates a new BitmapImage on every get. A URL that is not an absolute URI makes the Uri
        /// constructor throw.
        /// </summary>
        public BitmapImage CoverPicture
        {
            get
            {
                return CoverPictureUrl != null
                   ? new BitmapImage(new Uri(CoverPictureUrl))
                   : null;
            }
        }
    }
}
