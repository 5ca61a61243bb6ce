/*
 * Watches the shared DownloaderManager and turns finished or failed downloads into notification
 * messages about the matching courseware. The constructor attaches handlers to the manager's add,
 * delete, complete and frequency events, then starts loading the ebook catalogue. Each added
 * SimpleDownloader gets a StatusChanged handler, which is removed again when the manager deletes
 * that downloader. A Finish or Error status, like the manager's complete event, looks up the ebook
 * in _items whose CourseWareId equals the downloader's Pkid and passes a message list to Notify.
 * The catalogue is fetched only while a connection exists, and Items retries the fetch whenever
 * _items is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.DAL;
using TeacherAssistant.CoursewareEditor.View;
using System.Data.Objects;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    /// <summary>
    /// 书店指示标签
    /// </summary>
    public class BookStoreTipManager
    {
        public BookStoreTipManager()
        {
            // Each handler is removed before it is added, so this instance never holds the same
            // handler twice on a manager event.
            DownloaderManager.Instance.AddDownLoader -= AddDownLoader;
            DownloaderManager.Instance.AddDownLoader += AddDownLoader;

            DownloaderManager.Instance.DeleteDownLoader -= DeleteDownLoader;
            DownloaderManager.Instance.DeleteDownLoader += DeleteDownLoader;

            DownloaderManager.Instance.CompleteDownLoader -= CompleteDownLoader;
            DownloaderManager.Instance.CompleteDownLoader += CompleteDownLoader;

            DownloaderManager.Instance.TotleFrequency -= TotleFrequency;
            DownloaderManager.Instance.TotleFrequency += TotleFrequency;

            // Starts the catalogue fetch with isasy true; Items calls Init again with false if
            // _items is still null when it is first read.
            Init(true);
        }


        private void TotleFrequency(int count, double press,string  rate)
        {
            
        }

        /// <summary>
        /// 添加下载、添加资源
        /// </summary>
        /// <param name="dl"></param>
        private void AddDownLoader(SimpleDownloader dl)
        {
            LoaderFrom from = dl.GetLoaderFrom();
            // From here on every status change of this downloader reaches StatusChanged, until
            // DeleteDownLoader detaches it.
            dl.StatusChanged += StatusChanged;
        }

        private void StatusChanged(Loader dl, Status status)
        {
            SimpleDownloader s = dl as SimpleDownloader;

            // Loaders that are not SimpleDownloader instances are ignored, as are the Init status
            // and any value outside the listed cases.
            if (s != null)
            {
                switch (status)
                {
                    case Status.Init: break;
                    case Status.Prepare:
                        LoadingVis();
                        break;
                    case Status.Loading:
                        LoadingVis();
                        break;
                    case Status.Pause:
                        LoadingVis();
                        break;
                    case Status.Cancle:
                        LoadingVis();
                        break;
                    case Status.Error:
                        // The failed courseware is reported before LoadingVis runs.
                        OnError(s);
                        LoadingVis();
                        break;
                    case Status.Finish:
                        // Finish reuses CompleteDownLoader, the same method the manager's complete
                        // event calls.
                        CompleteDownLoader(s);
                        LoadingVis();
                        break;
                    case Status.WaitForLoading:
                        LoadingVis();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 删除下载、删除资源
        /// </summary>
        /// <param name="dl"></param>
        private void DeleteDownLoader(SimpleDownloader dl)
        {
            dl.StatusChanged -= StatusChanged;
        }

        /// <summary>
        /// 完成下载、添加课件
        /// </summary>
        /// <param name="dl"></param>
        private void CompleteDownLoader(SimpleDownloader dl)
        {
            EbookModel em = GetEbookModel(dl.Pkid);
            if (em != null)
            {
                // The message is the text name|71|id|guid followed by the code 71. For a
                // courseware named Math with id 5, the text is Math|71|5| plus a fresh Guid, so no
                // two messages are equal.
                List<object> ListModel = new List<object> { string.Format("{0}|{1}|{2}|{3}", em.CourseWareName, 71, em.CourseWareId,  Guid.NewGuid()), 71 };
                Notify(ListModel);
            }
        }

        /// <summary>
        /// 下载异常、删除课件
        /// </summary>
        /// <param name="dl"></param>
        private void OnError(SimpleDownloader dl)
        {
            EbookModel em = GetEbookModel(dl.Pkid);
            if (em != null)
            {
                // Uses the same layout as the completion message but with code 72, and adds the
                // failing downloader as a third element.
                List<object> ListModel = new List<object> { string.Format("{0}|{1}|{2}|{3}", em.CourseWareName, 72, em.CourseWareId,  Guid.NewGuid()), 72, dl };
                Notify(ListModel);
            }
        }

        private void LoadingVis()
        {
            bool isLoading = DownloaderManager.Instance.IsLoading;
        }

        private EbookModel GetEbookModel(string id)
        {
            List<EbookModel> items = Items;
            if (items == null) return null;
            // Returns the first ebook whose CourseWareId equals the id, or null when the catalogue
            // is unavailable or has no match.
            return items.FirstOrDefault(x => x.CourseWareId == id);
        }

        //通知
        private void Notify(List<object> obj)
        {
        }


        private List<EbookModel> _items;
        private List<EbookModel> Items
        {
            get
            {
                // A null _items triggers Init(false). If there is no connection or the fetch
                // reports an error, _items stays null and callers get null.
                if (_items == null) Init(false); return _items;
            }
        }
        private void Init(bool isasy = false)
        {
            // Without a connection no fetch is made, and _items keeps its previous value.
            if (IsNetWorking.IsConectNet)
            {
                ModelFactory<BookStoreXmlModel>.GetModelx(null, (m, e) =>
                {
                    // Only a callback without an exception replaces the catalogue, so a failed
                    // fetch leaves the old list in place.
                    if (e == null)
                    {
                        _items = m.EbookModels;
                    }
                }, isasy);
            }
        }
    }
}
