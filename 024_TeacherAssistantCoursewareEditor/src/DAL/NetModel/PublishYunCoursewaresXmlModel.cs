/*
 * Parses the netbk/batchReleaseCourseware response. Code "000000" sets IsOk and a success text,
 * and any other code gives a failure text. Init then reads count from the first body element and,
 * when it is positive, keeps the first coursewareid value in Coursewareids. Init never sets
 * LstReleaseYunCoursewares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    ///     发布到云端(文) --- (生成zip文件以及课件的依赖关系确定好的前提)
    /// </summary>
    internal class PublishYunCoursewaresXmlModel : ModelBase
    {
        public PublishYunCoursewaresXmlModel()
        {
            NameSpace = "netbk/batchReleaseCourseware";
            // IsOk starts false, and Init only ever sets it to true.
            IsOk = false;
        }

        public string Code { get; set; }
        public bool IsOk { get; set; }

        /// <summary>
        ///     课件ID生成
        /// </summary>
        public string Coursewareids { get; set; }

        /// <summary>
        /// 课件个数
        /// </summary>
        public int Count { get; set; }

        public List<DemoCoursewareModel> LstReleaseYunCoursewares { get; set; }

        public override void Init(string result)
        {
            XDocument xdoc = XDocument.Parse(result);
            IEnumerable<XElement> headers = xdoc.Descendants(XName.Get("head"));
            // If there is no head element or no code attribute, this line throws
            // NullReferenceException.
            string codeStr = headers.FirstOrDefault().Attribute(XName.Get("code")).Value;
            switch (codeStr)
            {
                case "000000":
                    Code = "分享成功";
                    IsOk = true;
                    break;
                default:
                    Code = "分享失败";
                    break;
            }
            //   获取课件ID
            IEnumerable<XElement> bodys = xdoc.Descendants(XName.Get("body"));
            int count = 0;
            // Non-numeric text leaves count at 0, and "3" gives 3; a missing body or count
            // attribute throws before TryParse runs.
            int.TryParse((bodys.FirstOrDefault().Attribute(XName.Get("count"))).Value, out count);
            Count = count;
            if (count > 0)
            {
                // Only the first coursewareid text is kept, whatever the count; if count is
                // positive but no coursewareid element exists, .Value on null throws.
                Coursewareids = bodys.FirstOrDefault().Descendants(XName.Get("coursewareid")).FirstOrDefault().Value;
            }
        }
    }
}
