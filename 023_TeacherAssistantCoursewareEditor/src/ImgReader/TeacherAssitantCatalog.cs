/*
 * Loads a book folder's JSON catalog into a page list and a nested section tree, decrypts single
 * page images, and exports a page range into a new numbered folder with its own JSON catalog. The
 * constructors set BaseDir only when the folder exists and then call JsonParse, which fills Pages,
 * Section and DefualtPage; the other members read those results. BitmapFetch holds a catalog plus
 * a page range and, on fetch, picks a free folder number, copies each page's image and thumbnail,
 * and writes a JSON file with the top-level keys JsonParse reads. GetBitmapFetch caches one
 * BitmapFetch for the last requested range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Drawing;
using TeacherAssistant.Plugins;
using System.Security.Cryptography;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model;

namespace TeacherAssistant.CoursewareEditor.BookReader.ImgReader
{
    public class TeacherAssitantCatalog
    {
        #region json 参数

        /// <summary>
        /// Built by JsonParse in BookPages order: PageNo is the 1-based position and PageShow the
        /// entry's Code string. It is empty when the folder has no JSON file and null when the
        /// folder does not exist.
        /// </summary>
        internal List<PageInfo> Pages { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Set only when the constructor's path exists; otherwise it stays null and ExistsBook is
        /// false.
        /// </summary>
        public string BaseDir { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// Root of the tree built by InitSections, titled with the book name, or with a fixed
        /// placeholder title when no JSON file is found.
        /// </summary>
        public Section Section { get; private set; }

        public bool ExistsBook
        {
            get { return Directory.Exists(BaseDir); }
        }
        /// <summary>
        /// Page images and thumbnails are both looked up and copied with this fixed suffix.
        /// </summary>
        public string Extension
        {
            get { return ".jpg"; }
        }
        /// <summary>
        /// 1 by default; when a chapter id matches a unit, it is set from the root section's
        /// GetPageNo for that unit's start code.
        /// </summary>
        public int DefualtPage { get; private set; }


        /// <summary>
        /// Pairs a sequential position with the code string that also names the page's folder and
        /// image files.
        /// </summary>
        internal class PageInfo
        {
            public PageInfo(int pg, string pgs)
            {
                PageNo = pg;
                PageShow = pgs;
            }
            public int PageNo
            {
                get;
                private set;
            }

            public string PageShow
            {
                get;
                private set;
            }
        }

        public class Unit
        {
            /// <summary>
            /// ParentId and Level place the unit in the section tree; StartNo and EndNo give its
            /// range of page codes.
            /// </summary>
            public Unit(JToken jToken)
            {
                ChapterId = (string)jToken["ChapterID"];
                ParentId = (string)jToken["ParentID"];
                Name = (string)jToken["Name"];
                Level = (int)jToken["Level"];
                StartNo = (int)jToken["StartExecuteCode"];
                EndNo = (int)jToken["EndExecuteCode"];
                Start = (string)jToken["StartCode"];
                End = (string)jToken["EndCode"];
            }

            internal string ChapterId
            {
                get;
                private set;
            }

            internal string ParentId
            {
                get;
                private set;
            }

            internal string Name
            {
                get;
                private set;
            }

            internal int Level
            {
                get;
                private set;
            }

            internal int StartNo
            {
                get;
                private set;
            }

            internal int EndNo
            {
                get;
                private set;
            }
            internal string Start
            {
                get;
                private set;
            }

            internal string End
            {
                get;
                private set;
            }

            internal string Thumbnail
            {
                // For example, StartNo 12 gives "12_Thumbnail".
                get { return string.Format("{0}_Thumbnail", StartNo); }
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// If path is missing, BaseDir stays null and nothing is parsed, so Pages and Section
        /// remain null.
        /// </summary>
        public TeacherAssitantCatalog(string path)
        {
            if (Directory.Exists(path))
            {
                BaseDir = path;
            }
            if (ExistsBook)
            {
                JsonParse();
            }
        }
        /// <summary>
        /// Same as the single-argument constructor, but passes chapterid so DefualtPage can point
        /// at that chapter's start.
        /// </summary>
        public TeacherAssitantCatalog(string path, string chapterid)
        {
            if (Directory.Exists(path))
            {
                BaseDir = path;
            }
            if (ExistsBook)
            {
                JsonParse(chapterid);
            }
        }

        /// <summary>
        /// Asks the plugin host for the book's folder; if that folder is absent, asks the host to
        /// open the book library instead.
        /// </summary>
        private void InitBaseDir(string id)
        {
            string path = GetPath(id);
            if (Directory.Exists(path))
            {
                BaseDir = path;
            }
            else
            {
                OpenBookStorn(id);
            }
        }

        private string GetPath(string id)
        {
            // With no plugin context this returns null, which Directory.Exists treats as missing.
            if (PluginContext.Current != null)
            {
                return PluginContext.Current.EventFacade.Func<string>("CoursewareEditor_Func_GetBookPathByBookId", id);
            }
            return null;
        }

        private void OpenBookStorn(string id)
        {
            if (PluginContext.Current != null)
            {
                PluginContext.Current.EventFacade.Action("CoursewareEditor_Action_OpenBookLibrary");
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Exports source pages _fpg through _epg inclusive, renumbered from 1, into a target
        /// folder.
        /// </summary>
        public class BitmapFetch
        {
            private readonly int _fpg;
            private readonly int _epg;
            private readonly TeacherAssitantCatalog _tac;

            public BitmapFetch(TeacherAssitantCatalog tac, int fpg, int epg)
            {
                _fpg = fpg;
                _epg = epg;
                _tac = tac;
            }

            /// <summary>
            /// Picks the next free numeric subfolder of save, creates it, copies the pages and
            /// writes the JSON there, then returns the folder path.
            /// </summary>
            internal string Fetch(string save)
            {
                string gid = GetId(save);
                string dir = Path.Combine(save, gid);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                WirteJson(dir, gid);
                return dir;
            }

            internal string FetchDir(string save, string gid)
            {
                return Path.Combine(save, gid);
            }

            internal string FetchGid(string save)
            {
                return GetId(save);
            }

            /// <summary>
            /// Two-step variant: the caller gets gid from FetchGid and the folder from FetchDir,
            /// then calls this to create and fill it.
            /// </summary>
            internal void Fetch(string gid, string dir)
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                WirteJson(dir, gid);
            }

            private string GetId(string save)
            {
                // Returns the smallest of 1 to 999 with no existing subfolder; for example, with
                // folders 1 and 2 present it returns "3". When all are taken it returns "0".
                for (int i = 1; i < 1000; i++)
                {
                    string s = Path.Combine(save, i.ToString());
                    if (!Directory.Exists(s))
                    {
                        return i.ToString();
                    }
                }
                return "0";
            }

            /// <summary>
            /// The JSON is built in memory and written once at the end, after BookPages has copied
            /// the page files. The output is named after gid.
            /// </summary>
            private void WirteJson(string dir, string gid)
            {
                StringBuilder sb = new StringBuilder();
                using (var sw = new StringWriter(sb))
                {
                    using (var writer = new JsonTextWriter(sw))
                    {
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartObject();
                        WirteBookInfo(writer);
                        WirteImageSize(writer);
                        BookPages(dir, writer);
                        Units(writer);
                        writer.WriteEndObject();
                        File.WriteAllText(Path.Combine(dir, gid + ".json"), sb.ToString(), Encoding.UTF8);
                    }
                }
            }

            private void WirteBookInfo(JsonWriter writer)
            {
                writer.WritePropertyName("BookInfo");
                writer.WriteStartObject();
                writer.WritePropertyName("Name");
                writer.WriteValue(_tac.Title);
                writer.WriteEndObject();
            }

            private void WirteImageSize(JsonWriter writer)
            {
                writer.WritePropertyName("ImageSize");
                writer.WriteStartObject();
                writer.WritePropertyName("Width");
                writer.WriteValue(_tac.Width);
                writer.WritePropertyName("Height");
                writer.WriteValue(_tac.Height);
                writer.WriteEndObject();
            }

            private void BookPages(string dir, JsonWriter writer)
            {
                writer.WritePropertyName("BookPages");
                writer.WriteStartArray();
                // i walks source page numbers and j the new 1-based codes. For example, _fpg 5 and
                // _epg 7 write codes 1, 2, 3 and copy pages 5, 6, 7 into folders 1, 2, 3. If _epg
                // is below _fpg, the array is empty.
                for (int i = _fpg, j = 1; i <= _epg; i++)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("Code");
                    writer.WriteValue(j);
                    Fetch(i, j++, dir);
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }

            private void Units(JsonWriter writer)
            {
                writer.WritePropertyName("Units");
                // Inclusive count; for example, pages 5 to 7 give 3, used as both end codes of the
                // single unit.
                int pgnos = (_epg - _fpg + 1);
                writer.WriteStartArray();
                // Writes one root-level unit named after the catalog's section title and covering
                // codes 1 to pgnos, so the exported catalog has a one-entry tree.
                writer.WriteStartObject();
                writer.WritePropertyName("TeachID");
                writer.WriteValue("0");
                writer.WritePropertyName("ChapterID");
                writer.WriteValue("0");
                writer.WritePropertyName("Name");
                writer.WriteValue(_tac.Section.title);
                writer.WritePropertyName("Level");
                writer.WriteValue(1);
                writer.WritePropertyName("IsLeef");
                writer.WriteValue("N");
                writer.WritePropertyName("ParentID");
                writer.WriteValue("0");
                writer.WritePropertyName("StartCode");
                writer.WriteValue("1");
                writer.WritePropertyName("StartExecuteCode");
                writer.WriteValue("1");
                writer.WritePropertyName("EndCode");
                writer.WriteValue(pgnos);
                writer.WritePropertyName("EndExecuteCode");
                writer.WriteValue(pgnos);
                writer.WriteEndObject();
                writer.WriteEndArray();
            }

            private void Fetch(int pgno, int tno, string target)
            {
                // pgno is matched against PageNo, the position, not against the code string. A
                // position with no page is skipped and leaves no folder.
                var pg = _tac.Pages.FirstOrDefault(x => x.PageNo == pgno);
                if (pg != null)
                {
                    string dir = Path.Combine(target, tno.ToString());
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // Copies BaseDir/code/code.jpg to target/tno/tno.jpg, overwriting any existing
                    // file; the thumbnail copy below follows the same pattern with a _Thumbnail
                    // suffix.
                    File.Copy(Path.Combine(Path.Combine(_tac.BaseDir, pg.PageShow, string.Format("{0}{1}", pg.PageShow, _tac.Extension))), Path.Combine(dir, string.Format("{0}{1}", tno, _tac.Extension)), true);
                    File.Copy(Path.Combine(Path.Combine(_tac.BaseDir, pg.PageShow, string.Format("{0}_Thumbnail{1}", pg.PageShow, _tac.Extension))), Path.Combine(dir, string.Format("{0}_Thumbnail{1}", tno, _tac.Extension)), true);
                }
            }
        }

        /// <summary>
        /// Cache for GetBitmapFetch, kept together with the range it was built for.
        /// </summary>
        private BitmapFetch btFetch;
        private int btFetchFrom;
        private int btFetchTo;

        #endregion

        #region 本地文件操作

        private const string key = "<BOOK_IMAGE_KEY>";

        /// <summary>
        /// Reads BaseDir/pg/pg.jpg, which is stored DES-encrypted, decrypts it in memory and builds
        /// a Bitmap from the result.
        /// </summary>
        internal Bitmap GetBitmap(string pg)
        {
            using (var fs = File.OpenRead(Path.Combine(BaseDir, pg, string.Format("{0}{1}", pg, this.Extension))))
            {
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, (int)fs.Length);
                fs.Close();
                using (var sha = new SHA1Managed())
                {
                    // The DES key and IV are the first and second 8 bytes of the 20-byte SHA-1
                    // hash of the constant, encoded with the system default encoding.
                    var newkey = sha.ComputeHash(Encoding.Default.GetBytes(key));
                    using (var des = new DESCryptoServiceProvider()
                    {
                        Key = newkey.Take(8).ToArray(),
                        IV = newkey.Skip(8).Take(8).ToArray()
                    })
                    {
                        using (var ms = new MemoryStream())
                        {
                            using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                            {
                                cs.Write(bytes, 0, bytes.Length);
                                // Completes decryption of the last block, including padding
                                // removal, before ms is read.
                                cs.FlushFinalBlock();
                                // The Bitmap gets its own MemoryStream copy because GDI+ needs its
                                // source stream kept open for the bitmap's lifetime, while ms is
                                // disposed on return.
                                return new Bitmap(new MemoryStream(ms.ToArray()));
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// One-shot export with a fresh BitmapFetch; returns the created folder.
        /// </summary>
        internal string Fetch(string save, int fpg, int tpg)
        {
            BitmapFetch fetch = new BitmapFetch(this, fpg, tpg);
            return fetch.Fetch(save);
        }

        internal BitmapFetch GetBitmapFetch(int fpg, int tpg)
        {
            // Reuses the cached instance while the range is unchanged; a different range replaces
            // it.
            if (btFetch == null || btFetchFrom != fpg || btFetchTo != tpg)
            {
                btFetch = new BitmapFetch(this, fpg, tpg);
                btFetchFrom = fpg;
                btFetchTo = tpg;
            }
            return btFetch;
        }

        internal string FetchDir(BitmapFetch fetch, string save, string gid)
        {
            return fetch.FetchDir(save, gid);
        }

        internal string FetchGid(BitmapFetch fetch, string save)
        {
            return fetch.FetchGid(save);
        }

        internal void Fetch(BitmapFetch fetch, string gid, string dir)
        {
            fetch.Fetch(gid,dir);
        }

        #endregion

        #region 业务方法

        /// <summary>
        /// Maps a page code to its 1-based position; returns 0 when Pages is null or no page has
        /// that code.
        /// </summary>
        public int GetPageNo(string pgs)
        {
            var p = Pages == null ? null : Pages.FirstOrDefault(x => x.PageShow == pgs);
            if (p != null)
            {
                return p.PageNo;
            }
            return 0;
        }

        private void JsonParse(string id = null)
        {
            // Only the first top-level JSON file is read; when there are several, which one comes
            // first depends on GetFiles.
            var files = Directory.GetFiles(BaseDir, "*.json", SearchOption.TopDirectoryOnly);
            if (files.Length > 0)
            {
                var json = JObject.Parse(File.ReadAllText(files[0], Encoding.UTF8));
                Title = (string)json["BookInfo"]["Name"];
                Width = (int)json["ImageSize"]["Width"];
                Height = (int)json["ImageSize"]["Height"];
                int ix = 1;
                // ix is captured by the lambda and incremented once per element as ToList
                // enumerates, giving positions 1, 2, 3 in array order.
                Pages = json["BookPages"].Select(x => new PageInfo(ix++, (string)x["Code"])).ToList();
                var units = json["Units"].Select(x => new Unit(x)).ToList();
                Section = new Section()
                {
                    title = (string)json["BookInfo"]["Name"],
                };
                // Starts the tree at level 1 with units whose ParentID is "0".
                InitSections(Section, Pages, units, 1, "0");
                DefualtPage = 1;
                // DefualtPage stays 1 when id is empty or matches no unit's ChapterId.
                if (!string.IsNullOrWhiteSpace(id))
                {
                    var unit = units.FirstOrDefault(x=>x.ChapterId==id);
                    if (unit != null)
                    {
                        // The unit's StartNo, as a string, is passed to the root Section's
                        // GetPageNo.
                        DefualtPage = Section.GetPageNo(unit.StartNo.ToString());
                    }
                }
            }
            else
            {
                // A missing JSON file leaves an empty page list and a root section with a
                // placeholder title meaning the catalog is missing.
                Pages = new List<PageInfo>();
                Section = new Section()
                {
                    title = "目录丢失",
                };
            }
        }

        /// <summary>
        /// Recursively attaches to st the units at this level whose ParentId is pid; each one's
        /// children are units at level + 1 whose ParentId is its ChapterId. Units whose Level and
        /// ParentId do not line up with a parent are never reached.
        /// </summary>
        private void InitSections(Section st, List<PageInfo> pages, List<Unit> units, int level, string pid)
        {

            st.Sections = units.Where(x => x.Level == level && x.ParentId == pid)
                                 .Select(x =>
                                 {
                                     var pageinfo = pages.FirstOrDefault(y => y.PageShow == x.StartNo.ToString());
                                     // pplus shifts codes to positions: if code "5" is the 7th
                                     // page, pplus is 2, so a unit with StartNo 5 and EndNo 9 gets
                                     // start 7 and end 11. If no page has the StartNo code, pplus
                                     // is 0 and positions equal codes.
                                     int pplus = pageinfo != null ? pageinfo.PageNo - x.StartNo : 0;
                                     var s = new Section()
                                     {
                                         title = x.Name,
                                         start = x.StartNo + pplus,
                                         startNo = x.StartNo,
                                         end = x.EndNo + pplus,
                                         endNo = x.EndNo,
                                         numberType = "",
                                     };
                                     InitSections(s, pages, units, level + 1, x.ChapterId);
                                     return s;
                                 }).ToList();
        }

        #endregion
    }
}
