using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.CommonUtils.Config
{
    /// <summary>
    /// Maps the platform's subject ids to the editor's own, from SubjectIDConfig.xml in the editor
    /// folder: &lt;Subjects&gt;&lt;Subject OutsideID="..." InsideID="..." /&gt;&lt;/Subjects&gt;.
    /// </summary>
    public static class SubjectIDConfig
    {
        public const string FileName = "SubjectIDConfig.xml";

        private static Dictionary<string, string> subjectDictionary = new Dictionary<string, string>();

        public static void InitSubjectDictionary(string editorRootPath)
        {
            InitSubjectDictionary(editorRootPath, null);
        }

        /// <summary>
        /// Loads the map; with a subject list only those subjects are kept.
        /// </summary>
        public static void InitSubjectDictionary(string editorRootPath, IEnumerable<string> subjectidlist)
        {
            var dictionary = new Dictionary<string, string>();
            try
            {
                string path = Path.Combine(editorRootPath ?? string.Empty, FileName);
                if (File.Exists(path))
                {
                    foreach (XElement subject in XDocument.Load(path).Root.Elements("Subject"))
                    {
                        string outside = (string)subject.Attribute("OutsideID");
                        string inside = (string)subject.Attribute("InsideID");
                        if (string.IsNullOrEmpty(outside) || (subjectidlist != null && !subjectidlist.Contains(outside)))
                        {
                            continue;
                        }
                        dictionary[outside] = inside ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("读取学科配置失败", ex);
            }
            subjectDictionary = dictionary;
        }

        /// <summary>
        /// The editor's id of a platform subject, empty when it has none.
        /// </summary>
        public static string GetInSideSubjectID(string outsideSubjectID)
        {
            string inside;
            if (outsideSubjectID != null && subjectDictionary.TryGetValue(outsideSubjectID, out inside))
            {
                return inside;
            }
            return string.Empty;
        }
    }
}
