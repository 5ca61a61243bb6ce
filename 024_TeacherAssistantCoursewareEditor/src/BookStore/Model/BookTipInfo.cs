/*
 * Tracks whether the book store should show a red dot, which is lit by a book-store download the
 * user has not yet opened or by a course update released within the last seven days. Init loads
 * the current user's last-seen update times from log.xml and asks the database for unchecked shelf
 * books. It then fetches the server's book list asynchronously and compares it with the log.
 * IsNewLoaded and IsUpdateNew each raise their own event and then recompute HasRedTip as their OR.
 * ClikLog writes the merged times back to the log and clears the update flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Collections.Concurrent;
using System.IO.IsolatedStorage;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using TeacherAssistant.CoursewareEditor.DAL;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    internal class BookTipInfo
    {
        /// <summary>
        /// Created eagerly, so the constructor creates the CourseCategories folder and subscribes
        /// to download completion on first access to the type.
        /// </summary>
        private static readonly BookTipInfo _instance = new BookTipInfo();
        private readonly string _dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CourseCategories");

        /// <summary>
        /// Per-user update records read from the log and then merged with the server list; only
        /// UpdateTime and Id are persisted, and IsView is computed in memory.
        /// </summary>
        List<BookInfo> _infos = new List<BookInfo>();

        /// <summary>
        /// Set once ClikLog has saved the log, so later clicks skip saving until Init resets it.
        /// </summary>
        bool _isLog = false;

        bool _hasRedTip = false;
        bool _isUpdateNew = false;
        bool _isNewLoaded = false;

        /// <summary>
        /// _user and _sysTime are captured by InitLog and stay fixed until the next Init, so the
        /// database queries and the seven-day check use those snapshot values.
        /// </summary>
        string _path = null;
        string _user = null;
        DateTime _sysTime;

        private BookTipInfo()
        {
            if (!Directory.Exists(_dir))
            {
                Directory.CreateDirectory(_dir);
            }
            _path = Path.Combine(_dir, "log.xml");

            BindEvent();
        }

        public static BookTipInfo Instance { get { return _instance; } }

        public void Init()
        {
            InitLog();
            // Fields are cleared directly, so no change events fire for the reset; the setters
            // below raise events only where the recomputed value is true.
            _isLog = _hasRedTip = _isUpdateNew = _isNewLoaded = false;
            IsNewLoaded = HasNewLoaded();

            // Runs last because its callback relies on _infos and _sysTime, which InitLog has just
            // set.
            HasSevenNewUpdate();
        }

        #region Binding Event

        private void BindEvent()
        {
            TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network.DownloaderManager.Instance.CompleteDownLoader += (s) =>
                {
                    // Only downloads started from the book store light the dot; other downloads
                    // are ignored.
                    if (s.GetLoaderFrom() == LoaderFrom.BookStoer)
                    {
                        // Once lit this way, the flag goes off again only when CheckNewLoaded,
                        // SetBookIsCheck or Init finds no unchecked shelf book.
                        IsNewLoaded = true;
                    }
                };
        }
        #endregion

        #region IsNewTip
        /// <summary>
        /// 是否显示红点
        /// </summary>
        public bool HasRedTip
        {
            get { return _hasRedTip; }
            private set
            {
                if (_hasRedTip != value)
                {
                    _hasRedTip = value;
                    OnRedTipChange();
                }
            }
        }

        /// <summary>
        /// 是否显示广告更新
        /// </summary>
        public bool IsUpdateNew
        {
            get { return _isUpdateNew; }
            private set
            {
                if (_isUpdateNew != value)
                {
                    _isUpdateNew = value;
                    OnUpdateNewChange();
                    // The dot is recomputed from both flags, so clearing one leaves it lit while
                    // the other still holds.
                    HasRedTip = IsNewLoaded || _isUpdateNew;
                }
            }
        }

        /// <summary>
        /// 是否已经下载
        /// </summary>
        public bool IsNewLoaded
        {
            get { return _isNewLoaded; }
            private set
            {
                if (_isNewLoaded != value)
                {
                    _isNewLoaded = value;
                    OnNewLoadedChange();
                    HasRedTip = _isNewLoaded || IsUpdateNew;
                }
            }
        }

        public event EventHandler RedTipChange;

        private void OnRedTipChange()
        {
            EventHandler temp = RedTipChange;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        public event EventHandler UpdateNewChange;

        private void OnUpdateNewChange()
        {
            EventHandler temp = UpdateNewChange;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        public event EventHandler NewLoadedChange;

        private void OnNewLoadedChange()
        {
            EventHandler temp = NewLoadedChange;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// 是否更新教辅资料
        /// </summary>
        private void HasSevenNewUpdate()
        {
            // Without a network the update check is skipped and IsUpdateNew stays false.
            if (!CoursewareEditorApp.IsLoginWithoutNet)
            {
                ModelFactory<BookStoreXmlModel>.GetModelx(null, (m, e) =>
                    {
                        // A failed fetch leaves _infos and IsUpdateNew untouched.
                        if (e == null)
                        {
                            m.EbookModels.ForEach(x => InitInfoItem(x.CourseWareId, x.UpdateTime));
                            IsUpdateNew = IsView;
                        }
                    }, false, false, 0, "post", true);  
            }
        }

        public bool IsNewTipShow(string id)
        {
            return IsNew(id);
        }

        public void ClikLog()
        {
            // A different logged-in user reloads that user's log and flags before anything is
            // saved.
            if (_user != CoursewareEditorApp.ShowUser.UserID)
            {
                Init();
            }
            if (!_isLog)
            {
                // Clearing the flag turns the dot off unless IsNewLoaded is still true.
                IsUpdateNew = false;
                SaveLog();
                _isLog = true;
            }
        }

        public void SetBookIsCheck(string id)
        {
            using (CourseEntities cete = new CourseEntities())
            {
                // Matches the user's own row or a row shared by all users (empty UserId), in the
                // same way HasNewLoaded counts them.
                var item = cete.BookShelves.FirstOrDefault(x => x.CourseWareId == id && (x.UserId == _user || string.IsNullOrEmpty(x.UserId)));
                if (item != null)
                {
                    if (item.IsNewCheck == false)
                    {
                        item.IsNewCheck = true;

                        cete.SaveChanges();
                    }
                }        
            }
            // Re-queries instead of assuming false, since other unchecked books may remain.
            CheckNewLoaded();
        }

        public void CheckNewLoaded()
        {
            IsNewLoaded = HasNewLoaded();
        }

        private bool HasNewLoaded()
        {
            using (CourseEntities cete = new CourseEntities())
            {
                // True while any unchecked book belongs to this user or to no user.
                var q = cete.BookShelves.Any(x => x.IsNewCheck == false && (string.IsNullOrEmpty(x.UserId) || x.UserId == _user));
                
                return q;
            }
        }
        #region MyRegion

        private bool IsView
        {
            get { return _infos.Any(x => x.IsView); }
        }

        private bool IsNew(string id)
        {
            BookInfo b = GetBookInfo(id);
            return b != null && b.IsView;
        }

        private void InitInfoItem(string id, DateTime dt)
        {
            BookInfo b = GetBookInfo(id);
            if (b != null)
            {
                // Only a server time newer than the logged one can mark a known book as viewable,
                // so a book whose time is already logged stays unmarked.
                if (dt > b.UpdateTime)
                {
                    b.IsView = IsInSevenDay(dt);
                    b.UpdateTime = dt;
                }
            }
            else
            {
                // A book missing from the log is new, and it is viewable when its time falls
                // within the seven-day window.
                _infos.Add(new BookInfo {Id = id, IsView = IsInSevenDay(dt), UpdateTime = dt});                
            }
        }

        private bool IsInSevenDay(DateTime dt)
        {
            // Example: an update at 15:00 on day 0 is shown until day 6, because day 0 plus 7 days
            // is midnight of day 7, which is later than 23:59:59 on day 6; on day 7 it is not.
            var now = new DateTime(_sysTime.Year, _sysTime.Month, _sysTime.Day, 23, 59, 59);
            var d = new DateTime(dt.Year, dt.Month, dt.Day);
            // An update time later than the system time is never treated as new.
            return _sysTime > dt && d.AddDays(7D) > now;
        }
        #endregion

        # region Log

        private class BookInfo
        {
            public BookInfo() { }

            public string Id { get; set; }

            public DateTime UpdateTime { get; set; }

            public bool IsView { get; set; }
        }

        private void InitLog()
        {
            _user = CoursewareEditorApp.ShowUser.UserID;
            _infos = new List<BookInfo>();
            _sysTime = CoursewareEditorApp.SystemTime;
            if (File.Exists(_path))
            {
                XDocument doc = XDocument.Load(_path);
                XElement el = doc.Descendants("log").FirstOrDefault(x => x.Attribute("name") != null && x.Attribute("name").Value == _user);
                if (el != null)
                {
                    // Items whose "update" attribute is missing or unparseable get
                    // DateTime.MinValue, so any server time counts as newer.
                    _infos = el.Elements("item").Select(x => new BookInfo { Id = GetAttributeValue(x, "id"), UpdateTime = GetAttributeDateTimeValue(x, "update") }).ToList();
                }
            }
        }

        private void SaveLog()
        {
            // The existing file is reloaded, so the log entries of other users are kept and only
            // this user's element is replaced.
            XDocument doc = File.Exists(_path) ? XDocument.Load(_path) : new XDocument();
            XElement el = GetXElement(doc, "logs");
            XElement logItem = GetXElement(el, "log", _user);
            // Old items are removed first, so the element holds exactly the current _infos.
            logItem.RemoveNodes();
            // The invariant culture matches the parse in GetAttributeDateTimeValue, so the saved
            // times read back the same under any locale.
            logItem.Add(_infos.Select(x => new XElement("item",
                                                    new XAttribute("id", x.Id),
                                                    new XAttribute("update", x.UpdateTime.ToString(System.Globalization.CultureInfo.InvariantCulture)))));


            doc.Save(_path); 
        }

        private string GetAttributeValue(XElement el, string attr)
        {
            if (el != null)
            {
                var item = el.Attribute(attr);
                if (item != null)
                {
                    return item.Value;
                }
            }
            return string.Empty;
        }

        private bool GetAttributeBoolValue(XElement el, string attr)
        {
            bool b = false;
            string value = GetAttributeValue(el, attr);
            bool.TryParse(value, out b);
            return b;
        }

        private DateTime GetAttributeDateTimeValue(XElement el, string attr)
        {
            DateTime dt;
            string value = GetAttributeValue(el, attr);
            DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
            return dt;
        }

        private XElement GetXElement(XDocument doc, string tag)
        {
            XElement el;
            el = doc.Element(tag);
            if (el == null)
            {
                el = new XElement(tag);
                doc.Add(el);
            }
            return el;
        }

        private XElement GetXElement(XElement el, string tag, string name)
        {
            // Looks up the per-user log by its name attribute and creates it if missing, so
            // SaveLog never writes to a null element.
            XElement item = el.Elements(tag).FirstOrDefault(x => x.Attribute("name") != null && x.Attribute("name").Value == name);
            if (item == null)
            {
                item = new XElement(tag, new XAttribute("name", name));
                el.Add(item);
            }
            return item;
        }

        private BookInfo GetBookInfo(string id)
        {
            return _infos.FirstOrDefault(x => x.Id == id);
        }
        #endregion
    }
}
