/*
 * Backs a two-tab message notice list (unread and read) as a single shared view model whose
 * properties and collections raise change notifications for WPF binding. RefreshData fetches one
 * page of eight messages on a background delegate, drops stale replies with a per-tab request
 * counter, and then refills the matching ObservableCollection on the UI dispatcher. The Preview,
 * Delete, MarkRead and MarkReadAll commands go through MessageOperate, which posts the action and,
 * on success, refreshes the affected tab through RefreshData. Busy, offline, no-message and
 * page-selector flags are kept in pairs, where the plain name serves the unread tab and the "1"
 * suffix serves the read tab. Static fields hold the last-seen message ID and time, which can be
 * saved to and loaded from a "MessageData" file beside the application.
 */
using System;
using System.Linq;
using System.ComponentModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using System.Threading;
using System.Windows;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    //通知消息
    public class MessageNoticeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The single shared instance; the constructor is private, so callers reach it only through
        /// Instance, and Stop swaps in a fresh object.
        /// </summary>
        private static MessageNoticeViewModel model = new MessageNoticeViewModel();
        public static MessageNoticeViewModel Instance { get { return model; } }
        /// <summary>
        /// Cleared when a refresh of the unread tab finds a new message at the top of the list.
        /// </summary>
        private bool AutoRefreshData = true;
        /// <summary>
        /// Element 0 starts unsignaled and is set by Stop; element 1 starts signaled.
        /// </summary>
        ManualResetEvent[] QuitEvent = new ManualResetEvent[] { new ManualResetEvent(false), new ManualResetEvent(true) };
        /// <summary>
        /// Gate event, set by Start and by Stop and reset by Pause; it starts unsignaled.
        /// </summary>
        ManualResetEvent mReEvent = new ManualResetEvent(false);
        /// <summary>
        /// 查看消息有无
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool CheckIsNewMessage(MessageInfoModel info)
        {
            // A message counts as new only if both checks pass: its ID differs from the stored
            // lastID and its CreateTime is later than lastTime; with lastTime still at
            // DateTime.MinValue, any message with a later time and a different ID qualifies.
            if (info.MessageID != lastID && info.CreateTime > lastTime)
            {
                return true;
            }
            return false;
        }
        private void Start()
        {
            // Signals the gate so that anything waiting on mReEvent can proceed.
            mReEvent.Set();
        }
        public void Pause()
        {
            // Unsignals the gate so that later waits on mReEvent block until Start or Stop sets it
            // again.
            mReEvent.Reset();
        }
        public void Stop()
        {
            //EndThread
            QuitEvent[0].Set();
            mReEvent.Set();
            // Replaces the static instance, so Instance returns a new object from now on, while
            // any reference taken earlier still points at this stopped one.
            model = new MessageNoticeViewModel();
        }
       
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when there is at least one subscriber; every property setter
        /// below routes through here using its own name.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private bool _UnreadChecked = true;
        /// <summary>
        /// Selects which tab the shared operations act on: GetSelectID and MessageOperate read the
        /// unread list and unread state when this is true, and the read ones otherwise.
        /// </summary>
        public bool UnreadChecked
        {
            get { return _UnreadChecked; }
            set
            {
                _UnreadChecked = value;
                OnPropertyChanged("UnreadChecked");
            }
        }
        private bool _ReadChecked;
        public bool ReadChecked
        {
            get { return _ReadChecked; }
            set
            {
                _ReadChecked = value;
                OnPropertyChanged("ReadChecked");
            }
        }
        private System.Windows.Visibility _SelectPageVisibility = System.Windows.Visibility.Hidden;
        public System.Windows.Visibility SelectPageVisibility
        {
            get { return _SelectPageVisibility; }
            set
            {
                _SelectPageVisibility = value;
                OnPropertyChanged("SelectPageVisibility");
            }
        }
        private System.Windows.Visibility _SelectPageVisibility1 = System.Windows.Visibility.Hidden;

        public System.Windows.Visibility SelectPageVisibility1
        {
            get { return _SelectPageVisibility1; }
            set
            {
                _SelectPageVisibility1 = value;
                OnPropertyChanged("SelectPageVisibility1");
            }
        }

        private bool _HasUnread = false;
        public bool HasUnread
        {
            get { return _HasUnread; }
            set
            {
                _HasUnread = value;
                OnPropertyChanged("HasUnread");
            }
        }

        
        private bool _SelectUnread = false;
        public bool SelectUnread
        {
            get { return _SelectUnread; }
            set
            {
                _SelectUnread = value;
                OnPropertyChanged("SelectUnread");
            }
        }
        private bool _SelectRead = false;
        public bool SelectRead
        {
            get { return _SelectRead; }
            set
            {
                _SelectRead = value;
                OnPropertyChanged("SelectRead");
            }
        }

        private int _UnreadCount = 0;
        public int UnreadCount
        {
            get { return _UnreadCount; }
            set
            {
                _UnreadCount = value;
                OnPropertyChanged("UnreadCount");
                // HasUnread is derived from the count on every set; for example 3 gives true and 0
                // gives false, and its own change notification is raised as well.
                HasUnread = value > 0;
            }
        }
        private int _ReadCount = 0;
        public int ReadCount
        {
            get { return _ReadCount; }
            set
            {
                _ReadCount = value;
                OnPropertyChanged("ReadCount");
            }
        }
      //[UnreadActive]----------------------------------------------------------
        public ObservableCollection<MessageInfoModel> UnReadNoticeModels = new ObservableCollection<MessageInfoModel>();
        /// <summary>
        /// Master "select all" flags for each tab; RefreshData resets them to false after each
        /// reload.
        /// </summary>
        private bool _UnreadAllChecked = false;
        private bool _ReadAllChecked = false;
        public bool UnreadAllChecked
        {
            get { return _UnreadAllChecked; }
            set
            {
                _UnreadAllChecked = value;
                OnPropertyChanged("UnreadAllChecked");
            }
        }
        public bool ReadAllChecked
        {
            get { return _ReadAllChecked; }
            set
            {
                _ReadAllChecked = value;
                OnPropertyChanged("ReadAllChecked");
            }
        }
    
        /// <summary>
        /// Request counters for RefreshData on each tab, together with flags that record whether
        /// each tab has loaded successfully at least once; SetOffineVisible uses those flags to
        /// choose between a popup and the full offline panel.
        /// </summary>
        private long indexUnread = 0, indexRead = 0;
        private bool  isLoadUnread = false, isLoadRead = false;
        /// <summary>
        /// Separate counters for MessageOperate, used so that only the latest operation on a tab
        /// acts on its result.
        /// </summary>
        private long indexUnreadCallback = 0, indexReadCallback = 0;
        /// <summary>
        /// 当前未读页码
        /// </summary>
        private int currentPageUnread = 1;
        /// <summary>
        /// Updated by RefreshData after a successful load, and possibly clamped there;
        /// MessageOperate reuses it to reload the same page.
        /// </summary>
        public int CurrentPageUnread
        {
            get { return currentPageUnread; }
            private set { currentPageUnread = value; }
        }
        private int currentPageRead = 1;
        public int CurrentPageRead
        {
            get { return currentPageRead; }
            private set { currentPageRead = value; }
        }
        /// <summary>
        /// 当前关键字
        /// </summary>
        public string KeyUnread { get; set; }
        /// <summary>
        /// The search key last used for the read tab; RefreshData also copies it onto each read
        /// item's KeyHL.
        /// </summary>
        public string KeyRead { get; set; }
        private int totalPages = 1;
        public int TotalPages
        {
            get { return totalPages; }
            set
            {
                totalPages = value;
                OnPropertyChanged("TotalPages");
            }
        }
        

        /// <summary>
        /// Commands are created in the constructor; each one receives the clicking element, or
        /// null, as its parameter.
        /// </summary>
        public DelegateCommand<object> Preview { get; private set; }
        public DelegateCommand<object> Delete { get; private set; }
        public DelegateCommand<object> MarkRead { get; private set; }
        public DelegateCommand<object> MarkReadAll { get; private set; }
       
        //[ReadActive]----------------------------------------------------------
        public ObservableCollection<MessageInfoModel> ReadNoticeModels = new ObservableCollection<MessageInfoModel>();
        private int totalPages1 = 1;
        public int TotalPages1 {

            get { return totalPages1; }
            set
            {
                totalPages1 = value;
                OnPropertyChanged("TotalPages1");
            }
        }
        /// <summary>
        /// Builds the four commands; all of them check network state through ShowNetMessage before
        /// contacting the server.
        /// </summary>
        MessageNoticeViewModel()
        {
            
                Preview = new DelegateCommand<object>((input) =>
                {
                    try
                    {
                        // When the machine is offline, ShowNetMessage has already shown the error,
                        // so preview stops here.
                        if (ShowNetMessage())
                        {
                            return;
                        }
                        // Preview works only when called from a Button, whose DataContext supplies
                        // the row's MessageInfoModel; any other input is ignored.
                        var btn = input as System.Windows.Controls.Button;
                        if (btn != null)
                        {
                            var messageInfo = btn.DataContext as MessageInfoModel;
                            PreviewMessage(messageInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        TeacherAssistant.CoursewareEditor.View.DialogShow.Show("系统提示", ex.Message);

                    }
                });

                Delete = new DelegateCommand<object>((input) =>
                {
                    // When invoked from a row button, the row's own ID is deleted; without a
                    // button, the comma-joined IDs of the checked rows on the active tab are used,
                    // and an empty selection ends the command silently.
                    var messageID = "";
                    var btn = input as System.Windows.Controls.Button;
                    if (btn != null)
                    {
                        var messageInfo = btn.DataContext as MessageInfoModel;
                        messageID = messageInfo.MessageID;
                    }
                    else
                    {
                        messageID = GetSelectID();
                        if (string.IsNullOrEmpty(messageID))
                        {
                            return;
                        }
                    }

                    // The network check comes after the ID lookup, so an empty selection never
                    // shows a network popup.
                    if (ShowNetMessage())
                    {
                        return;
                    }

                    // The deletion is carried out only when the confirmation dialog returns OK.
                    if (LocalMessageBoxShow.Show("提示", "确定要删除吗？", true) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    MessageDelete(messageID);
                });

                // Marks the checked rows on the active tab as read, with showMessage true so that
                // failures are reported to the user.
                MarkRead = new DelegateCommand<object>((input) =>
                {
                    var messageID = GetSelectID();
                    if (string.IsNullOrEmpty(messageID))
                    {
                        return;
                    }

                    if (ShowNetMessage())
                    {
                        return;
                    }

                    MessageSetRead(messageID, true);
                });

                // Mark-all needs at least one item in the unread list; it sends an empty ID string
                // with action type 3.
                MarkReadAll = new DelegateCommand<object>((input) =>
                {

                    if (UnReadNoticeModels.Count == 0)
                    {
                        return;
                    }

                    if (LocalMessageBoxShow.Show("提示", "确定要全部标记为已读吗？", true) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    MessageSetReadAll();
                });
        }

        /// <summary>
        /// Returns true, after showing the network-failure text on the UI thread, when IsNetWorking
        /// reports no connection; callers treat true as "abort".
        /// </summary>
        private bool ShowNetMessage()
        {
            if (!IsNetWorking.IsConectNet)
            {
                // Passing false picks the local-network message and not the server-failure one.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var netError = ShowNetWrong(false);
                    LocalMessageBoxShow.Show("提示", netError);
                }));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects the IDs of IsSelected items on the active tab into a comma-separated string,
        /// for example items "7" and "9" give "7,9"; with no selection the result stays empty.
        /// </summary>
        private string GetSelectID()
        {
            // UnreadChecked decides which collection is scanned, so the result always comes from
            // the currently shown tab.
            var nos = UnreadChecked ? UnReadNoticeModels : ReadNoticeModels;
            var ms = nos.ToList().Where(s => s.IsSelected);
            var ids = "";
            foreach (var m in ms)
            {
                ids += m.MessageID + ",";
            }

            // Removes the trailing separator left by the loop: "7,9," becomes "7,9".
            if (ids.EndsWith(","))
            {
                ids = ids.Substring(0, ids.Length - 1);
            }
            return ids;
        }

        #region 方法
        /// <summary>
        /// Opening an unread message first triggers an asynchronous mark-as-read, which refreshes
        /// the unread tab when it succeeds and shows no popup if it fails.
        /// </summary>
        public void PreviewMessage(MessageInfoModel messageInfo)
        {
            if (!messageInfo.IsRead)
            {
                // The refreshUnread argument inside MessageSetReadAnsy forces the unread tab to
                // reload even when the read tab is active.
                MessageSetReadAnsy(messageInfo.MessageID, false);
            }
           
            string theme = null;
            var author = messageInfo.Author;
            var time = messageInfo.CreateTimeStr;
            string type = messageInfo.TypeID;
            switch (type)
            {
                case "1":
                case "2":
                    {
                        var bid = messageInfo.BusinessID;
                    }
                    break;
                default:
                    {
                        theme = messageInfo.Content;
                        theme = messageInfo.Theme;
                        string[] o = { theme, author, time };
                    }
                    break;
            }

        }

        /// <summary>
        /// 刷新数据（未读标签）
        /// </summary>
        /// <param name="page"></param>
        public void RefreshDataUnread(int page, string key, bool showMessage)
        {
            RefreshData(page, true, key, showMessage);
        }
        public void RefreshDataRead(int page, string key, bool showMessage)
        {
            RefreshData(page, false, key, showMessage);
        }
        /// <summary>
        /// The work runs on a thread-pool delegate via BeginInvoke, so this method returns at once;
        /// completion is seen only through the property changes and collection updates it makes.
        /// </summary>
        public void RefreshData(int page, bool unread, string key, bool showMessage)
        {
            new Action(() =>
            {
                // Each call takes the next sequence number for its tab. If calls 1 and 2 overlap
                // and call 1's reply arrives last, curIndex is 2, so 1 < 2 and that older reply is
                // discarded.
                var index = unread ? (++indexUnread) : (++indexRead);
                try
                {
                    // Hides the offline panel, sets the tab busy and clears the no-message flag
                    // before the request is sent.
                    SetOffineHide(unread);
                    var tempResult = GetMessage(page, unread, key);
                    // The counter is read again after the blocking request, because another
                    // refresh may have incremented it in the meantime.
                    var curIndex = unread ? indexUnread : indexRead;
                    if (index < curIndex)
                    {
                        return;
                    }
                    // On failure the existing list is kept; when that tab's count is 0, its
                    // select-all and selection flags are cleared.
                    if (!tempResult.Succ)
                    {
                        SetBusy(unread, false);
                        // showMessage controls only the popup; the offline panel can still appear
                        // when the tab has never loaded.
                        SetOffineVisible(unread, showMessage);
                        if (unread)
                        {
                            if (UnreadCount == 0)
                            {
                                UnreadAllChecked = false;
                                SelectUnread = false;
                            }
                        }
                        else
                        {
                            if (ReadCount == 0)
                            {
                                ReadAllChecked = false;
                                SelectRead = false;
                            }
                        }
                        return;
                    }
                    SetBusy(unread, false);
                    MessageListModel message = tempResult.MessageList;
                    // Clamps a requested page that lies past the end. For example, page 5 with
                    // PageCount 3 becomes 3, and PageCount 0 gives 1. Page 1 is never changed.
                    if (page > 1)
                    {
                        if (page > message.PageCount)
                        {
                            page = message.PageCount;
                            if (page == 0)
                            {
                                page = 1;
                            }
                        }
                    }

                    // The page selector is shown only when the server reports at least one message
                    // in total.
                    var count = message.Count;
                    SetSelectPageVisible(unread, count > 0 ? Visibility.Visible : Visibility.Hidden);
                    // The list is cleared on the dispatcher before new items are added, so the tab
                    // never mixes old and new pages.
                    MessagelistClear(unread);
                    SetMessageCount(unread, count);
                    // ShowNoMessage is set to true even after a successful load; the flag is set
                    // but never reset here.
                    SetShowNoMessage(unread, true);
                    // Changes to the ObservableCollection are dispatched to the UI thread because
                    // WPF bindings require collection changes on the dispatcher thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (unread)
                            {
                                isLoadUnread = true;
                                // Only the first item of the new unread page is checked against
                                // the stored last-seen message.
                                if (message.list.Count > 0 && CheckIsNewMessage(message.list[0]))
                                {
                                    AutoRefreshData = false;
                                    Start();
                                }
                                this.KeyUnread = key;
                                this.CurrentPageUnread = page;
                                foreach (var item in message.list)
                                {
                                    UnReadNoticeModels.Add(item); 
                                }
                                this.TotalPages = message.PageCount;
                                UnreadAllChecked = false;
                                SelectUnread = false;
                                
                            }
                            else
                            {
                                isLoadRead = true;
                                this.KeyRead = key;
                                this.CurrentPageRead = page;
                                foreach (var item in message.list)
                                {
                                    // Only items on the read tab receive the search key in KeyHL.
                                    item.KeyHL = key;
                                    ReadNoticeModels.Add(item);
                                }
                                this.TotalPages1 = message.PageCount;
                                ReadAllChecked = false;
                                SelectRead = false;
                            }
                        }
                    ));
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(ex);
                }
            }
            ).BeginInvoke(null, null);
        }
     
        /// <summary>
        /// Puts a tab into the loading state: the offline panel is collapsed, the tab is marked
        /// busy, and the no-message flag is cleared.
        /// </summary>
        private void SetOffineHide(bool unread)
        {
            if (unread)
            {
                OffineControlVisibility = Visibility.Collapsed;
            }
            else
            {
                OffineControlVisibility1 = Visibility.Collapsed;
            }
            SetBusy(unread, true);
            SetShowNoMessage(unread, false);
        }
        private void SetShowNoMessage(bool unread, bool show)
        {
            if (unread)
            {
                ShowNoMessage = show;
            }
            else
            {
                ShowNoMessage1 = show;
            }
        }
        /// <summary>
        /// Decides how a failed load is presented, on the UI thread.
        /// </summary>
        private void SetOffineVisible(bool unread, bool showMessage = true)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (unread)
                {
                    // A tab that has loaded before keeps its stale list, sets the no-message flag
                    // and optionally shows a popup; a tab that never loaded shows the offline
                    // panel with the error text.
                    if (isLoadUnread)
                    {
                        ShowNoMessage = true;
                        if (showMessage)
                        {
                            ShowNeterrorMessage();
                        }
                    }
                    else
                    {
                        OffineControlNetError = ShowNetWrong();
                        OffineControlVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (isLoadRead)
                    {
                        ShowNoMessage1 = true;
                        if (showMessage)
                        {
                            ShowNeterrorMessage();
                        }
                    }
                    else
                    {
                        OffineControlNetError1 = ShowNetWrong();
                        OffineControlVisibility1 = Visibility.Visible;
                    }
                }
            }
            ));

           
        }
        private void ShowNeterrorMessage()
        {
            var netError = ShowNetWrong();
            LocalMessageBoxShow.Show("提示", netError, false);
        }
        /// <summary>
        /// These Set helpers route a value to the unread-tab property when unread is true, and to
        /// its "1" read-tab twin otherwise.
        /// </summary>
        private void SetSelectPageVisible(bool unread, Visibility visible)
        {
            if (unread)
            {
                SelectPageVisibility = visible;
            }
            else
            {
                SelectPageVisibility1 = visible;
            }
        }
        /// <summary>
        /// IsBusy and IsBusy1 raise a change only when the value actually changes, so repeated
        /// calls are cheap.
        /// </summary>
        private void SetBusy(bool unread, bool busy)
        {
            if (unread)
            {
                IsBusy = busy;
            }
            else
            {
                IsBusy1 = busy;
            }
        }
        private void SetMessageCount(bool unread, int count)
        {
            if (unread)
            {
                UnreadCount = count;
            }
            else
            {
                ReadCount = count;
            }
        }
        /// <summary>
        /// Empties the tab's collection synchronously on the UI thread through Invoke.
        /// </summary>
        private void MessagelistClear(bool unread)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
               {
                   if (unread)
                   {
                       UnReadNoticeModels.Clear();
                   }
                   else
                   {
                       ReadNoticeModels.Clear();
                   }
               }
           ));

        }
        /// <summary>
        /// Requests one page from the server; the anonymous object supplies the request fields,
        /// together with the arguments false, 10000 and "post" passed to ModelFactory.
        /// </summary>
        private MessageListXmlModel GetMessage(int page, bool unread, string key = "")
        {
            try
            {
                // PageSize is fixed at 8, and IsRead is sent as 1 when unread is true and as 0
                // otherwise, exactly as coded.
                var url = new { Page = page, PageSize = 8, IsRead = unread ? 1 : 0, Key = key };
                return ModelFactory<MessageListXmlModel>.GetModel(url, false, 10000, "post");
            }
            catch(Exception ex)
            {
                Logger.Log.Error(ex);
                // An exception is logged and replaced by a default model, so that RefreshData's
                // Succ check decides how the result is handled.
                return new MessageListXmlModel();
            }
            
        }

        //异步标记为已读
        public void MessageSetReadAnsy(string messageID, bool showMessage)
        {
            // Runs MessageOperate with action type 1 on a thread-pool delegate and forces an
            // unread-tab refresh.
            new Action(() =>
            {
                MessageOperate(messageID, 1, showMessage,true);
            }
            ).BeginInvoke(null, null);
        }

        public void MessageSetRead(string messageID, bool showMessage)
        {
            MessageOperate(messageID, 1, showMessage);
        }
        private void MessageDelete(string messageID)
        {
            MessageOperate(messageID, 2, true);
        }
        private void MessageSetReadAll()
        {
            MessageOperate("", 3, true);
        }
        /// <summary>
        /// Common path for server actions. The callers pass type 1 from the mark-read methods, 2
        /// from delete, and 3 from mark-all with an empty ID list. The outcome is either a refresh
        /// of the affected tab or an error popup, depending on showMessage.
        /// </summary>
        private void MessageOperate(string messageID, int type, bool showMessage = true, bool refreshUnread=false)
        {
            try
            {
                // SubjectID and sectionType come from CoursewareEditorApp and are sent with every
                // action.
                var req = new { MessageIDs = messageID, ActionType = type, SubjectID = CoursewareEditorApp.SubjectID, sectionType= CoursewareEditorApp.Section };

                // The active tab, its page and its key are captured before the blocking request,
                // so the refresh targets the view that was showing when the action began.
                var unread = UnreadChecked;
                var page = unread ? CurrentPageUnread : CurrentPageRead;
                var key = unread ? KeyUnread : KeyRead;
                // Same sequence idea as RefreshData: if a newer operation on this tab starts while
                // this request is pending, this one returns without refreshing or reporting.
                var index = unread ? (++indexUnreadCallback) : (++indexReadCallback);
                var result = ModelFactory<MessageOperateXmlModel>.GetModel(req, false, 10000, "post");
                var curIndex = unread ? indexUnreadCallback : indexReadCallback;

                if (index < curIndex)
                {
                    return;
                }
                if (result.Succ)
                {
                    // On success the unread tab reloads when it was active or when refreshUnread
                    // was requested; Start signals the gate first. The popup on a failed reload
                    // appears only if the unread tab is active.
                    if (refreshUnread || unread)
                    {
                        Start();
                        RefreshData(currentPageUnread, true, KeyUnread, unread);
                    }
                    // When the read tab was active, it reloads as well; after an asynchronous
                    // preview-read on that tab, both tabs are refreshed.
                    if (!unread)
                    {
                        RefreshData(currentPageRead, false, KeyRead, true);
                    }
                }
                else
                {
                    // A failed response shows the connection-specific error only if showMessage is
                    // set; the asynchronous mark-read passes false and stays silent.
                    if (showMessage)
                    {
                        var netError = ShowNetWrong();
                        LocalMessageBoxShow.Show("提示", netError, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                if (showMessage)
                {
                    var netError = ShowNetWrong();
                    LocalMessageBoxShow.Show("提示", netError, false);
                }
            }
        }
        private static int readMessageInterval = 0;
        /// <summary>
        /// Read lazily from appSettings "ReadMessageInterval". A missing, unparsable, zero or
        /// negative value falls back to 30, and once positive the value is cached for all later
        /// reads.
        /// </summary>
        private static int ReadMessageInterval
        {
            get
            {
                if (readMessageInterval > 0)
                {
                    return readMessageInterval;
                }
                try
                {
                    // int.Parse throws on a missing or non-numeric setting; that failure is only
                    // logged, and the fallback below takes over.
                    readMessageInterval = int.Parse(ConfigurationManager.AppSettings["ReadMessageInterval"]);
                }
                catch
                {
                    Logger.Log.Info("读readMessageInterval节点数值失败");
                }
                if (readMessageInterval <= 0)
                {
                    readMessageInterval = 30;
                }

                return readMessageInterval;
            }
        }
        private static int otherReadMessageInterval = 0;
        /// <summary>
        /// Same lazy pattern for "OtherReadMessageInterval", with a fallback of 3.
        /// </summary>
        private static int OtherReadMessageInterval
        {
            get
            {
                if (otherReadMessageInterval > 0)
                {
                    return otherReadMessageInterval;
                }
                try
                {
                    otherReadMessageInterval = int.Parse(ConfigurationManager.AppSettings["OtherReadMessageInterval"]);
                }
                catch
                {
                    Logger.Log.Info("读otherReadMessageInterval节点数值失败");
                }
                if (otherReadMessageInterval <= 0)
                {
                    otherReadMessageInterval = 3;
                }
                return otherReadMessageInterval;
            }
        }
        /// <summary>
        /// The path of the last-seen message file in the application's base directory, shared by
        /// every instance.
        /// </summary>
        private static string file = AppDomain.CurrentDomain.BaseDirectory + "MessageData";
        private void SaveLastMessage()
        {
            try
            {
                using (var sw = new StreamWriter(file, false))
                {
                    // Overwrites the file with one line such as "42|2020-01-02 08:30:00", which is
                    // the format that ReadLastMessage parses.
                    sw.Write("{0}|{1}", lastID, lastTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("保存消息ID失败", ex);
            }
        }
        /// <summary>
        /// Process-wide last-seen marker used by CheckIsNewMessage; it is static, so it survives
        /// the instance swap in Stop.
        /// </summary>
        private static string lastID = "";
        private static DateTime lastTime = DateTime.MinValue;
        private void ReadLastMessage()
        {
            // The file is loaded only while lastID is still empty, so values already held in
            // memory take precedence over the file.
            if (!string.IsNullOrEmpty(lastID))
            {
                return;
            }
            try
            {
                if (File.Exists(file))
                {
                    using (var sr = new StreamReader(file))
                    {
                        string str = sr.ReadLine();
                        lastID = str.Split('|')[0];
                        // The time must match "yyyy-MM-dd HH:mm:ss" exactly; a missing "|" or a
                        // bad format throws and goes to the catch below.
                        lastTime = DateTime.ParseExact(str.Split('|')[1], "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
                        sr.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any read error the marker is reset to ID "0" and MinValue, and the file is
                // deleted; errors from the delete itself are ignored.
                lastID = "0";
                lastTime = DateTime.MinValue;
                Logger.Log.Error("读上次的消息ID失败", ex);
                try
                {
                    File.Delete(file);
                }
                catch { }
            }
        }
        #endregion


        private string _OffineControlNetError = "";
        /// <summary>
        /// 获取远程连接无法获取数据的错误信息
        /// </summary>
        public string OffineControlNetError
        {
            get { return _OffineControlNetError; }
            set
            {
                _OffineControlNetError = value;
                OnPropertyChanged("OffineControlNetError");
            }
        }
        private string _OffineControlNetError1 = "";
        /// <summary>
        /// 获取远程连接无法获取数据的错误信息
        /// </summary>
        public string OffineControlNetError1
        {
            get { return _OffineControlNetError1; }
            set
            {
                _OffineControlNetError1 = value;
                OnPropertyChanged("OffineControlNetError1");
            }
        }

        private System.Windows.Visibility _OffineControlVisibility = System.Windows.Visibility.Hidden;
        /// <summary>
        /// Showing the offline panel also hides the page selector, so the two never appear together
        /// on the unread tab.
        /// </summary>
        public System.Windows.Visibility OffineControlVisibility
        {
            get { return _OffineControlVisibility; }
            set
            {
                // Only Visible triggers this; collapsing the panel leaves SelectPageVisibility
                // unchanged.
                if (value == Visibility.Visible)
                {
                    SelectPageVisibility = Visibility.Hidden;
                }
                _OffineControlVisibility = value;
                OnPropertyChanged("OffineControlVisibility");
            }
        }
        private System.Windows.Visibility _OffineControlVisibility1 = System.Windows.Visibility.Hidden;

        public System.Windows.Visibility OffineControlVisibility1
        {
            get { return _OffineControlVisibility1; }
            set
            {
                if (value == Visibility.Visible)
                {
                    SelectPageVisibility1 = Visibility.Hidden;
                }
                _OffineControlVisibility1 = value;
                OnPropertyChanged("OffineControlVisibility1");
            }
        }
        /// <summary>
        /// 错误原因
        /// </summary>
        /// <returns></returns>
        public static string ShowNetWrong()
        {
            // Chooses the message from the current connection state: the server-failure text when
            // the network is up, and the network-settings text when it is down.
            return ShowNetWrong(IsNetWorking.IsConectNet);
        }
        /// <summary>
        /// Exposed privately so that ShowNetMessage can force the offline wording without checking
        /// the network again.
        /// </summary>
        private static string ShowNetWrong(bool isConectNet)
        {
            if (isConectNet)
            {
                return "服务器连接失败，请重试或联系在线客服！";
            }
            else
            {
                return "网络连接失败，请检查网络设置！";
            }
        }

        /// <summary>
        /// 是否正在加载
        /// </summary>
        bool isbusy = false;
        bool isbusy1 = false;
        /// <summary>
        /// Loading indicator for the unread tab; IsBusy1 is the read-tab counterpart, and both are
        /// set by SetBusy.
        /// </summary>
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                // The equality guard avoids raising PropertyChanged when RefreshData sets the same
                // state twice in a row.
                if (isbusy != value)
                {
                    isbusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }
        public bool IsBusy1
        {
            get { return isbusy1; }
            set
            {
                if (isbusy1 != value)
                {
                    isbusy1 = value;
                    OnPropertyChanged("IsBusy1");
                }
            }
        }

        private bool _ShowNoMessage = false;
        /// <summary>
        /// 是否显示没新消息了
        /// </summary>
        public bool ShowNoMessage
        {
            get { return _ShowNoMessage; }
            set
            {
                _ShowNoMessage = value;
                OnPropertyChanged("ShowNoMessage");
            }
        }
        private bool _ShowNoMessage1 = false;
        public bool ShowNoMessage1
        {
            get { return _ShowNoMessage1; }
            set
            {
                _ShowNoMessage1 = value;
                OnPropertyChanged("ShowNoMessage1");
            }
        }
    }
}
