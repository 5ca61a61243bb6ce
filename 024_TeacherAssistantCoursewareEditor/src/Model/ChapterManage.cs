/*
 * Keeps a local database copy of the chapter tree for a grade, version type and subject, and reads
 * it back as nested Section objects. AddChapter fetches a ChapterXmlModel from the network and
 * hands it to SaveChapter. SaveChapter flattens the tree into Chapter rows and replaces the stored
 * rows for that key in one SaveChanges call. If the fetch fails, stored rows are kept, and an
 * error dialog is shown unless more than one such row exists. Reads rebuild the hierarchy by
 * linking each row's Parentsid to another row's Chapterid, and a null subject id is stored and
 * queried as an empty string throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.DAL;
using System.Data;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model;
using System.Data.Objects;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.View;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// The private constructor leaves Instance as the only way to reach the single shared object.
    /// </summary>
    class ChapterManage
    {

        private static readonly ChapterManage instance = new ChapterManage();
        private ChapterManage() { }
        public static ChapterManage Instance { get { return instance; } }

        /// <summary>
        /// 获取目录
        /// </summary>
        /// <param name="gradeid"></param>
        /// <param name="versiontype"></param>
        private void GetChater(int gradeid, int versiontype, string subjectid, bool isAsy = true)
        {
            // The anonymous object carries the query values. The callback passes either the result
            // or the exception on to SaveChapter, and isAsy is handed through unchanged.
            ModelFactory<ChapterXmlModel>.GetModelx(new { m1 = gradeid, versiontype = versiontype, subjectid = subjectid }, (m, e) =>
            {
                SaveChapter(m, gradeid, versiontype, subjectid, e);
            }, isAsy);
        }

        /// <summary>
        /// Receives either a fetched model or the exception from the fetch; when an exception is
        /// given, the model is not read.
        /// </summary>
        private void SaveChapter(ChapterXmlModel model, int gradeid, int versiontype, string subjectid, Exception exception = null)
        {
            if (exception != null)
            {
                using (CourseEntities ctx = new CourseEntities())
                {
                    if (ctx.Chapters != null && ctx.Chapters.Count() > 0)
                    {
                        // This check uses the given subject, with null matched as "", as the rows
                        // are saved.
                        string subject = subjectid ?? "";
                        var chapters = ctx.Chapters.Where(c => c.Subjectid.Equals(subject) && c.Gridid == gradeid && c.Versiontype == versiontype);
                        // With zero or one stored rows for this key the dialog is still shown. Two
                        // or more rows count as a usable local copy, and the failure passes
                        // silently.
                        if (chapters != null && chapters.Count() > 1)
                        {
                            return;
                        }
                    }
                }
                DialogView view = new DialogView("提示", "服务器连接失败，请重试或联系在线客服！", false);
                view.ShowDialog();
                return;
            }
            // An empty chapter list stores nothing, so rows saved earlier for this key remain.
            if (model.Chapters.Count > 0)
            {

                // Produces a flat, page-sorted list that includes a root row for the book itself.
                List<Chapter> list = GetChapters(model, gradeid, versiontype, subjectid);

                //添加入数据库///
                try
                {
                    using (CourseEntities ctx = new CourseEntities())
                    {
                        // Deleting the old rows and adding the new ones in the same context means
                        // one SaveChanges commits the whole replacement.
                        var chapters = ctx.Chapters.Where("it.Subjectid=@subjectid and it.Gridid=@gridid and it.Versiontype=@versiontype"
                            , new ObjectParameter("subjectid", subjectid ?? ""), new ObjectParameter("gridid", gradeid), new ObjectParameter("versiontype", versiontype));
                        foreach (Chapter chapter in chapters)
                        {
                            ctx.Chapters.DeleteObject(chapter);
                        }

                        foreach (Chapter c in list)
                        {
                            // Rows are saved under the given subject, with null stored as "", so
                            // they match a later query by the same subjectid.
                            c.Subjectid = subjectid ?? "";
                            ctx.Chapters.AddObject(c);
                        }
                        ctx.SaveChanges();
                    }
                }
                catch
                { }
            }
            
        }

        private List<Chapter> GetChapters(ChapterXmlModel model, int gradeid, int versiontype, string subjectid)
        {
            // The book becomes the root row, with an empty Parentsid and start page 0, which is
            // how the reader later finds the root.
            List<Chapter> list = new List<Chapter>
            {
                new Chapter {
                    StartPageNumber = 0, Chapterid = model.ID, Chaptername = model.TiTle
                    , Parentsid = "", Gridid = gradeid, Versiontype = versiontype, Subjectid = subjectid
                }
            };

            foreach (var s in model.Chapters)
            {
                list.AddRange(GetSection(s, gradeid, versiontype, subjectid));
            }
            // Sorting by StartPageNumber orders the flattened rows by page, so starts 0, 12, 5
            // become 0, 5, 12. List.Sort is not stable, so rows with equal start pages may change
            // order.
            list.Sort((x, y) =>
            {
                if (x == null) return -1;
                if (y == null) return 1;
                if (x.StartPageNumber < y.StartPageNumber) return -1;
                else if (x.StartPageNumber > y.StartPageNumber) return 1;
                return 0;
            });

            return list;
        }

        /// <summary>
        /// Flattens one node and its descendants depth first. The node's row comes before its
        /// children's rows, and each row keeps its ParentId as Parentsid.
        /// </summary>
        private List<Chapter> GetSection(Model.NetAPIModel.ChapterModel model, int gradeid, int versiontype, string subjectid)
        {
            List<Chapter> list = new List<Chapter>();
            list.Add(new Chapter
            {
                Chapterid = model.Id,
                Chaptername = model.Title,
                Parentsid = model.ParentId,
                StartPageNumber = model.Start,
                EndPageNumber = model.End,
                StartNo = model.ShowStart,
                EndNo = model.ShowEnd,
                NumberType = model.ShowCode,
                Gridid = gradeid,
                Versiontype = versiontype,
                Subjectid = subjectid
            });

            // Recursion ends at nodes that have no children.
            foreach (var s in model.Chapters)
            {
                list.AddRange(GetSection(s, gradeid, versiontype, subjectid));
            }

            return list;
        }

        /// <summary>
        /// 添加目录
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="versionType"></param>
        public void AddChapter(int gradeId, int versionType, string subjectid, bool isAsy = false)
        {
            GetChater(gradeId, versionType, subjectid, isAsy);
        }

        /// <summary>
        /// Removes every stored row for this key, matching a null subject as an empty string, and
        /// saves at once.
        /// </summary>
        public void DeleteChapter(int gradeId, int versionType, string subjectid)
        {
            using (CourseEntities ctx = new CourseEntities())
            {
                var chapters = ctx.Chapters.Where("it.Subjectid=@subjectid and it.Gridid=@gridid and it.Versiontype=@versiontype"
                            , new ObjectParameter("subjectid", subjectid ?? ""), new ObjectParameter("gridid", gradeId), new ObjectParameter("versiontype", versionType));
                foreach (Chapter chapter in chapters)
                {
                    ctx.Chapters.DeleteObject(chapter);
                }
                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the first root section found, or a new empty Section when no row for this key
        /// has an empty or null Parentsid.
        /// </summary>
        public Section GetChapters(int gradeid, int versionid, string subjectid)
        {
            Section section = new Section();
            using (CourseEntities ctx = new CourseEntities())
            {
                var chapters = ctx.Chapters.Where(
                      "it.Subjectid=@subjectid and it.Gridid=@gridid and it.Versiontype=@versiontype"
                            , new ObjectParameter("subjectid", subjectid ?? ""), new ObjectParameter("gridid", gradeid), new ObjectParameter("versiontype", versionid));
                // An empty parentsid selects the root rows.
                List<Section> sections = GetSection(chapters, "");
                if (sections.Count > 0)
                {
                    section = sections[0];
                }
            }
            return section;
        }

        private List<Section> GetSection(ObjectQuery<Chapter> chapters, string parentsid)
        {
            List<Section> sections = new List<Section>();
            // Each Where composes onto the already filtered query, so children are found only
            // among rows with the same subject, grade and version type.
            var query = string.IsNullOrEmpty(parentsid)
                ? chapters.Where("it.Parentsid='' or it.Parentsid is null")
                : chapters.Where("it.Parentsid=@parentsid", new ObjectParameter("parentsid", parentsid));
            foreach (Chapter c in query)
            {
                // Null page numbers, display numbers and number types become 0 or an empty string,
                // so every Section field holds a value.
                Section s = new Section
                {
                    title = c.Chaptername,
                    start = c.StartPageNumber == null ? 0 : (int)c.StartPageNumber,
                    end = c.EndPageNumber == null ? 0 : (int)c.EndPageNumber,
                    numberType = c.NumberType == null ? "" : c.NumberType,
                    startNo = c.StartNo == null ? 0 : (int)c.StartNo,
                    endNo = c.EndNo == null ? 0 : (int)c.EndNo
                };
                // Each child level runs its own database query with this row's Chapterid as the
                // parent id, building the tree depth first.
                s.Sections.AddRange(GetSection(chapters, c.Chapterid));
                sections.Add(s);
            }

            return sections;
        }

        /// <summary>
        /// Searches all stored rows regardless of grade, version type or subject. It returns the
        /// first row with this Chapterid, or null when none matches, and looks up a null id as an
        /// empty string.
        /// </summary>
        public Chapter GetChapter(string chapterid)
        {
            using (CourseEntities ctx = new CourseEntities())
            {
                var chapters = ctx.Chapters.Where("it.Chapterid=@chapterid", new ObjectParameter("chapterid", chapterid ?? ""));
                foreach (Chapter chapter in chapters)
                {
                    // The first row from the query ends the loop and is returned directly.
                    return chapter;
                }
            }
            return null;
        }
    }
}
