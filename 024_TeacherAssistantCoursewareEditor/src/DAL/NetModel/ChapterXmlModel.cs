/*
 * Parses the chapter tree returned by netbk/querychapterinfo. For each book element, Init copies
 * the book's attributes onto the top-level properties and turns each direct child into a
 * ChapterModel. GetChapter then recurses through the children's own children, so the nesting of
 * the result matches the XML. When several book elements exist, the book properties end up holding
 * the last book's values, while the chapters of all books are gathered into one list.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class ChapterXmlModel : ModelBase
    {
        /// <summary>
        /// Stays null until Init runs; Init replaces it with a new list.
        /// </summary>
        private List<ChapterModel> chapterModels;
        public string TiTle { get; set; }
        public string ID { get; set; }
        public int PageCount { get; set; }
        public string IsParent { get; set; }

        public List<ChapterModel> Chapters
        {
            get { return chapterModels; }
            set { chapterModels = value; }
        }

        public ChapterXmlModel()
        {
            NameSpace = "netbk/querychapterinfo";
        }

        public override void Init(string result)
        {
            // A fresh list on each call means a second Init replaces the earlier chapters instead
            // of adding to them.
            chapterModels = new List<ChapterModel>();
            var xdoc = System.Xml.Linq.XDocument.Parse(result);
            IEnumerable<System.Xml.Linq.XElement> xmlBooks = xdoc.Descendants("book");
            foreach (var xe in xmlBooks)
            {
                TiTle = GetAttributeValue(xe, "title");
                ID = GetAttributeValue(xe, "id");
                // A missing or non-numeric pagecount becomes 0.
                PageCount = GetInt(GetAttributeValue(xe, "pagecount")) ?? 0;
                IsParent = GetAttributeValue(xe, "isparent");

                IEnumerable<System.Xml.Linq.XElement> elements = xe.Elements();
                foreach (var element in elements)
                {
                    var chapter = GetChapter(element);
                    if (chapter != null) chapterModels.Add(chapter);
                }
            }
        }


        /// <summary>
        /// Turns every element into a chapter whatever its name, and returns null only for null
        /// input.
        /// </summary>
        private ChapterModel GetChapter(System.Xml.Linq.XElement xe)
        {
            if (xe != null)
            {
                var model = new ChapterModel
                {
                    Id = GetAttributeValue(xe, "id"),
                    Title = GetAttributeValue(xe, "title"),
                    ParentId = GetAttributeValue(xe, "parentid"),
                    IsParent = GetAttributeValue(xe, "isparent"),
                    ShowStart = GetInt(GetAttributeValue(xe, "showstart")) ?? 0,
                    ShowEnd = GetInt(GetAttributeValue(xe, "showend")) ?? 0,
                    Start = GetInt(GetAttributeValue(xe, "start")) ?? 0,
                    End = GetInt(GetAttributeValue(xe, "end")) ?? 0,
                    ShowCode = GetAttributeValue(xe, "showcode") ?? ""
                };
                // Recursion example: book > A > A1 gives Chapters = [A], where A.Chapters = [A1].
                IEnumerable<System.Xml.Linq.XElement> chapterXe = xe.Elements();
                foreach (var child in chapterXe)
                {
                    var chapter = GetChapter(child);
                    if (chapter != null) model.Chapters.Add(chapter);
                }

                return model;
            }

            return null;
        }
    }
}
