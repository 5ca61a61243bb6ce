/*
 * Builds full page URLs by joining IPConfig.ProtocolIPEndPoint with a relative page path and maps
 * AdressEnum values to those URLs. The class is marked obsolete with the error flag set, so any
 * reference to it fails to compile.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    [Obsolete("已经作废此类，请使用HttpHelper类", true)]
    class Address
    {
        /// <summary>
        /// 页面路径地址
        /// </summary>
        private Address()
        {

        }
        /// <summary>
        /// 获取访问页面地址
        /// </summary>
        /// <param name="str">页面相对路径</param>
        /// <returns>完整的页面地址</returns>
        private static string GetUrl(string str)
        {
            // Blank or null input gives an empty relative path. Otherwise ' /netbk/x ' becomes
            // 'netbk/x', so the join never doubles the slash.
            if (string.IsNullOrWhiteSpace(str))
                str = string.Empty;
            else
                str = str.Trim().TrimStart('/');
            return string.Format("{0}/{1}", IPConfig.ProtocolIPEndPoint, str);
        }
        public static string GetUrl(AdressEnum type)
        {
            switch (type)
            {
                case AdressEnum.EbooK:
                    return GetUrl("netbk/queryEbook");
                default:
                    break;
            }
            return "";
        }
    }
}
