/*
 * Abstract base for the network XML response models. Each subclass parses a response string in
 * Init and fills its own properties, using the lookup helpers here, which return null instead of
 * throwing when an attribute or child element is missing. NameSpace is a plain settable string
 * that subclasses assign in their constructors.
 */
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.DAL.Logic
{
    /// <summary>
    /// 所有数据模型解析xml基类
    /// </summary>
    public abstract partial class ModelBase
    {
        /// <summary>
        /// 初始化数据模型抽象方法，在此方法内解析xml
        /// </summary>
        /// <param name="result"></param>
        public abstract void Init(string result);

        #region 帮助方法

        /// <summary>
        /// 获取xml节点当前指向对象的属性 
        /// </summary>
        /// <param name="name">属性名称</param>
        /// <returns></returns>
        public string GetAttributeValue(XElement element, string name)
        {
            // The string name converts implicitly to an XName with no namespace, so an attribute
            // in a namespace does not match and the method returns null.
            XAttribute xAttr= element.Attribute(name);
            if (xAttr!=null)
            {
                return xAttr.Value;
            }
            // Null means the attribute is absent; an attribute that is present with an empty value
            // returns an empty string.
            return null;
        }
        /// <summary>
        /// 获取xml节点当前指向对象的属性
        /// </summary>
        /// <param name="name">属性名称</param>
        /// <returns></returns>
        public string GetAttributeValue(XElement element, XName name)
        {
            XAttribute xAttr = element.Attribute(name);
            if (xAttr != null)
            {
                return xAttr.Value;
            }
            return null;
        }

        /// <summary>
        /// 获取xml节点当前指向对象的元素值
        /// </summary>
        /// <param name="name">元素名称</param>
        /// <returns></returns>
        public string GetElementValue(XElement element,  string name)
        {
            // Element returns only the first direct child with this name, so deeper descendants
            // are not searched.
            XElement xname = element.Element(name);
            if (xname!=null)
            {
                return xname.Value;
            }
            return null;
        }
        /// <summary>
        /// 获取xml节点当前指向对象的元素值
        /// </summary>
        /// <param name="name">元素名称</param>
        /// <returns></returns>
        public string GetElementValue(XElement element, XName name)
        {
            XElement xname = element.Element(name);
            if (xname != null)
            {
                return xname.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the child is missing; otherwise the text goes through GetInt, so what
        /// unparsable text gives depends on that method.
        /// </summary>
        public int? GetElementIntValue(XElement element, XName name)
        {
            XElement xname = element.Element(name);
            if (xname != null)
            {
                return GetInt(xname.Value);
            }
            return null;
        }

        /// <summary>
        /// Follows the same pattern as the int version, with GetDouble doing the conversion.
        /// </summary>
        public double? GetElementDoubleValue(XElement element,XName name)
        {
            XElement xname = element.Element(name);
            if (xname != null)
            {
                return GetDouble(xname.Value);
            }
            return null;
        }

        /// <summary>
        /// 前端标记
        /// </summary>
        public string NameSpace { get; set; }

        #endregion
    }
}
