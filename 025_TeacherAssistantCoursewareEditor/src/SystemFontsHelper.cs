/*
 * Collects display names of installed font families for a font list: families named in Chinese
 * come first and Latin-named families follow, each group sorted. A family with a zh-cn name is
 * classified by whether that name starts with an ASCII letter. Latin-named zh-cn families and
 * families without a zh-cn name contribute their en-us name, if they have one. Any exception is
 * logged and yields null instead of a collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Markup;
using System.Text.RegularExpressions;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    public class SystemFontsHelper
    {
        /// <summary>
        /// 添加本机字体
        /// </summary>
        public static ObservableCollection<string> AddFontFamilies()
        {
            try
            {
                // Matches a name whose first character is an ASCII letter; a name starting with a
                // Chinese character does not match.
                string _matchStr = "^[a-zA-Z]";
                var chineseNames = new List<string>();
                var englishNames = new List<string>();
                foreach (var _f in Fonts.SystemFontFamilies)
                {
                    var _fn = _f.FamilyNames;
                    if (_fn.ContainsKey(XmlLanguage.GetLanguage("zh-cn")))
                    {
                        string n = null;
                        if (_fn.TryGetValue(XmlLanguage.GetLanguage("zh-cn"), out n) && n != null)
                        {
                            var matchEN = new Regex(_matchStr);
                            if (matchEN.IsMatch(n))
                            {
                                // A failed TryGetValue sets n to null, so a family without an
                                // en-us name ends up in neither list.
                                if (_f.FamilyNames.TryGetValue(XmlLanguage.GetLanguage("en-us"), out n))
                                {
                                    n = _f.FamilyNames[XmlLanguage.GetLanguage("en-us")];
                                }
                                if (n != null)
                                {
                                    englishNames.Add(n);
                                }
                            }
                            else
                            {
                                chineseNames.Add(n);
                            }
                        }
                    }
                    else
                    {
                        string n = null;
                        if (_f.FamilyNames.TryGetValue(XmlLanguage.GetLanguage("en-us"), out n))
                        {
                            n = _f.FamilyNames[XmlLanguage.GetLanguage("en-us")];
                        }
                        if (n != null)
                        {
                            englishNames.Add(n);
                        }
                    }
                }
                chineseNames.Sort();
                englishNames.Sort();
                // Each list is sorted with the default culture-aware string comparison, then the
                // English names are appended after all the Chinese ones.
                englishNames.ForEach(i => chineseNames.Add(i));
                return new ObservableCollection<string>(chineseNames);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("AddFontFamilies:" + ex.Message);
                // Callers receive null rather than an empty collection on failure.
                return null;
            }
        }
    }
}
