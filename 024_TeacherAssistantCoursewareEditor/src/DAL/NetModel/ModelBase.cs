/*
 * Abstract base for the network response parsers. Each subclass sets NameSpace in its constructor
 * and implements Init to parse the response text into its own properties. The protected helpers
 * read an XML child element's value or an attribute and convert it to int, double or DateTime.
 * They return null when the element, child or attribute is missing or the text does not parse, so
 * callers can supply defaults with ??.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public abstract class ModelBase
    {
        /**//// <summary>
        /// 分析返回的字符串
        /// </summary>
        /// <param name="result"></param>
        public abstract void Init(string result);

        /**//// <summary>
        /// 是否可以上网
        /// </summary>
        public bool CanNetOut { get; set; }

        /**//// <summary>
        /// 数据
        /// </summary>
        public object Data;

        /**//// <summary>
        /// 数据结构，格式：coursecenter_spi/courseStuTec/funcReportCategory/.... ...
        /// </summary>
        public string NameSpace;

        /// <summary>
        /// Every parser starts with CanNetOut false; the shown parsers never change it.
        /// </summary>
        protected ModelBase()
        {
            CanNetOut = false;
        }

        /// <summary>
        /// int.TryParse fails on null, so a missing value yields null rather than 0. "12" gives 12,
        /// while "12a" and "" give null.
        /// </summary>
        protected int? GetInt(string str)
        {
            int num = 0;
            if (int.TryParse(str, out num))
            {
                return num;
            }
            return null;
        }

        /// <summary>
        /// double.TryParse uses the current culture, so whether "1.5" parses depends on the
        /// machine's decimal separator.
        /// </summary>
        protected double? GetDouble(string str)
        {
            double num = 0.0;
            if (double.TryParse(str, out num))
            {
                return num;
            }
            return null;
        }

        /// <summary>
        /// Parsing follows the current culture's date formats; text in any other form gives null.
        /// </summary>
        protected System.DateTime? GetDateTime(string str)
        {
            System.DateTime time;
            if (System.DateTime.TryParse(str, out time))
            {
                return time;
            }
            return null;
        }

        /// <summary>
        /// Element returns the first child with this name. Its Value joins the text of all that
        /// child's descendants. The result is null when xe or the child is missing.
        /// </summary>
        protected string GetElementValue(XElement xe, XName name)
        {
            if ((xe != null) && (xe.Element(name) != null))
            {
                return xe.Element(name).Value;
            }
            return null;
        }

        /// <summary>
        /// A missing child produces a null string, which GetInt turns into a null result.
        /// </summary>
        protected int? GetElementIntValue(XElement xe, XName name)
        {
            return GetInt(GetElementValue(xe, name));
        }

        protected double? GetElementDoubleValue(XElement xe, XName name)
        {
            return GetDouble(GetElementValue(xe, name));
        }

        protected System.DateTime? GetElementDateTimeValue(XElement xe, XName name)
        {
            return GetDateTime(GetElementValue(xe, name));
        }

        /// <summary>
        /// An attribute that is present but empty returns "", which the numeric and date helpers
        /// below turn into null.
        /// </summary>
        protected string GetAttributeValue(XElement xe, XName name)
        {
            if ((xe != null) && (xe.Attribute(name) != null))
            {
                return xe.Attribute(name).Value;
            }
            return null;
        }

        protected int? GetAttributeIntValue(XElement xe, XName name)
        {
            return GetInt(GetAttributeValue(xe, name));
        }

        protected double? GetAttributeDoubleValue(XElement xe, XName name)
        {
            return GetDouble(GetAttributeValue(xe, name));
        }

        protected System.DateTime? GetAttributeDateTimeValue(XElement xe, XName name)
        {
            return GetDateTime(GetAttributeValue(xe, name));
        }
    }
}
