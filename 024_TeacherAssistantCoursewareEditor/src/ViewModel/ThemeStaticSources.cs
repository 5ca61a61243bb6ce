/*
 * Reads theme settings from XML to list the themes available for a subject and school section, map
 * theme keys to display names, and build per-theme template layout tables on a Courseware. Theme
 * keys are underscore-separated: one part is a plain theme, two parts are looked up under a
 * subject node, and three parts under a subject node and then a section node. Template tables
 * start from the ThemePlateDefaultValue defaults for each template type, and matching XML elements
 * override plate size, position, font and alignment. One InitThemeTemplate overload reads the
 * central file under the editor root. The other scans image theme folders for their own
 * config.xml. Subject and section arrive as numeric code strings and are mapped to XML element
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.FormulaEditor;
using TeacherAssistant.CoursewareEditor.Model.Themes;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    public class ThemeStaticSources
    {
        /// <summary>
        /// Built once, when the type is first used, from CoursewareEditorApp.EditorRootPath.
        /// </summary>
        static string ADDRESS =System.IO.Path.Combine(CoursewareEditorApp.EditorRootPath, "ThemeStaticSources.xml");

        /// <summary>
        /// Loads the file again on every call, with no caching, so later calls see edits to it.
        /// Throws if the loaded document has no root element.
        /// </summary>
        private static XDocument GetThemeSourceFile()
        {
            var document = XDocument.Load(ADDRESS);
            if (document.Root == null)
            {
                throw new Exception("主题配置文件不存在！");
            }
            return document;
        }

        /// <summary>
        /// 根据学科研究主题列表
        /// </summary>
        public static List<string> GetStaticThemeList(string subject, string section)
        {
            // The result starts with "Common", then the themes from ThemeSource/Common, then the
            // subject's Common node, then the subject's section node. For subject "1" and section
            // "2", the last two come from ThemeSource/Math/Common and ThemeSource/Math/Mid.
            // Duplicates are kept.
            var themeList = new List<string>();

            var subjectType = GetSubjectType(subject);
            var fileRoot = GetThemeSourceFile();         
            if (fileRoot == null)
            {
                return themeList;
            }
            themeList.Add("Common");
            var root = fileRoot.Root.Element("ThemeSource");
            if (root != null)
            {
                var commonNode = root.Element(CommonTheme);
                if (commonNode != null)
                {
                    // Descendants() returns every nested element in document order, not only
                    // direct children. Grandchildren therefore become list entries too.
                    foreach (var descendant in commonNode.Descendants())
                    {
                        themeList.Add(descendant.Name.LocalName);
                    }
                }

                // An unknown subject code maps to "", so only the common entries are returned.
                if (!string.IsNullOrEmpty(subjectType))
                {
                    var subjectNode = root.Element(subjectType);
                    if (subjectNode != null)
                    {
                        var subjectCommonNode = subjectNode.Element(CommonTheme);
                        if (subjectCommonNode != null)
                        {
                            foreach (var descendant in subjectCommonNode.Descendants())
                            {
                                themeList.Add(descendant.Name.LocalName);
                            }
                        }

                        // Section codes other than "1" and "2" are used unchanged as the element
                        // name.
                        var sectionType = GetSectionType(section);
                        var subjectSectionNode = subjectNode.Element(sectionType);
                        if (subjectSectionNode != null)
                        {
                            foreach (var descendant in subjectSectionNode.Descendants())
                            {
                                themeList.Add(descendant.Name.LocalName);
                            }
                        }
                    }
                }
            }

            return themeList;
        }

        /// <summary>
        /// Clears the list and refills it with nine fixed local themes. Ids run from local0 to
        /// local8, and each index matches its id suffix.
        /// </summary>
        private static void AddDefaultThemesName(List<ThemesInfo> list)
        {
            list.Clear();
            list.Add(new ThemesInfo {id = "local0", index = "0", name = "默认"});
            list.Add(new ThemesInfo {id = "local1", index = "1", name = "花瓣"});
            list.Add(new ThemesInfo {id = "local2", index = "2", name = "水墨"});
            list.Add(new ThemesInfo {id = "local3", index = "3", name = "灰色经典"});
            list.Add(new ThemesInfo {id = "local4", index = "4", name = "计算器"});
            list.Add(new ThemesInfo {id = "local5", index = "5", name = "实验"});
            list.Add(new ThemesInfo {id = "local6", index = "6", name = "地球村"});
            list.Add(new ThemesInfo {id = "local7", index = "7", name = "自由女神"});
            list.Add(new ThemesInfo {id = "local8", index = "8", name = "午后时光"});
        }

        /// <summary>
        /// A per-subject image folder, chosen by OutsideSubjectID when the type is initialized.
        /// </summary>
        static string ThemesBasePath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme",CoursewareEditorApp.OutsideSubjectID);

        static string ThemesCommonPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\common");
        static string ThemesDefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Theme\\default");
        /// <summary>
        /// 主题配置文件的名称
        /// </summary>
        static readonly string ThemeConfigFileName = "config.xml";
        /// <summary>
        /// 通用主题
        /// </summary>
        static string CommonTheme = "Common";
        /// <summary>
        /// 通用主题个数
        /// </summary>
        static string CommonCount = "CommonCount";

        public static List<string> GetThemeNameList(List<string> themeList)
        {
            // Produces exactly one name per input key, in the same order, so the result lines up
            // with themeList by index. An empty key gives a blank placeholder and a one-part key
            // gives a plain placeholder. "Math_X" reads the Name attribute of
            // ThemeSource/Math/Math_X, and "Math_Mid_X" reads ThemeSource/Math/Mid/Math_Mid_X.
            var themeNameList = new List<string>();
            var root = GetThemeSourceFile().Root.Element("ThemeSource");
            foreach (string themeType in themeList)
            {
                var flag = false;
                List<string> themeArr = null;
                if (!string.IsNullOrEmpty(themeType))
                {
                    // RemoveEmptyEntries drops empty parts, so "Math__X" counts as two parts
                    // rather than three.
                    themeArr = themeType.Split(new[] {'_'}, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                else
                {
                    themeNameList.Add("空白");
                    flag = true;
                }

                if (themeArr != null)
                {
                    if (themeArr.Count == 1)
                    {
                        themeNameList.Add("普通");
                        flag = true;
                    }

                    if (themeArr.Count == 2)
                    {
                        var node = root.Element(themeArr[0]);
                        if (node != null)
                        {
                            // The child element is looked up by the full key, not by its last
                            // part.
                            var element2 = node.Element(themeType);
                            var name = element2.Attribute("Name").Value;
                            themeNameList.Add(name);
                            flag = true;
                        }
                    }
                    else if (themeArr.Count == 3)
                    {
                        var subjectElement = root.Element(themeArr[0]);
                        if (subjectElement != null)
                        {
                            var sectionElement = subjectElement.Element(themeArr[1]);
                            if (sectionElement != null)
                            {
                                var element3 = sectionElement.Element(themeType);
                                var name = element3.Attribute("Name").Value;
                                themeNameList.Add(name);
                                flag = true;
                            }
                        }
                    }
                }

                // Any key not resolved above, such as one with four parts or with a missing
                // subject node, still adds "" to keep the indexes aligned.
                if (!flag)
                {
                    themeNameList.Add("");
                }
            }

            return themeNameList;
        }

        public static void InitThemeTemplate(Courseware Course, List<string> ThemeSourceList, string subject)
        {
            // Reads the TemplateInfo section. Each theme key names its element directly, except
            // "Common", which is read from the subject name plus "Common" (for subject "1",
            // "MathCommon") but is still stored under the key "Common".
            var root = GetThemeSourceFile().Root.Element("TemplateInfo");

            foreach (var theme in ThemeSourceList)
            {
                var type = root.Element(theme);
                if (theme.Equals("Common"))
                {
                    type = root.Element(GetSubjectType(subject) + theme);
                }

                if (type != null)
                {
                    // Every template type in TemplateTypeList gets an entry. It holds the defaults
                    // when the theme element has no child for that type, and an overridden copy
                    // otherwise.
                    var templateDictionary = new Dictionary<string, List<ThemePlateModel>>();
                    //加载默认值
                    foreach (var subtype in ThemePlateDefaultValue.TemplateTypeList)
                    {
                        var subElement = type.Element(subtype);
                        if (subElement == null)
                        {
                            templateDictionary.Add(subtype, ThemePlateDefaultValue.DefaultTemplateValue[subtype]);
                        }
                        else
                        {
                            //改变默认值
                            var newList = GetThemeChangedTemplateInfo(subElement, subtype,
                                ThemePlateDefaultValue.DefaultTemplateValue[subtype]);
                            templateDictionary.Add(subtype, newList);
                        }
                    }

                    Course.CoursewareStaticList.ThemeTemplateValue.Add(theme, templateDictionary);
                }
            }
        }

        public static void InitThemeTemplate(Courseware Course)
        {
            // Folders are gathered in the order default, subject, common. ThemesDefaultPath must
            // exist, or GetDirectories throws; the other two are optional.
            var themesFolds = Directory.GetDirectories(ThemesDefaultPath).ToList();

            if (Directory.Exists(ThemesBasePath))
            {
                var subjFolds = Directory.GetDirectories(ThemesBasePath).ToList();
                foreach (var subj in subjFolds)
                {
                    themesFolds.Add(subj);
                }
            }

            if (Directory.Exists(ThemesCommonPath))
            {
                var comFolds = Directory.GetDirectories(ThemesCommonPath).ToList();
                foreach (var com in comFolds)
                {
                    themesFolds.Add(com);
                }
            }

            foreach (var theme in themesFolds)
            {
                // Folders without a config.xml are skipped. The folder name becomes the theme key.
                if (File.Exists(Path.Combine(theme, ThemeConfigFileName)))
                {
                    var type = XDocument.Load(Path.Combine(theme, ThemeConfigFileName)).Root;

                    var themeFoldName = Path.GetFileName(theme);

                    if (type != null)
                    {
                        var templateDictionary = new Dictionary<string, List<ThemePlateModel>>();
                        //加载默认值
                        foreach (var subtype in ThemePlateDefaultValue.TemplateTypeList)
                        {
                            var subElement = type.Element(subtype);
                            if (subElement == null)
                            {
                                templateDictionary.Add(subtype, ThemePlateDefaultValue.DefaultTemplateValue[subtype]);
                            }
                            else
                            {
                                //改变默认值
                                var newList = GetThemeChangedTemplateInfo(subElement, subtype,
                                    ThemePlateDefaultValue.DefaultTemplateValue[subtype]);
                                templateDictionary.Add(subtype, newList);
                            }
                        }

                        // Because keys that are already present are skipped, the first folder with
                        // a given name wins. Default folders therefore take precedence over
                        // subject folders, subject folders over common ones, and all of them over
                        // entries added earlier.
                        if (!Course.CoursewareStaticList.ThemeTemplateValue.ContainsKey(themeFoldName))
                        {
                            Course.CoursewareStaticList.ThemeTemplateValue.Add(themeFoldName, templateDictionary);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取主题配置文件中的模板信息
        /// </summary>
        private static List<ThemePlateModel> GetThemeChangedTemplateInfo(XElement type, string templateType,
            List<ThemePlateModel> list)
        {
            // Overrides are applied to copies made with CopyAll, not to the items in the default
            // list passed in.
            var nowList = new List<ThemePlateModel>();
            foreach (var item in list)
            {
                nowList.Add(new ThemePlateModel().CopyAll(item));
            }

            if (type.Name.LocalName.Equals(templateType))
            {
                // Descendants are paired with plates by position. The i-th element changes the
                // i-th plate only if its name equals that plate's PlateType text, and a mismatch
                // skips that plate without searching further. For elements [Title, Body] and
                // plates [Title, Picture], only Title changes. Items beyond the shorter list are
                // ignored.
                var elementList = type.Descendants().ToList();
                for (var i = 0; i < elementList.Count && i < nowList.Count; i++)
                {
                    var element = elementList[i];
                    if (element != null && element.Name.LocalName.Equals(nowList[i].PlateType.ToString()))
                    {
                        // Each attribute is optional. A present value that does not parse throws,
                        // and that stops the whole template load.
                        if (element.Attribute("Width") != null)
                        {
                            nowList[i].Width = double.Parse(element.Attribute("Width").Value);
                        }

                        if (element.Attribute("Height") != null)
                        {
                            nowList[i].Height = double.Parse(element.Attribute("Height").Value);
                        }

                        if (element.Attribute("Left") != null)
                        {
                            nowList[i].Left = double.Parse(element.Attribute("Left").Value);
                        }

                        if (element.Attribute("Top") != null)
                        {
                            nowList[i].Top = double.Parse(element.Attribute("Top").Value);
                        }

                        if (element.Attribute("FontSize") != null)
                        {
                            nowList[i].TextFont.FontSize = int.Parse(element.Attribute("FontSize").Value);
                        }

                        if (element.Attribute("FontFamily") != null)
                        {
                            nowList[i].TextFont.FontFamily =
                                new FontFamily(element.Attribute("FontFamily").Value);
                        }

                        if (element.Attribute("FontForeground") != null)
                        {
                            // Expects "R,G,B" with each part from 0 to 255; for example, "255,0,0"
                            // gives red. Any other number of parts leaves the colour unchanged,
                            // and a part above 255 makes byte.Parse throw.
                            List<string> colorList = element.Attribute("FontForeground").Value
                                .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList();
                            if (colorList.Count == 3)
                            {
                                nowList[i].TextFont.FontForeground = new SolidColorBrush(Color.FromRgb(
                                    byte.Parse(colorList[0]),
                                    byte.Parse(colorList[1]),
                                    byte.Parse(colorList[2])));
                            }
                        }

                        if (element.Attribute("HorAlign") != null)
                        {
                            // Alignment values are stored as raw integers with no range check
                            // here.
                            nowList[i].HorAlign = int.Parse(element.Attribute("HorAlign").Value);
                        }

                        if (element.Attribute("VerAlign") != null)
                        {
                            nowList[i].VerAlign = int.Parse(element.Attribute("VerAlign").Value);
                        }
                    }
                }
            }

            return nowList;
        }

        /// <summary>
        /// 根据学科编号获取学科类型
        /// </summary>
        public static string GetSubjectType(string subject)
        {
            // Codes "1" to "7" map to subject element names. Any other value, including null,
            // gives "". Callers treat "" as no subject: the subject lookup is skipped, or the
            // plain "Common" element name is used.
            var subjectStr = "";
            switch (subject)
            {
                case "1":
                    subjectStr = "Math";
                    break;
                case "2":
                    subjectStr = "Chinese";
                    break;
                case "3":
                    subjectStr = "English";
                    break;
                case "4":
                    subjectStr = "Physical";
                    break;
                case "5":
                    subjectStr = "Chemistry";
                    break;
                case "6":
                    subjectStr = "Biological";
                    break;
                case "7":
                    subjectStr = "Geography";
                    break;
            }

            return subjectStr;
        }

        private static string GetSectionType(string section)
        {
            // "1" becomes "Pri" and "2" becomes "Mid". Any other value is passed through as it is.
            var sectionStr = section;
            switch (section)
            {
                case "1":
                    sectionStr = "Pri";
                    break;
                case "2":
                    sectionStr = "Mid";
                    break;
            }

            return sectionStr;
        }
    }
}
