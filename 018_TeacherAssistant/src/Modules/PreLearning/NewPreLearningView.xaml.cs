/*
 * Code-behind for a window that creates or edits a guided-learning item (PLearning) for a teaching
 * chapter. One constructor sets up new mode and the other sets up edit mode. Both bind a
 * NewPreLearningViewModel as DataContext, hand it the embedded browser, and wire the same title,
 * task, paging and browser-load handlers. The user picks resources from the my, shared or classic
 * lists, filters them with the search box, and drags them into the item's resource list. Save and
 * Push validate the model, then pass it to the plain callbacks or, when the micro-lesson panel is
 * shown, to the micro-lesson callbacks together with the current chapter. Most interactions queue
 * a message code whose value depends on isNew, and closing the window detaches handlers and
 * disposes the browser.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Quanevel.Common.Controls;
using TeacherAssistant.Models.PreLearning;
using System.Windows.Threading;
using TeacherAssistant.Services;
using System.IO;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.Business;
using TeacherAssistant.Models;
using Quanevel.Common.NetTask;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Core;
using TeacherAssistant.Modules.PreResource;
using Quanevel.Common.ManageMyResource;
using Xilium.CefGlue.WPF;
namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// NewPreLearningView.xaml 的交互逻辑
    /// </summary>
    public partial class NewPreLearningView : ShellWindow
    {
        /// <summary>
        /// 外部注册新建成功事件
        /// </summary>
        public event Action<PLearning> SaveEvent
        {
            // The public event exposes only add and remove; the delegate itself lives in
            // _CallBack, so Save_Click can null-check and invoke it directly.
            add { _CallBack += value; }
            remove { _CallBack -= value; }
        }
        /// <summary>
        /// 推送事件
        /// </summary>
        public Action<PLearning, Action> PushEvent;
        /// <summary>
        /// 推送微课事件
        /// </summary>
        public Action<PLearning, System.Action, TeachingChapter> PushWeikeEvent;

        /// <summary>
        /// Receives the model from Save_Click when the micro-lesson panel is not shown; if nobody
        /// subscribed, saving just closes the window.
        /// </summary>
        private Action<PLearning> _CallBack;
        /// <summary>
        /// 外部注册编辑成功事件
        /// </summary>
        public event Action<PLearning, TeachingChapter> SaveWeikeEvent
        {
            // Same pattern as SaveEvent, but backed by _WeikeCallBack.
            add { _WeikeCallBack += value; }
            remove { _WeikeCallBack -= value; }
        }

        /// <summary>
        /// Invoked by Save_Click with the model and ViewModule.CurrentChapter when IsWeikeShow is
        /// true, in place of _CallBack.
        /// </summary>
        private Action<PLearning, TeachingChapter> _WeikeCallBack;

        /// <summary>
        /// 查询字符串
        /// </summary>
        private string _queryString = "";
        /// <summary>
        /// Search text used by GetNetworkResource. SearchButton_Click stores the trimmed box text
        /// here and ClearButton_Click resets it, so it can differ from the box until a search runs.
        /// </summary>
        public string QueryString
        {
            get { return _queryString; }
            set { _queryString = value; }
        }

        /// <summary>
        /// 是否是新建导学（否，即为编辑导学）
        /// </summary>
        private bool isNew = false;
        /// <summary>
        /// Set true only by the new-mode constructor; each handler below uses it to choose between
        /// its new-mode and edit-mode codes.
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
        }


        /// <summary>
        /// 视图模式
        /// </summary>
        public NewPreLearningViewModel ViewModule;

        //本章
        TeachingChapter tc;

        /// <summary>
        /// 新建模式的初始化
        /// </summary>
        /// <param name="tc"></param>
        public NewPreLearningView(TeachingChapter tc)
        {
            // InitializeComponent must run first so that browser, gd, EditableTtile and the other
            // named elements exist before they are handed to the view model or subscribed.
            InitializeComponent();
            this.ViewModule = new NewPreLearningViewModel(tc);

            this.ViewModule.Browser = this.browser;

            this.DataContext = this.ViewModule;

            this.tc = tc;
            isNew = true;

            // The gd control gets the chapter, and its backToResource callback is routed to
            // BackToResource, which switches back to the resource list.
            this.gd.tc = tc;
            this.gd.backToResource += BackToResource;

            this.EditableTtile.TextChanged += EditableTtile_TextChanged;
            this.learnTask.PreviewMouseLeftButtonDown += learnTask_MouseLeftButtonDown;
            this.pageNavi.PageClicked += pageNavi_PageClicked;
            // New mode cleans up in NewPreLearningView_Closed, which also releases the gd
            // control's preview and upload task; edit mode uses EditLearningView_Closed instead.
            this.Closed += NewPreLearningView_Closed;
            this.browser.LoadEnd += browser_LoadEnd;
        }

        /// <summary>
        /// Container size captured on a browser load; zero means not yet measured, and
        /// browser_LoadEnd retries on later loads until both values are non-zero.
        /// </summary>
        double baseHeight = 0;
        double baseWidth = 0;
        /// <summary>
        /// 编辑模式的初始化
        /// </summary>
        /// <param name="model"></param>
        public NewPreLearningView(PLearning model, TeacherAssistant.Models.TeachingChapter tc)
        {
            InitializeComponent();
            // Edit mode hides EnterWeike and passes both the existing model and the chapter to the
            // view model.
            this.EnterWeike.Visibility = Visibility.Collapsed;
            this.ViewModule = new NewPreLearningViewModel(model, tc);
            this.ViewModule.Browser = this.browser;
            this.DataContext = this.ViewModule;

            isNew = false;

            this.gd.tc = tc;
            this.gd.backToResource += BackToResource;

            this.EditableTtile.TextChanged += EditableTtile_TextChanged;
            this.learnTask.PreviewMouseLeftButtonDown += learnTask_MouseLeftButtonDown;
            this.pageNavi.PageClicked += pageNavi_PageClicked;

            //如果关闭了，且是以取消的方式关闭，则执行取消用户行为的处理
            this.Closed += EditLearningView_Closed;
            this.browser.LoadEnd += browser_LoadEnd;
            // Once the window has loaded, edit mode asks the view model for my resources with the
            // chapter, the current format and an empty search string; the new-mode constructor
            // makes no such call.
            this.Loaded += (s, d) =>
            {
                ViewModule.QuerMyResource(ViewModule.ChapterId, ViewModule.ResFormat, "");
            };
        }

        /// <summary>
        /// 关闭新建导学视图时调用
        /// </summary>
        private void NewPreLearningView_Closed(object sender, EventArgs e)
        {           
            // Any exception from these steps is caught and ignored, and the steps after the one
            // that threw do not run.
            try
            {
                // Detaches this window's handlers and the gd control's handlers from its title box
                // and upload task before those objects are released.
                this.Closed -= NewPreLearningView_Closed;
                this.EditableTtile.TextChanged -= EditableTtile_TextChanged;
                this.gd.weikeTitle.TextChanged -= this.gd.weikeTitle_TextChanged;
                this.gd.vm.WeikeRes.NetTask.Completed -= this.gd.NetTask_Completed;
                this.gd.vm.WeikeRes.NetTask.StateChanged -= this.gd.NetTask_StateChanged;
                this.pageNavi.PageClicked -= pageNavi_PageClicked;
                // In new mode this code is queued on every close, whatever DialogResult is, unlike
                // the edit-mode close handler.
                MessageQueueManage.MessageQueue("KQDX-PC101");
                RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
                this.gd.previewControl.Dispose();
                // The task and resource are cleared only after the unsubscribes above, because
                // those lines read WeikeRes.NetTask and would fail once it is null.
                this.gd.vm.WeikeRes.NetTask = null;
                this.gd.vm.WeikeRes.Res = null;

                // The LoadEnd handler is removed before the browser is disposed, so no resize is
                // posted for a disposed control.
                if (this.browser != null)
                {
                    this.browser.LoadEnd -= browser_LoadEnd;
                    this.browser.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 编辑导学标题改变
        /// </summary>
        void EditableTtile_TextChanged(object sender, TextChangeEventArgs e)
        {
            // Each title edit queues one code: the first for new mode, the second for edit mode.
            if (isNew)
            {
                MessageQueueManage.MessageQueue("KQDX-PC032");
            }
            else
            {
                MessageQueueManage.MessageQueue("KQDX-PC102");
            }
        }

        /// <summary>
        /// 编辑导学的导学任务改变时
        /// </summary>
        void learnTask_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hooked to PreviewMouseLeftButtonDown, so a code is queued on every left press in the
            // task box, before the box handles it, and not only when its text changes.
            if (isNew)
            {
                MessageQueueManage.MessageQueue("KQDX-PC033");
            }
            else
            {
                MessageQueueManage.MessageQueue("KQDX-PC103");
            }
        }

        /// <summary>
        /// 翻页
        /// </summary>
        void pageNavi_PageClicked()
        {
            // Queues a paging code for whichever resource list is showing, checked in the order
            // my, shared, classic; if none of the three flags is set, nothing is queued.
            if (isNew)
            {
                if (ViewModule.ShowMyResource)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC039");
                }
                else if (ViewModule.ShowSharedResource)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC042");
                }
                else if (ViewModule.ShowClassicResource)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC045");
                }
            }
            else
            {
                if (ViewModule.ShowMyResource)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC109");
                }
                else if (ViewModule.ShowSharedResource)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC112");
                }
                else if (ViewModule.ShowClassicResource)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC115");
                }
            }
        }

        /// <summary>
        /// 由编辑导学界面关闭导致的用户行为埋点
        /// </summary>
        void EditLearningView_Closed(object sender, EventArgs e)
        {
            //如果不是以保存或推送的方式关闭，则执行取消用户行为的处理
            if (this.DialogResult != true)
            {
                // Reached when DialogResult is still null or false, that is, when neither
                // Save_Click nor a push callback closed the window.
                if (isNew)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC055");
                }
                else
                {
                    MessageQueueManage.MessageQueue("KQDX-PC125");
                }
            }

            // Unlike the new-mode handler, this one leaves the gd control's handlers and preview
            // alone and disposes only the browser.
            if (this.browser != null)
            {
                this.browser.LoadEnd -= browser_LoadEnd;
                this.browser.Dispose();
            }
            
        }

        /// <summary>
        /// 保存
        /// </summary>
        void Save_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions from validation or from subscriber callbacks are logged and swallowed,
            // which leaves the window open.
            try
            {
                // When offline, App.ShowUnOnlineSb is shown and nothing is validated or saved.
                if (App.IsOnline)
                {
                    if (isNew)
                    {
                        // The save code is queued before validation, so it is sent even when a
                        // check below rejects the save.
                        MessageQueueManage.MessageQueue("KQDX-PC053");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC123");
                    }
                    // Content that is null, empty or only whitespace is rejected. For example, "
                    // " trims to "", the message is shown and the window stays open.
                    if (string.IsNullOrEmpty(ViewModule.Model.Content) || string.IsNullOrEmpty(ViewModule.Model.Content.Trim()))
                    {
                        Msg.ShowInfo("学习任务不能为空！");
                        return;
                    }
                    // A model with NeedAnswer other than "0" and AnswerType "5" must carry at
                    // least one CheckList entry; a null or empty list stops the save.
                    if (ViewModule.Model.NeedAnswer != "0" && ViewModule.Model.AnswerType == "5"
                                && (ViewModule.Model.CheckList == null || ViewModule.Model.CheckList.Count < 1))
                    {
                        Msg.ShowInfo("习题不能为空！");
                        return;
                    }
                    if (ViewModule.IsWeikeShow)
                    {
                        // Compares the display name with the file name of the stored path. For
                        // example, FileName C:\rec\a.mp4 gives a.mp4, so a ResourceName of b.mp4
                        // counts as a rename and calls UpdateTitle when Res is set.
                        string fileName = System.IO.Path.GetFileName(gd.vm.WeikeRes.FileName);
                        if (gd.vm.WeikeRes.ResourceName != fileName)
                        {
                            if (gd.vm.WeikeRes.Res != null)
                            {
                                // UpdateTitle works in the background, so the callback and Close
                                // below do not wait for the rename to finish.
                                UpdateTitle(gd.vm.WeikeRes);
                            }
                        }
                        if (_WeikeCallBack != null)
                        {
                            _WeikeCallBack(ViewModule.Model, ViewModule.CurrentChapter);
                        }
                    }
                    else
                    {
                        if (_CallBack != null)
                        {
                            _CallBack(ViewModule.Model);
                        }
                    }

                    // A DialogResult of true marks a save-or-push close, which
                    // EditLearningView_Closed checks before queuing its cancel code.
                    this.DialogResult = true;
                    this.Close();
            }
            else
            {
                App.ShowUnOnlineSb();
            }
            }
            catch (Exception ex)
            {
                Log.Error(ex); 
            }
        }

        /// <summary>
        /// 推送
        /// </summary>
        void Push_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same online check, codes and validation as Save_Click, but leaves closing
            // to the subscriber: the window closes only when the push handler calls the Action it
            // is given.
            try
            {
                if (App.IsOnline)
                {
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC052");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC122");
                    }
                    if (string.IsNullOrEmpty(ViewModule.Model.Content) || string.IsNullOrEmpty(ViewModule.Model.Content.Trim()))
                    {
                        Msg.ShowInfo("学习任务不能为空！");
                        return;
                    }
                    if (ViewModule.Model.NeedAnswer != "0" && ViewModule.Model.AnswerType == "5"
                                && (ViewModule.Model.CheckList == null || ViewModule.Model.CheckList.Count < 1))
                    {
                        Msg.ShowInfo("习题不能为空！");
                        return;
                    }
                    if (ViewModule.IsWeikeShow)
                    {
                        string fileName = System.IO.Path.GetFileName(gd.vm.WeikeRes.FileName);
                        if (gd.vm.WeikeRes.ResourceName != fileName)
                        {
                            if (gd.vm.WeikeRes.Res != null)
                            {
                                UpdateTitle(gd.vm.WeikeRes);
                            }
                        }
                        // With no subscriber, nothing happens after validation and the window
                        // stays open.
                        if (PushWeikeEvent != null)
                        {
                            // The lambda sets DialogResult and closes this window; the subscriber
                            // decides when, or whether, to call it.
                            PushWeikeEvent(ViewModule.Model, () =>
                            {
                                this.DialogResult = true;
                                this.Close();

                            }, ViewModule.CurrentChapter);
                        }
                    }
                    else
                    {
                        if (PushEvent != null)
                        {
                            PushEvent(ViewModule.Model, () =>
                            {
                                this.DialogResult = true;
                                this.Close();
                            });
                        }
                    }
           
                }
                 else
                    {
                        App.ShowUnOnlineSb();
                    }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 用户在文本分页器中改变页面
        /// </summary>
        /// <param name="obj"></param>
        private void txtPager_PageChanged_1(int obj)
        {
            // Passes the page chosen in the text pager straight to the view model, which owns
            // paging.
            ViewModule.PageIndex = obj;
        }

        /// <summary>
        /// 切换资源的资源类型
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The format comes from the button's Tag. The view model reloads only when the format
            // differs from ResFormat, but the search box is cleared either way.
            RadioButton rb = sender as RadioButton;
            string tag = rb.Tag.ToString();

            if (tag != ViewModule.ResFormat)
            {
                ViewModule.ResFormat = tag;
                ViewModule.SwitchResFormat();
            }
            // Clearing also resets QueryString, so later requests run with an empty query until a
            // new search.
            this.ClearButton_Click(null, null);
        }

        /// <summary>
        /// Clears the search box and QueryString whenever a bound radio button becomes checked.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            string tag = rb.Tag.ToString();
            this.ClearButton_Click(null, null);
        }

        /// <summary>
        /// 切换资源
        /// </summary>
        private void SwitchResource(object sender, RoutedEventArgs e)
        {
            // Queues a code for the resource tab whose Tag is "0", "1" or "2"; any other tag
            // queues nothing, and this handler changes no view model state.
            RadioButton rb = sender as RadioButton;
            string tag = rb.Tag.ToString();
            switch (tag)
            {
                case "0":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC034");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC104");
                    }
                    break;
                case "1":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC035");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC105");
                    }
                    break;
                case "2":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC036");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC106");
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 搜索框TEXTBOX文本发生变化时，当文本为空时，隐藏清除按钮，当文本不为空时，显示清除按钮
        /// </summary>
        private void tbxQueryString_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Compares against string.Empty without trimming, so a box holding only spaces still
            // shows the clear button.
            string str = tbxQueryString.Text;
            if (str == string.Empty)
            {
                btnClear.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnClear.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 搜索资源
        /// </summary>
        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // The trimmed text becomes QueryString; empty or whitespace input becomes "", and
            // GetNetworkResource runs in every case.
            string str = tbxQueryString.Text.Trim();
            if (string.IsNullOrEmpty(str))
            {
                QueryString = "";
            }
            else
            {
                QueryString = str;
            }
            GetNetworkResource();
        }

        /// <summary>
        /// 根据当前是我的资源、共享资源、精品资源请求资源
        /// </summary>
        public void GetNetworkResource()
        {
            // Queries the list whose Show flag is set, checked in the order my, shared, classic.
            // Classic resources take no format, and if no flag is set no request is made.
            if (ViewModule.ShowMyResource)
            {
                ViewModule.QuerMyResource(ViewModule.ChapterId, ViewModule.ResFormat, QueryString);
            }
            else if (ViewModule.ShowSharedResource)
            {
                ViewModule.QuerSharedResource(ViewModule.ChapterId, ViewModule.ResFormat, QueryString);
            }
            else if (ViewModule.ShowClassicResource)
            {
                ViewModule.QuerClassicResource(ViewModule.ChapterId, QueryString);
            }
        }

        /// <summary>
        /// 清除搜索框的文本
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            // Resets the box, the stored QueryString and the clear button without re-running the
            // query; callers pass null arguments because neither is read.
            tbxQueryString.Text = "";
            QueryString = "";
            btnClear.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 按下回车触发搜索
        /// </summary>
        private void tbxQueryString_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The search is posted to the dispatcher rather than run inline, so it runs after
                // the current key event has finished routing.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SearchButton_Click(null, null);
                }));
            }
        }

        /// <summary>
        /// 探测字符是否溢出或为空
        /// </summary>
        private void TTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Updates the model's IsContentEmpty and IsContentTooLong flags from the task box
            // text; the flags are left alone while Model is null.
            TTextBox txb = sender as TTextBox;
            string str = txb.Text;
            if (ViewModule.Model != null)
            {
                if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(str.Trim()))
                {
                    ViewModule.Model.IsContentEmpty = true;
                }
                else
                {
                    ViewModule.Model.IsContentEmpty = false;
                }
            }
            // Length above 3999 means 4000 or more characters: 4000 sets IsContentTooLong and 3999
            // clears it.
            if (str.Length > 3999)
            {
                if (ViewModule.Model != null)
                {
                    ViewModule.Model.IsContentTooLong = true;
                }
            }
            else
            {
                if (ViewModule.Model != null)
                {
                    ViewModule.Model.IsContentTooLong = false;
                }
            }
        }

        /// <summary>
        /// 是否需要作答
        /// </summary>
        private void NeedAnswer_Click(object sender, RoutedEventArgs e)
        {
            // Raises CheckVisibility first so that bound elements re-read it after the checkbox
            // changes.
            this.ViewModule.RaisePropertyChanged("CheckVisibility");
            // Checking the box queues a code; unchecking it instead re-selects the micro-lesson or
            // resource button according to IsWeikeShow.
            if (this.cb.IsChecked == true)
            {
                if (isNew)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC047");
                }
                else
                {
                    MessageQueueManage.MessageQueue("KQDX-PC117");
                }
            }
            else
            {
                if (ViewModule.IsWeikeShow)
                {
                    this.weike.IsChecked = true;
                }
                else
                {
                    this.resource.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 资源类型切换
        /// </summary>
        private void AnswerType_Click(object sender, RoutedEventArgs e)
        {
            // The answer type is identified by the button's displayed Content text, so these cases
            // must match the XAML labels exactly; an unmatched label gets only the property
            // notification.
            this.ViewModule.RaisePropertyChanged("CheckVisibility");
            TRadioButton trb = sender as TRadioButton;
            string str = trb.Content.ToString();
            switch (str)
            {
                case "不限":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC048");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC118");
                    }
                    // Each non-exercise type re-selects the micro-lesson or resource button
                    // according to IsWeikeShow, the same way unchecking NeedAnswer does.
                    if (ViewModule.IsWeikeShow)
                    {
                        this.weike.IsChecked = true;
                    }
                    else
                    {
                        this.resource.IsChecked = true;
                    }
                    break;
                case "图片":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC049");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC119");
                    }
                    if (ViewModule.IsWeikeShow)
                    {
                        this.weike.IsChecked = true;
                    }
                    else
                    {
                        this.resource.IsChecked = true;
                    }
                    break;
                case "音频":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC050");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC120");
                    }
                    if (ViewModule.IsWeikeShow)
                    {
                        this.weike.IsChecked = true;
                    }
                    else
                    {
                        this.resource.IsChecked = true;
                    }
                    break;
                case "视频":
                    if (isNew)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC051");
                    }
                    else
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC121");
                    }
                    if (ViewModule.IsWeikeShow)
                    {
                        this.weike.IsChecked = true;
                    }
                    else
                    {
                        this.resource.IsChecked = true;
                    }
                    break;
                // The exercise case queues no code and leaves a non-empty CheckList untouched.
                case "习题":
                    //如果当前还没有习题，那么应先默认随机取6题
                    bool b = ViewModule.Model.CheckList != null && ViewModule.Model.CheckList.Count > 0;
                    if (!b)
                        ViewModule.GetRandomSixQuestions();
                    break;
                default: break;

            }


        }



        /// <summary>
        /// 滚动事件处理
        /// </summary>
        private void MyTBookListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel event and raises it on lb as MouseWheelEvent, so wheel scrolling
            // over the inner element scrolls lb; the original preview event is not marked handled.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            lb.RaiseEvent(eventArg);
        }

        /// <summary>
        /// Renames the resource on the server in the background, using the id and name captured
        /// beforehand. Only a call that succeeds and returns true goes on to UpdateLocalInfo; a
        /// false result without an error is dropped without logging.
        /// </summary>
        private void UpdateTitle(Resource rs)
        {
            var resId = rs.Res.ResId;
            string resourceName = rs.ResourceName;
            AsyncHelper.DoAsync<bool>(() =>
            {
                return PreResourceManager.Instance.UpdateResourceTitle(resId, resourceName);
            },
           e =>
           {
               if (e.Error != null || !e.Result)
               {
                   if (e.Error != null) Log.Error("微课导学录制完成界面重命名资源名称失败！", e.Error);
               }
               else
               {
                   UpdateLocalInfo(rs);
               }
           });
        }

        /// <summary>
        /// 更新本地资源管理中的资源
        /// </summary>
        /// <param name="rs"></param>
        private void UpdateLocalInfo(Resource rs)
        {
            // Runs on the application dispatcher; it looks up the full local record by resource id
            // and current user, and does nothing if none is found.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MyResourceEx res = MyResourceManager.GetFullRes(rs.ResourceId, App.User.UserId);
                if (res != null)
                {
                    string oldtmpResPath = res.ResFullPath;
                    res.ModifyTime = DateTime.Now;
                    res.CurrentUsedTime = DateTime.Now;
                    // The new path keeps the old folder and uses ResourceName as the file name;
                    // for example, D:\res\old.mp4 with the name new.mp4 becomes D:\res\new.mp4.
                    string parentPath = System.IO.Path.GetDirectoryName(res.ResFullPath);
                    string tmpResPath = System.IO.Path.Combine(parentPath, rs.ResourceName);
                    // If a different file already has that path (compared without case), the
                    // rename stops before anything is written, though ModifyTime and
                    // CurrentUsedTime have already been changed on the in-memory record.
                    if (File.Exists(tmpResPath) && !string.Equals(tmpResPath, oldtmpResPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                    res.Title = rs.ResourceName;
                    res.ResFullPath = tmpResPath;
                    // The file is moved only after the record update succeeds. WeikeRes.FileName
                    // then points to the new path, so the next Save or Push compares the name
                    // against it.
                    if (MyResourceManager.UpdateRes(res))
                    {
                        File.Move(oldtmpResPath, res.ResFullPath);
                        gd.vm.WeikeRes.FileName = res.ResFullPath;
                    }
                }
            }));
        }

        /// <summary>
        /// Marking the feedback handled stops the window from being pushed when a touch pan reaches
        /// the end of the scroll viewer.
        /// </summary>
        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // The first load that finds a measured container records its size, and each load then
            // sets the container to that base size times App.Rate; for example, 800 by 600 with
            // Rate 1.25 becomes 1000 by 750.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Measuring only while a base value is zero keeps repeated loads from compounding
                // the scale, because later loads multiply the stored size, not the scaled one.
                if ((baseHeight == 0) || (baseWidth == 0))
                {
                    baseHeight = this.browserContainer.ActualHeight;
                    baseWidth = this.browserContainer.ActualWidth;
                }

                if ((baseHeight != 0) && (baseWidth != 0))
                {
                    this.browserContainer.Width = baseWidth * App.Rate;
                    this.browserContainer.Height = baseHeight * App.Rate;
                }
            }));
        }

        /// <summary>
        /// 保存界面添加文档开始拖动
        /// </summary>
        private void Resource_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is down. A resource already marked IsAdded
            // shows the No cursor instead, which OnPreviewMouseUp and OnMouseMove later reset to
            // Arrow.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Resource res = (sender as Border).DataContext as Resource;
                if (res.IsAdded)
                {
                    e.Handled = true;
                    this.Cursor = Cursors.No;
                }
                else
                {
                    // The payload goes under the "Object" format, which Resource_Drop looks for;
                    // DoDragDrop blocks until the drag ends.
                    DataObject obj = new DataObject("Object", (sender as Border).DataContext as Resource);
                    DragDrop.DoDragDrop(this, obj, DragDropEffects.Move);
                    e.Handled = true;
                }
            }



        }

        /// <summary>
        /// 保存界面添加文档的文档拖动结束
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            this.Cursor = Cursors.Arrow;
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Released)
            {
                this.Cursor = Cursors.Arrow;
            }
        }


        /// <summary>
        /// 保存界面添加文档 文档拖放进入
        /// </summary>
        private void Resource_Drop(object sender, DragEventArgs e)
        {
            IDataObject ob = e.Data;
            if (ob.GetDataPresent("Object"))
            {
                Resource obj = ob.GetData("Object") as Resource;
                // The list holds at most nine resources: with nine already in ResourceList, the
                // drop sets IsErroShow and adds nothing.
                if (ViewModule.Model.ResourceList.Count >= 9)
                {
                    ViewModule.IsErroShow = true;
                    return;
                }
                // Shared and classic resources get their Fid copied into ResourceUrl before being
                // added; resources from the my list keep their URL.
                if (ViewModule.ShowClassicResource || ViewModule.ShowSharedResource)
                {
                    obj.ResourceUrl = obj.Fid;
                }
                ViewModule.Model.ResourceList.Add(obj);
                // Marks the matching NetResource entry as added, so Resource_MouseMove refuses to
                // drag it again.
                ViewModule.NetResource.Where(r => r.ResourceId == obj.ResourceId).First().IsAdded = true;
                // Both collections are changed in place, so explicit notifications make their
                // bindings refresh.
                ViewModule.RaisePropertyChanged("NetResource");
                ViewModule.RaisePropertyChanged("Model");
            }
        }

        /// <summary>
        /// 新建导学如果在微课界面点击了我的资源中的返回，返回到我的资源界面
        /// </summary>
        private void BackToResource()
        {
            // Called through gd's backToResource; re-checks the resource button and hides the
            // micro-lesson panel.
            if (ViewModule != null)
            {
                this.resource.IsChecked = true;
                ViewModule.IsWeikeShow = false;
            }
        }
    }
}
