/*
 * Shape of the launch request XML that CheckString deserializes with XmlSerializer. Each of the
 * ten properties maps to one child element named in its XmlElement attribute, and CheckString
 * formats all ten into the command-line string passed to WebStart.
 */
using System;
using System.Web;
using System.Xml.Serialization;

namespace WcfJudgeService
{
    /// <summary>
    /// XmlSerializer does not use [Serializable]; it needs only the public parameterless
    /// constructor and the public read/write properties. Element names are case-sensitive, so uId
    /// and AccessToken must match the attributes exactly. A missing element leaves its property
    /// null.
    /// </summary>
    [Serializable]
    public class WebParam
    {

        /// <summary>
        /// 驱动程序Id,唯一标示
        /// </summary>
        [XmlElement(ElementName = "usessionId")]
        public string UsessionId { get; set; }



        /// <summary>
        /// 平台码,指定启动器的启动方式
        /// </summary>
        [XmlElement(ElementName = "platformCode")]
        public string PlatformCode { get; set; }

        /// <summary>
        /// 用户平台码,描述用户是教师还是学生
        /// </summary>
        [XmlElement(ElementName = "userPlatformCode")]
        public string UserPlatformCode { get; set; }

        /// <summary>
        /// 教材Id
        /// </summary>
        [XmlElement(ElementName = "bookId")]
        public string BookId { get; set; }



        /// <summary>
        /// 章节Id
        /// </summary>
        [XmlElement(ElementName = "sectionId")]
        public string SectionId { get; set; }

        /// <summary>
        /// 启动方式,描述判断是新开学习还是继续学习
        /// </summary>
        [XmlElement(ElementName = "startType")]
        public string StartType { get; set; }

        /// <summary>
        /// 所属用户
        /// </summary>
        [XmlElement(ElementName = "uId")]
        public string Uid { get; set; }

        /// <summary>
        /// AccessToken
        /// </summary>
        [XmlElement(ElementName = "AccessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// 加盟商Id
        /// </summary>
        [XmlElement(ElementName = "SystemId")]
        public string SystemId { get; set; }

        /// <summary>
        /// 账户
        /// </summary>
        [XmlElement(ElementName = "Account")]
        public string Account { get; set; }            
    }
}
