/*
 * XML-serialisable launch parameters passed from a web page. Each element name maps to one
 * property, and ReActivedExcuteProgram copies these values into App's static properties. All
 * values are kept as strings, including StartType, whose codes 0 to 3 pick the module to open.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace TeacherAssistant.Modules.WebStart
{
    [Serializable]
    public class WebParam
    {
        [XmlElement(ElementName = "usessionId")]
        public string UsessionId { get; set; }
        [XmlElement(ElementName = "platformCode")]
        public string PlatformCode { get; set; }
        [XmlElement(ElementName = "bookId")]
        public string BookId { get; set; }
        [XmlElement(ElementName = "sectionId")]
        public string SectionId { get; set; }
        [XmlElement("startType")]
        public string StartType { get; set; }
        [XmlElement("uId")]
        public string Uid { get; set; }
        [XmlElement("AccessToken")]
        public string AccessToken { get; set; }
    }
}
