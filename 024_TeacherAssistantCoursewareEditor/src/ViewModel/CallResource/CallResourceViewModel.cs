/*
 * Turns resource lists into NetworkResourceModel items that a list binds to, and places chosen
 * resources onto the current page of a courseware editor. Lists come from network callbacks
 * (xmltoModel_ResultModel) or from local resource records (InitBindDataEx), along with paging
 * counts and loading flags. A resource reaches the page by preview, by download button, or by
 * drag. In a drag, PreviewMouseButton subscribes DropItem to the canvas and arms isMove. MouseMove
 * starts the drag, DropItem stores the drop point, and DownloadFileNoLog builds a NetworkTempCtrl
 * designer item there and unsubscribes DropItem. When a download ends, control_DownLoadEnded may
 * copy the file into the local resource store and wires full-screen handlers for flash and video
 * players.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.CallResource;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CallResource;
using System.Linq;
using System.Windows.Documents;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PageManager;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.CoursewareEditor.DAL;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.View;
using Quanevel.Common.Network;
using Newtonsoft.Json.Linq;
using System.Configuration;
using System.IO;
using TeacherAssistant.CoursewareEditor.SubjectTools;
using System.Windows.Media;
using System.Globalization;

using Courseware = TeacherAssistant.CoursewareEditor.PageManager.Courseware;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.ViewModel.CallResource
{
    /// <summary>
    /// Each bindable property setter stores its value and then calls Notify with the property's own
    /// name, so the bound view reads the new value.
    /// </summary>
    public class CallResourceViewModel : ObservableObject
    {
        /// <summary>
        /// The grade and volume filters start at the two constants below.
        /// </summary>
        private string _CurrentGrade = CallResourceViewModel.AllGrade;
        private string _CurrentVolume = CallResourceViewModel.AllVolume;

        private const string AllGrade = "所有年级";
        private const string AllVolume = "所有册";

        /// <summary>
        /// Courseware whose CurrentPage.DesingerCanvas receives every dragged or downloaded item.
        /// It is assigned once, in the constructor, and read again whenever a page operation runs,
        /// so it always targets whichever page is current at that moment.
        /// </summary>
        private TeacherAssistant.CoursewareEditor.PageManager.Courseware Course;

        /// <summary>
        /// Holds the resource most recently passed to DownloadFileNoLog. Each call overwrites it.
        /// </summary>
        private NetworkResourceModel netResModel;

        /// <summary>
        /// The setter below replaces this instance instead of changing it, so code that keeps a
        /// reference to an older collection will not see later lists.
        /// </summary>
        private ObservableCollection<NetworkResourceModel> _NetworkResources = new ObservableCollection<NetworkResourceModel>();
        /// <summary>
        /// Copied into ChapterId of every item that InitBindData builds. It must be set before that
        /// callback arrives.
        /// </summary>
        public string CurrentChapterId { get; set; }
        /// <summary>
        /// 节点下的图片,视频,音频
        /// </summary>
        public ObservableCollection<NetworkResourceModel> NetworkResources
        {
            get
            {

                return _NetworkResources;
            }
            // Puts items whose red point is Visible first and all other items after them, keeping
            // the original order inside each group. For example, [A hidden, B visible, C hidden, D
            // visible] becomes [B, D, A, C]. A null value throws in the foreach.
            set
            {
                List<NetworkResourceModel> models = new List<NetworkResourceModel>();
                List<NetworkResourceModel> models2 = new List<NetworkResourceModel>();
                foreach (var item in value)
                {
                    if(item.RscRedPointVisibile == Visibility.Visible)
                    {
                        models.Add(item);
                    }
                    else
                    {
                        models2.Add(item);
                    }
                }
                models.AddRange(models2);
                // A new collection is created and Notify is raised, so the view rebinds to the
                // reordered list.
                _NetworkResources = new ObservableCollection<NetworkResourceModel>(models);
                Notify("NetworkResources");
            }
        }

        /// <summary>
        /// Raw item count from the server, as stored by GetPagesFromCount. Total holds the page
        /// count derived from it.
        /// </summary>
        private int totalCount;

        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; Notify("TotalCount"); }
        }

        private Visibility _RsConstructVisible = Visibility.Collapsed;
        public Visibility RsConstructVisible
        {
            get { return _RsConstructVisible; }
            set
            {
                _RsConstructVisible = value;
                Notify("RsConstructVisible");
            }
        }

        private Visibility _ComingSoonVisible = Visibility.Collapsed;
        public Visibility ComingSoonVisible
        {
            get { return _ComingSoonVisible; }
            set
            {
                _ComingSoonVisible = value;
                Notify("ComingSoonVisible");
            }
        }

        private Uri _ComingSoonImage;
        public Uri ComingSoonImage
        {
            get { return _ComingSoonImage; }
            set
            {
                _ComingSoonImage = value;
                Notify("ComingSoonImage");
            }
        }

        private double _ComingSoonImageWidth;
        public double ComingSoonImageWidth
        {
            get { return _ComingSoonImageWidth; }
            set
            {
                _ComingSoonImageWidth = value;
                Notify("ComingSoonImageWidth");
            }
        }


        private double _ComingSoonImageHeight;
        public double ComingSoonImageHeight
        {
            get { return _ComingSoonImageHeight; }
            set
            {
                _ComingSoonImageHeight = value;
                Notify("ComingSoonImageHeight");
            }
        }

        private string _ComingSoonText1;
        public string ComingSoonText1
        {
            get { return _ComingSoonText1; }
            set
            {
                _ComingSoonText1 = value;
                Notify("ComingSoonText1");
            }
        }

        private string _ComingSoonText2;
        public string ComingSoonText2
        {
            get { return _ComingSoonText2; }
            set
            {
                _ComingSoonText2 = value;
                Notify("ComingSoonText2");
            }
        }

        private Visibility _LoadingVisible = Visibility.Collapsed;
        public Visibility LoadingVisible
        {
            get { return _LoadingVisible; }
            set
            {
                _LoadingVisible = value;
                Notify("LoadingVisible");
            }
        }

        private Visibility refreshVisible = Visibility.Collapsed;
        public Visibility RefreshVisible
        {
            get { return refreshVisible; }
            set
            {
                refreshVisible = value;
                Notify("RefreshVisible");
            }
        }


        /// <summary>
        /// IsPointValid and Point pass a drop position from DropItem to DownloadFileNoLog. The
        /// private setters do not notify, because these values are read only inside this class.
        /// </summary>
        private bool _isPointValid;
        public bool IsPointValid
        {
            get { return _isPointValid; }
            private set { _isPointValid = value; }
        }

        private Point _point;
        public Point Point
        {
            get { return _point; }
            private set { _point = value; }
        }




        /// <summary>
        /// Page count shown to the user. It starts at 1 and GetPagesFromCount never makes it lower.
        /// </summary>
        private int total = 1;

        /// <summary>
        /// Page size, used as the divisor in GetPagesFromCount. A value of zero would make that
        /// division throw.
        /// </summary>
        public int ResourceCount = 20;
        public int CurrentPageIndex = 1;

        public int Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                Notify("Total");
            }
        }

        public string ReturnCode { get; set; }

        public DelegateCommand<object> SearchParagraphCommand { get; set; }
        public DelegateCommand<object> PreviewFileCommand { get; set; }
        public DelegateCommand<object> DownFileCommand { get; set; }
        public DelegateCommand<object> FilterGradeCommand { get; set; }
        public DelegateCommand<object> FilterVolumeCommand { get; set; }
        public DelegateCommand<MouseButtonEventArgs> PreviewMouseButtonCommand { get; set; }
        public DelegateCommand<MouseEventArgs> MouseMoveCommand { get; set; }
        public DelegateCommand<object> MouseButtonUpCommand { get; set; }


        /// <summary>
        /// Builds the commands for download, preview and the three mouse steps of a drag. An
        /// exception while building them is logged and not rethrown, so the object can exist with
        /// some commands still null.
        /// </summary>
        public CallResourceViewModel(TeacherAssistant.CoursewareEditor.PageManager.Courseware course)
        {
            this.Course = course;

            try
            {

                // Drag starts disarmed, so mouse movement does nothing until PreviewMouseButton
                // sets the flag.
                isMove = false;
                DownFileCommand = new DelegateCommand<object>(this.DownloadFile);
                PreviewFileCommand = new DelegateCommand<object>(this.PreviewFile);
                PreviewMouseButtonCommand = new DelegateCommand<MouseButtonEventArgs>(this.PreviewMouseButton);
                MouseMoveCommand = new DelegateCommand<MouseEventArgs>(this.MouseMove);
                MouseButtonUpCommand = new DelegateCommand<object>(this.MouseUp);

            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }

        }

        /// <summary>
        /// A released button disarms the drag, so a later move without a press starts nothing.
        /// </summary>
        private void MouseUp(object obj)
        {
            isMove = false;
        }
        /// <summary>
        /// The resource control this view model serves. Its SourceType picks the log code, the
        /// preview callback type and the download path. Commands, drops and downloads read it, so
        /// it must be assigned before any of them runs.
        /// </summary>
        public TeacherAssistant.CoursewareEditor.CallResource.CallResourceControl crc;
        public TeacherAssistant.CoursewareEditor.CallResource.CallResourceControl resourceControl { get; set; }
        /// <summary>
        /// Acts only while a press has armed isMove. It hit-tests the point under the cursor,
        /// climbs to the enclosing ListBoxItem, and starts a Copy drag whose payload is that item's
        /// NetworkResourceModel.
        /// </summary>
        private void MouseMove(MouseEventArgs e)
        {

            ListBox listbox = e.Source as ListBox;
            if (isMove)
            {
                Point position = e.GetPosition(listbox);
                HitTestResult result = VisualTreeHelper.HitTest(listbox, position);

                //开始托拽controlRegions
                if (result == null)
                    return;
                // The hit visual is usually an element inside the item template, so the method
                // climbs the visual tree to the container that holds the bound model.
                ListBoxItem hitItem = this.FindVisualParent<ListBoxItem>(result.VisualHit);

                // A drag starts only over a bound item. Gaps, padding and empty space return
                // without starting one.
                if (hitItem == null || hitItem.DataContext == null)
                {
                    return;
                }
                // DragDrop.DoDragDrop does not return until the drag ends. The hit-test state set
                // on the canvas here therefore stays in place for the whole drag and is cleared
                // right after it.
                this.Course.CurrentPage.DesingerCanvas.SetHitTestVisible();
                DragDrop.DoDragDrop(listbox, ((NetworkResourceModel)(hitItem.DataContext)), DragDropEffects.Copy);
                this.Course.CurrentPage.DesingerCanvas.ClearHitTestVisible();
            }

        }

        /// <summary>
        /// Handles the canvas DropItemEvent. It logs an operation code for SourceType 0, 1 or 2;
        /// other values log nothing. It then records where the item landed, sets IsPointValid so
        /// DownloadFileNoLog places the new item there, and fetches the resource. For SourceType 0
        /// it first asks MyResourceManager.CheckRes about the user's local copy.
        /// </summary>
        private void DropItem(EventArgs e)
        {
            string payUrl = "";
            if (this.crc.SourceType == 0)
            {
                payUrl = "DYZY-PC008";
            }
            else if (this.crc.SourceType == 1)
            {
                payUrl = "DYZY-PC015";
            }
            else if (this.crc.SourceType == 2)
            {
                payUrl = "DYZY-PC022";
            }
            if (!string.IsNullOrEmpty(payUrl))
            {
                CommMethod.AddOperatorLog(payUrl);
            }

            // The position is taken relative to the designer canvas, so it matches the LocationX
            // and LocationY values the new item receives later.
            this.Point = (e as DragEventArgs).GetPosition(this.Course.CurrentPage.DesingerCanvas);
            this.IsPointValid = true;
            // The payload is the NetworkResourceModel that MouseMove handed to DoDragDrop.
            NetworkResourceModel data = (e as DragEventArgs).Data.GetData(typeof(NetworkResourceModel)) as NetworkResourceModel;
            DragEventArgs deg = e as DragEventArgs;
            if (deg != null)
            {
                if (this.crc.SourceType == 0)
                {
                    // If the payload is not a NetworkResourceModel, data is null and nothing is
                    // fetched for SourceType 0.
                    string result = "0";
                    if (data != null)
                    {
                        NetworkResourceModel model = data;
                        result = Quanevel.Common.ManageMyResource.MyResourceManager.CheckRes(model.CourseId, CoursewareEditorApp.ShowUser.UserID);
                        // Only the result "0" leads to a network download. Any other result is
                        // handed to FileBase.InitFileControl, and the resource's last-used time is
                        // set to now.
                        if ("0" == result)
                        {
                            this.DownloadFileNoLog(data);
                        }
                        else
                        {
                            FileBase.InitFileControl(Course, false, result, "AllType");
                            Quanevel.Common.ManageMyResource.MyResourceManager.UpdateResCurrentUsedTime(model.CourseId, CoursewareEditorApp.ShowUser.UserID, DateTime.Now);
                        }
                    }

                }
                else
                {
                    // Other source types always download. A null payload here only clears the
                    // canvas selection and unsubscribes DropItem.
                    this.DownloadFileNoLog(data);
                }
            }



            // The drag is disarmed, so the next mouse move does not start a second drag.
            isMove = false;
        }


        /// <summary>
        /// Runs on every press over the list. Removing the handler and adding it again keeps
        /// exactly one DropItem subscription on the current canvas, however many presses there are.
        /// Handled stays false so the ListBox and item buttons still get the press.
        /// </summary>
        private void PreviewMouseButton(MouseButtonEventArgs e)
        {
            this.Course.CurrentPage.DesingerCanvas.DropItemEvent -= new DesignerCanvas.DropItemDelegate(this.DropItem);
            this.Course.CurrentPage.DesingerCanvas.DropItemEvent += new DesignerCanvas.DropItemDelegate(this.DropItem);


            isMove = true;
            e.Handled = false;
        }


        private bool isMove;


        /// <summary>
        /// Returns obj itself if it is already a T. Otherwise it walks up
        /// VisualTreeHelper.GetParent and returns the first T it finds, or null once the root is
        /// passed.
        /// </summary>
        public T FindVisualParent<T>(DependencyObject obj)
            where T : class
        {
            while (obj != null)
            {
                if (obj is T)
                    return obj as T;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return null;
        }


        /// <summary>
        /// Logs the preview operation code for the source type, then opens a modal preview for a
        /// NetworkResourceModel. Any other argument only logs and disarms the drag.
        /// </summary>
        private void PreviewFile(object obj)
        {
            string payUrl = "";
            if (this.crc.SourceType == 0)
            {
                payUrl = "DYZY-PC006";
            }
            else if (this.crc.SourceType == 1)
            {
                payUrl = "DYZY-PC013";
            }
            else if (this.crc.SourceType == 2)
            {
                payUrl = "DYZY-PC020";
            }

            if (!string.IsNullOrEmpty(payUrl))
            {
                CommMethod.AddOperatorLog(payUrl);
            }
            if (obj != null && obj is NetworkResourceModel)
            {
                NetworkResourceModel item = ((NetworkResourceModel)(obj));
                // SourceType 0 maps to media, 1 to image, and every other value to H5.
                CallbackResultEnum type = crc.SourceType == 0 ? CallbackResultEnum.MediaNetSourceReturn : crc.SourceType == 1 ? CallbackResultEnum.ImageNetSourceReturn : CallbackResultEnum.H5NetSourceReturn;

                // The extension is the last dot-separated part of the name, lowercased. For
                // example, "Clip.MP4" gives "mp4", and a name without a dot is passed whole.
                SubjectPreviewControl spc = new SubjectPreviewControl(Course, item.ResourceId, type, item.ResourceName.Split('.').Last().ToLower(), item);

                if (crc != null)
                {
                    var dependencyObject = crc as DependencyObject;
                    // The window that contains crc becomes the owner, so CenterOwner opens the
                    // preview over the editor.
                    var window = Utils.FindVisualParent<Window>(dependencyObject);
                    spc.Owner = window;
                }
                spc.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks until the preview closes. A control that reports it cannot
                // show is dropped without being opened.
                if (spc.IsCanShow)
                {
                    spc.ShowDialog();
                }

            }
            isMove = false;
        }

        /// <summary>
        /// Callback that delivers a page of server results. For ChapterInitialize, obj must be a
        /// List&lt;MediaResourcesModel&gt;, and for ImageNetSourceReturn a
        /// List&lt;ShareMediaResourceModel&gt;, otherwise the cast throws. Any other result is
        /// ignored. count is the server total, which becomes the page count.
        /// </summary>
        public void xmltoModel_ResultModel(object obj, CallbackResultEnum resultenum, int count)
        {
            isMove = false;


            switch (resultenum)
            {
                case CallbackResultEnum.ChapterInitialize:
                    InitBindData(obj);
                    Total = GetPagesFromCount(count);
                    break;
                case CallbackResultEnum.ImageNetSourceReturn:


                    InitShareMediaRsBindData(obj);
                    Total = GetPagesFromCount(count);
                    break;
                default:
                    break;

            }
        }


        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <param name="count">服务器返回的资源总数</param>
        /// <returns>(ResourceCount)一页显示资源数</returns>
        private int GetPagesFromCount(int count)
        {
            this.TotalCount = count;
            int pages = 1;
            if (count <= 0)
            {
                pages = 1;
                return pages;
            }
            if (count % ResourceCount == 0)
            {
                pages = count / ResourceCount;
                return pages;
            }
            pages = count / ResourceCount + 1;
            return pages;
        }

        /// <summary>
        /// 获取其中某一资源的 红点显示
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private Visibility GetRscRedPointVisibility(MediaResourcesModel model)
        {
            Visibility rs = Visibility.Collapsed;
            NewObjectProcessRecord record = null;
            try
            {
                List<string> listRscIds = new List<string>();
                using (CourseEntities ce = new CourseEntities())
                {
                    string invk = ETreeViewNewType.InvokeResource.ToString();
                    foreach (var v in crc.ucChapterLevel.NewUpdateMediaResourceModels)
                    {
                        // Looks up this user's InvokeResource record for the chapter. Its
                        // ProcessDateTime marks when the chapter's resources were last seen.
                        record = ce.NewObjectProcessRecords.FirstOrDefault(p => p.UserCount == CoursewareEditorApp.ShowUser.UserID && p.NewObjectType == invk && p.ChapterID == v.Id);
                        if (record == null)
                        {
                            // With no record, every id in the chapter counts as new.
                            foreach (string s in v.ResourceIds.Split(','))
                            {
                                listRscIds.Add(s);
                            }
                        }
                        else
                        {
                            string[] ResourceIds = v.ResourceIds.Split(',');
                            string[] UpateTimes = v.UpateTimes.Split(',');
                            // ResourceIds and UpateTimes are parallel comma lists paired by index.
                            // Only ids updated after the record's time count as new. For example,
                            // ids "a,b" with times t1 and t2, where only t2 is later, add only
                            // "b". If UpateTimes has more entries than ResourceIds, the index
                            // throws and the catch returns Collapsed.
                            for (int i = 0; i < UpateTimes.Length; i++)
                            {
                                if ((DateTime.Compare(DateTime.Parse(UpateTimes[i]), record.ProcessDateTime.Value) > 0))
                                {
                                    listRscIds.Add(ResourceIds[i]);
                                }
                            }
                        }
                    }
                }

                rs = listRscIds.Contains(model.Course_ware_id) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
            return rs;
        }

        /// <summary>
        /// Maps each MediaResourcesModel to a NetworkResourceModel. Every red point is Collapsed,
        /// so the NetworkResources setter keeps the server order. Select is lazy and runs when
        /// ToList is called below.
        /// </summary>
        private void InitBindData(object obj)
        {

            IEnumerable<NetworkResourceModel> models = ((List<MediaResourcesModel>)obj).Select((q) =>
            {
                return new NetworkResourceModel
                {
                    ResourceName = q.File_name,
                    ResourceType = q.SourcesType,
                    ResourceUri = q.File_save_path,
                    Fid = q.Fid,
                    H5Data = q.H5Data,
                    FileSize = q.File_size,
                    FileLength = q.File_length,
                    ResourceId = q.Course_ware_id,
                    TotalCount = q.Count,
                    ResourceDescrible = q.File_name,
                    IsRsNameToolTipEnable = !string.IsNullOrEmpty(q.Course_ware_describe),
                    ShowName = q.File_name,
                    RscRedPointVisibile = Visibility.Collapsed,
                    ChapterId = this.CurrentChapterId,
                    ClassfiitonId = q.ClassfiitonId,
                    CollectedCount = q.CollectedCount,
                    CommentCount = q.CommentCount,
                    CreateTime = q.CreateTime,
                    CourseId = q.CourseId,
                    showSpaceUrl = q.showSpaceUrl,
                    CreatorId = q.CreatorId,
                    CreatorName = q.Course_ware_author,
                    DownCount = q.DownCount,
                    DownUrl = q.DownUrl,
                    ModifyTime = q.ModifyTime,
                    Score = q.Score,
                    Source = q.Source,
                    ThumbnailUrl = q.ThumbnailUrl,
                    ViewCount = q.ViewCount,
                    FileExt = q.File_flmoat,
                    UserId = CoursewareEditorApp.ShowUser.UserID,
                    UserName = CoursewareEditorApp.ShowUser.UserName
                };
            });
            // The old instance is emptied first, so the view bound to it clears before the setter
            // swaps in the new list. Both loading and refresh indicators are hidden afterwards.
            if (this.NetworkResources != null)
            {
                this.NetworkResources.Clear();
            }
            this.NetworkResources = new ObservableCollection<NetworkResourceModel>(models.ToList());

            RefreshVisible = Visibility.Collapsed;
            LoadingVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Fills the list from local MyResourceEx records. ResourceType and H5Data are fixed to
        /// "0". The description falls back to Title when Intro is empty. TotalCount is the size of
        /// the local list, and Total and TotalCount are left unchanged.
        /// </summary>
        public void InitBindDataEx(System.Collections.Generic.List<MyResourceEx> res)
        {

            IEnumerable<NetworkResourceModel> models = res.Select((Quanevel.Common.ManageMyResource.MyResourceEx q) =>
            {
                return new NetworkResourceModel
                {
                    ResourceName = q.Title,
                    ResourceType = "0",
                    ResourceUri = q.PreviewUrl,
                    Fid = q.Fid,
                    H5Data = "0",
                    FileSize = q.FileSize,
                    ResourceId = q.ResId,
                    TotalCount = res.Count,
                    ResourceDescrible = String.IsNullOrEmpty(q.Intro) ? q.Title : q.Intro,
                    IsRsNameToolTipEnable = !string.IsNullOrEmpty(q.Intro),
                    ShowName = q.Title,
                    RscRedPointVisibile = Visibility.Collapsed,
                    ChapterId = q.ChapterId,
                    ClassfiitonId = q.ClassfiitonId,
                    CollectedCount = q.CollectedCount,
                    CommentCount = q.CommentCount,
                    CreateTime = q.CreateTime.ToString(),
                    CourseId = q.CourseId,
                    CreatorId = q.CreatorId,
                    CreatorName = q.CreatorName,
                    DownCount = q.DownCount,
                    DownUrl = q.DownUrl,
                    ModifyTime = q.ModifyTime.ToString(),
                    Score = q.Score,
                    Source = q.Source,
                    ThumbnailUrl = q.ThumbnailUrl,
                    ViewCount = q.ViewCount,
                    FileExt = q.FileExt,
                    UserId = CoursewareEditorApp.ShowUser.UserID,
                    UserName = CoursewareEditorApp.ShowUser.UserName
                };
            });
            if (this.NetworkResources != null)
            {
                this.NetworkResources.Clear();
            }
            this.NetworkResources = new ObservableCollection<NetworkResourceModel>(models.ToList());

            RefreshVisible = Visibility.Collapsed;
            LoadingVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// 分享类型资源绑定
        /// </summary>
        /// <param name="obj"></param>
        private void InitShareMediaRsBindData(object obj)
        {

            IEnumerable<NetworkResourceModel> models = ((List<ShareMediaResourceModel>)obj).Select((q) =>
            {
                return new NetworkResourceModel
                {

                    ResourceName = q.FileName,
                    ResourceType = q.FileExt,
                    ResourceUri = q.DownloadUrl + "." + q.FileExt,
                    ResourceId = q.Id,
                    TotalCount = q.Count,
                    ResourceDescrible = q.FileName,
                    IsRsNameToolTipEnable = true,
                    ShowName = q.FileName,
                    RscRedPointVisibile = Visibility.Collapsed

                };
            });


            if (this.NetworkResources != null)
            {
                this.NetworkResources.Clear();
            }
            this.NetworkResources = new ObservableCollection<NetworkResourceModel>(models.ToList());

            RefreshVisible = Visibility.Collapsed;
            LoadingVisible = Visibility.Collapsed;
        }
        /// <summary>
        /// Returns true only when CommMethod.CheckPower reports no permission. It returns false
        /// when permission is granted or when the check throws. The product value is passed as its
        /// integer formatted with the invariant culture, and the message CheckPower fills in is not
        /// used.
        /// </summary>
        private bool CheckpowerAndShow(ProductEnum mEnum, Courseware courseware)
        {
            try
            {
                string power = ((int)mEnum).ToString(CultureInfo.InvariantCulture);
                string resultMsg = "";

                bool result = CommMethod.CheckPower(CoursewareEditorApp.ShowUser, power, CoursewareEditorApp.SystemTime, courseware.Gridid, courseware.VersionType, ref resultMsg);
                if (!result)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                return false;
            }
            return false;
        }


        /// <summary>
        /// Handler for the download button. It takes the same path as DropItem but sets no drop
        /// point, so the new item keeps the position that CreateDesignerItem gives it. With
        /// SourceType 0, an argument that is not a NetworkResourceModel does nothing after logging.
        /// </summary>
        public void DownloadFile(object obj)
        {
            string payUrl = "";
            if (this.crc.SourceType == 0)
            {
                payUrl = "DYZY-PC007";
            }
            else if (this.crc.SourceType == 1)
            {
                payUrl = "DYZY-PC014";
            }
            else if (this.crc.SourceType == 2)
            {
                payUrl = "DYZY-PC021";
            }

            if (!string.IsNullOrEmpty(payUrl))
            {
                CommMethod.AddOperatorLog(payUrl);
            }
            if (this.crc.SourceType == 0)
            {
                string result = "0";
                if (obj is NetworkResourceModel)
                {
                    NetworkResourceModel data = obj as NetworkResourceModel;
                    result = Quanevel.Common.ManageMyResource.MyResourceManager.CheckRes(data.CourseId, CoursewareEditorApp.ShowUser.UserID);
                    if ("0" == result)
                    {
                        this.DownloadFileNoLog(obj);
                    }
                    else
                    {
                        FileBase.InitFileControl(Course, false, result, "AllType");
                        Quanevel.Common.ManageMyResource.MyResourceManager.UpdateResCurrentUsedTime(data.CourseId, CoursewareEditorApp.ShowUser.UserID, DateTime.Now);
                    }
                }
            }
            else
            {
                DownloadFileNoLog(obj);
            }

        }

        /// <summary>
        /// 根据网络上资源返回的Fid 增减资源在引用次数
        /// </summary>
        /// <param name="fId"></param>
        /// <returns></returns>
        public bool AddResourceReferenceCount(string fId)
        {
            JObject jObject = new JObject(
                new JProperty("userSessionId", CoursewareEditorApp.ShowUser.UserSessionId),
                new JProperty("loginPlatformCode", CoursewareEditorApp.ShowUser.Platform.LoginPlatformID),
                new JProperty("platformCode", CoursewareEditorApp.ShowUser.Platform.PlatformID),
                new JProperty("fid", fId)
                );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(ConfigurationManager.AppSettings["WebAPIDomain"] + ConfigurationManager.AppSettings["AddResourceReferenceCountUrl"],
                jObject.ToString(), 10000, "application/json;charset=utf-8");

            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// Places a downloading file control for a resource on the current canvas. Before it, the
        /// canvas selection is cleared; after it, the drag is disarmed and DropItem is
        /// unsubscribed. An argument that is not a NetworkResourceModel skips only the placement.
        /// </summary>
        public void DownloadFileNoLog(object obj)
        {
            this.Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();
            Courseware Course = this.Course;
            if (obj is NetworkResourceModel)
            {
                netResModel = obj as NetworkResourceModel;
                if (netResModel.ResourceUri == null)
                {
                    Logger.Log.Error("Download resources uri error:uri is null");
                    LocalMessageBoxShow.Show("系统提示", "资源路径错误!", false);
                    return;
                }
                Uri uri;
                // Parsing here is a check only. A string that Uri rejects shows the path error and
                // returns before any canvas item exists.
                try
                {
                    uri = new Uri(netResModel.ResourceUri + this.crc.SourceType);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(string.Concat("Download resources uri error:", ex.Message));
                    LocalMessageBoxShow.Show("系统提示", "资源路径错误!", false);
                    return;
                }
                DesignerItemType type = DesignerItemType.FileDisplayer;
                // Despite its name, Fid holds the dotted extension. The name is cut at the first
                // ".ext" and the extension is then appended. For example, "lesson.mp4" gives
                // "lesson" + ".mp4", "lesson" alone gives "lesson.mp4", and "a.mp4.mp4" gives
                // "a.mp4".
                string Fid = "." + netResModel.FileExt;
                string FileName = "";
                if ((netResModel.ResourceName.IndexOf(Fid) != -1))
                {
                    FileName = netResModel.ResourceName.Substring(0, netResModel.ResourceName.IndexOf(Fid));
                }
                else
                {
                    FileName = netResModel.ResourceName;
                }

                FileName += Fid;
                var fileControl = new TeacherAssistant.CoursewareEditor.BasicElements.FileControls.NetworkTempCtrl(this.Course, this.crc.SourceType, CoursewareEditorApp.ShowUser) { NetworkFileName = FileName };
                fileControl.ResourceInfoOBJ = netResModel;
                if (null != fileControl)
                {
                    // Removing the handler before adding it keeps a single DownLoadEnded
                    // subscription on this control.
                    fileControl.DownLoadEnded -= new EventHandler<EventArgs>(control_DownLoadEnded);
                    fileControl.DownLoadEnded += new EventHandler<EventArgs>(control_DownLoadEnded);
                    DesignerCanvas canvas = Course.CurrentPage.DesingerCanvas;
                    var fileModel = TeacherAssistant.CoursewareEditor.BasicElements.FileControls.FileControlFactory.FileHelper(getExt(netResModel.ResourceUri));
                    fileControl.Width = 170;
                    fileControl.Height = 130;
                    DesignerItem item = canvas.CreateDesignerItem(fileControl);
                    item.Deleted += new EventHandler(this.item_Deleted);
                    TeacherAssistant.CoursewareEditor.Model.FileControls.FileModel myModel = new TeacherAssistant.CoursewareEditor.Model.FileControls.FileModel();
                    myModel.ArrangeVM = item.ItemArrangementModel;
                    // The drop point is used once and then invalidated, so a later download from
                    // the button does not reuse an old drop position.
                    if (this.IsPointValid)
                    {
                        myModel.ArrangeVM.LocationX = Point.X;
                        myModel.ArrangeVM.LocationY = Point.Y;
                        this.IsPointValid = false;
                    }
                    Control content = item.Content as Control;
                    if (content != null)
                    {
                        // A FlashDisplayer keeps its own view model and takes the file model as a
                        // property. Other content gets the file model as its DataContext. The type
                        // is read as CreateDesignerItem left it, because ChildTypeExtend is
                        // assigned only further down.
                        if (item.ChildTypeExtend == DesignerItemType.FlashDisplayer)
                        {
                            (content.DataContext as TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel.FlashDisplayerViewModel).FileModel = myModel;
                        }
                        else
                        {
                            content.DataContext = myModel;
                        }
                    }
                    FileControlFactory.SetFileParent(fileControl, item, type);
                    // The placed file item cannot be resized, copied or rotated.
                    item.CanResizeHeight = false;
                    item.CanResizeWidth = false;
                    item.CanCopy = false;
                    item.AllowedRotate = false;
                    item.ChildTypeExtend = DesignerItemType.FileDisplayer;
                }
                // The extension comes from the last part of ResourceName, lowercased, not from the
                // model's FileExt.
                fileControl.FileExt = netResModel.ResourceName.Split('.').Last().ToLower(); ;
                fileControl.FileSize = netResModel.FileLength;
                fileControl.uri = new Uri(netResModel.ResourceUri);
                fileControl.Fid = netResModel.Fid;

            }


            isMove = false;
            // Unsubscribing means later drops on this canvas do not reach DropItem until a new
            // press in PreviewMouseButton subscribes it again.
            Course.CurrentPage.DesingerCanvas.DropItemEvent -= new DesignerCanvas.DropItemDelegate(this.DropItem);

        }


        /// <summary>
        /// Shows the resource list again, hides both tip texts, and writes the control's URI and
        /// downloader state to the console. A sender that is not a NetworkTempCtrl stops after the
        /// visibility changes.
        /// </summary>
        void control_DownloadResume(object sender, EventArgs e)
        {
            this.crc.gdRsrList.Visibility = Visibility.Visible;
            this.crc.tbkNetworkStateTips.Visibility = Visibility.Collapsed;
            this.crc.tbkServerTimeoutImageTips.Visibility = Visibility.Collapsed;
            NetworkTempCtrl nwc = sender as NetworkTempCtrl;
            if (nwc == null)
            {
                return;
            }
            System.Console.WriteLine(nwc.uri.ToString() + ", " + nwc.DownLoader.State.ToString());
        }
        /// <summary>
        /// Hides the resource list and shows tbkServerTimeoutImageTips whether or not IsConectNet
        /// reports a connection.
        /// </summary>
        void control_DownloadingError(object sender, EventArgs e)
        {
            this.crc.gdRsrList.Visibility = Visibility.Collapsed;

            if (!TeacherAssistant.CoursewareEditor.CommonUtils.IsNetWorking.IsConectNet)//网络已中断
            {
                this.crc.tbkServerTimeoutImageTips.Visibility = Visibility.Visible;
            }
            else//服务器响应不了
            {
                this.crc.tbkServerTimeoutImageTips.Visibility = Visibility.Visible;
            }
        }




        /// <summary>
        /// When the deleted item holds a FlashDisplayer, it calls ReleaseObject through
        /// IDeleteRelease. Other content needs nothing here.
        /// </summary>
        private void item_Deleted(object sender, EventArgs e)
        {

            DesignerItem designerItem = sender as DesignerItem;
            if ((designerItem.Content is FlashDisplayer))
            {
                var releaseT = designerItem.Content as Interface.IDeleteRelease;
                releaseT.ReleaseObject();
            }

        }


        /// <summary>
        /// For SourceType 0, with no local copy ("0"), this builds a MyResourceEx from the model
        /// and copies the downloaded file to the path SaveRes returns. For every source type it
        /// then wires the full-screen, load and reset handlers of the player the designer item
        /// holds.
        /// </summary>
        private void control_DownLoadEnded(object sender, EventArgs e)
        {
            NetworkTempCtrl networkTemp = sender as NetworkTempCtrl;
            if (networkTemp != null && networkTemp.sourceType == 0)
            {
                if (networkTemp.ResourceInfoOBJ is NetworkResourceModel)
                {
                    NetworkResourceModel network = networkTemp.ResourceInfoOBJ as NetworkResourceModel;

                    string result = Quanevel.Common.ManageMyResource.MyResourceManager.CheckRes(network.CourseId, CoursewareEditorApp.ShowUser.UserID);
                    if ("0" == result)
                    {
                        Quanevel.Common.ManageMyResource.MyResourceEx resEx = new Quanevel.Common.ManageMyResource.MyResourceEx();
                        resEx.ChapterId = network.ChapterId;
                        resEx.ClassfiitonId = network.ClassfiitonId;
                        resEx.CollectedCount = network.CollectedCount;
                        resEx.CommentCount = network.CommentCount;
                        resEx.CreatorId = network.CreatorId;
                        resEx.CreatorName = network.CreatorName;
                        resEx.DownCount = network.DownCount;
                        resEx.DownUrl = network.DownUrl;
                        resEx.Fid = network.Fid;
                        resEx.FileExt = network.FileExt;
                        resEx.FileSize = network.FileSize;
                        resEx.Intro = network.ResourceDescrible;
                        resEx.ResId = network.ResourceId;
                        resEx.ShShowSpaceUrlare = network.showSpaceUrl;
                        resEx.Source = network.Source;
                        resEx.Score = network.Score;
                        resEx.ThumbnailUrl = network.ThumbnailUrl;
                        resEx.Title = networkTemp.realname;
                        resEx.ViewCount = network.ViewCount;
                        resEx.UserId = network.UserId;
                        resEx.UserName = network.UserName;
                        resEx.CourseId = network.CourseId;
                        resEx.CurrentUsedTime = DateTime.Now;
                        // TryParse sets dt to its default value on failure, so the conditional
                        // uses the current time instead.
                        DateTime dt = DateTime.Now;
                        bool isSuccess = DateTime.TryParse(network.CreateTime, out dt);
                        resEx.CreateTime = isSuccess ? dt : DateTime.Now;
                        isSuccess = DateTime.TryParse(network.ModifyTime, out dt);
                        resEx.ModifyTime = isSuccess ? dt : DateTime.Now;
                        // A copy is saved only when the downloaded file exists at resourcelocation
                        // plus realname.
                        if (File.Exists(networkTemp.resourcelocation + networkTemp.realname))
                        {
                            string savePath = Quanevel.Common.ManageMyResource.MyResourceManager.SaveRes(resEx, false);
                            // The directory is the save path with every occurrence of realname
                            // removed. For example, "...\res\a.mp4" with realname "a.mp4" gives
                            // "...\res\". It is created if missing, and Copy overwrites any
                            // existing file.
                            string directory = savePath.Replace(networkTemp.realname, "");
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }
                            File.Copy(networkTemp.resourcelocation + networkTemp.realname, savePath, true);
                        }
                    }
                }
            }

            if (networkTemp.ParentDesignerItem != null)
            {
                DesignerItem itemview = networkTemp.ParentDesignerItem as DesignerItem;

                if (itemview != null)
                {
                    if ((itemview.Content is FlashDisplayer))
                    {
                        FlashDisplayer flashDiplayer = (itemview.Content as FlashDisplayer);
                        if (flashDiplayer != null)
                        {
                            // Each removal before an addition keeps a single subscription, even if
                            // DownLoadEnded fires more than once for the same control.
                            flashDiplayer.FullScreenBtnClick -= player_FullScreenBtnClick;
                            flashDiplayer.FullScreenBtnClick += player_FullScreenBtnClick;
                            flashDiplayer.FlashPlayerLoaded -= new EventHandler<EventArgs>(this.player_FlashPlayerLoaded);
                            flashDiplayer.FlashPlayerLoaded += new EventHandler<EventArgs>(this.player_FlashPlayerLoaded);
                            flashDiplayer.ResetFileEvent -= player_ResetFileEvent;
                            flashDiplayer.ResetFileEvent += player_ResetFileEvent;

                        }
                    }
                    if ((itemview.Content is VideoDisplayer))
                    {
                        VideoDisplayer videoDiplayer = (itemview.Content as VideoDisplayer);
                        if (videoDiplayer != null)
                        {
                            videoDiplayer.OnVideoFullScreen -= new Action<UserControl>(player_OnVideoFullScreen);
                            videoDiplayer.OnVideoFullScreen += new Action<UserControl>(player_OnVideoFullScreen);

                            videoDiplayer.OnExitVideoFullScreen -= new Action<UserControl>(player_OnExitVideoFullScreen);
                            videoDiplayer.OnExitVideoFullScreen += new Action<UserControl>(player_OnExitVideoFullScreen);

                            videoDiplayer.OnResetFileForVideoFullScreen -= CallResourceViewModel.player_OnResetFileForVideoFullScreen;
                            videoDiplayer.OnResetFileForVideoFullScreen += CallResourceViewModel.player_OnResetFileForVideoFullScreen;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Re-subscribes the full-screen and exit handlers after a video player resets its file.
        /// The removal before each addition prevents duplicate handlers. obj is expected to be a
        /// VideoDisplayer.
        /// </summary>
        static void player_OnResetFileForVideoFullScreen(UserControl obj)
        {
            if (obj != null)
            {

                (obj as VideoDisplayer).OnExitVideoFullScreen -= new Action<UserControl>(player_OnExitVideoFullScreen);
                (obj as VideoDisplayer).OnExitVideoFullScreen += new Action<UserControl>(player_OnExitVideoFullScreen);
                (obj as VideoDisplayer).OnVideoFullScreen -= new Action<UserControl>(player_OnVideoFullScreen);
                (obj as VideoDisplayer).OnVideoFullScreen += new Action<UserControl>(player_OnVideoFullScreen);

            }
        }

        /// <summary>
        /// Passes the exit request to the static EditorWindowViewModel.ExitVideoFullScreen.
        /// </summary>
        static void player_OnExitVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.ExitVideoFullScreen(obj);

        }

        /// <summary>
        /// Passes the full-screen request to the static EditorWindowViewModel.VideoFullScreen.
        /// </summary>
        static void player_OnVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.VideoFullScreen(obj);
        }
        /// <summary>
        /// 每次播放器重置的时候重新绑定动画播放器全屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void player_ResetFileEvent(object sender, EventArgs e)
        {

            if ((sender is FlashDisplayer))
            {
                FlashDisplayer flashDiplayer = (sender as FlashDisplayer);
                flashDiplayer.FullScreenBtnClick -= player_FullScreenBtnClick;
                flashDiplayer.FullScreenBtnClick += player_FullScreenBtnClick;
                flashDiplayer.FlashPlayerLoaded -= new EventHandler<EventArgs>(this.player_FlashPlayerLoaded);
                flashDiplayer.FlashPlayerLoaded += new EventHandler<EventArgs>(this.player_FlashPlayerLoaded);
                flashDiplayer.ResetFileEvent -= player_ResetFileEvent;
                flashDiplayer.ResetFileEvent += player_ResetFileEvent;


            }



        }
        /// <summary>
        /// Gives the player's host the Children collection of the canvas that is current when the
        /// player loads.
        /// </summary>
        private void player_FlashPlayerLoaded(object sender, EventArgs e)
        {
            FlashDisplayer player = sender as FlashDisplayer;
            player.Host.ParentChildren = this.Course.CurrentPage.DesingerCanvas.Children;
        }



        /// <summary>
        /// Scans the application's open windows and hands the player to the first EditorWindow
        /// found. A sender that is not a FlashDisplayer, or no EditorWindow at all, does nothing.
        /// </summary>
        void player_FullScreenBtnClick(object sender, EventArgs e)
        {
            var player = sender as FlashDisplayer;
            if (player != null)
            {
                System.Collections.IEnumerator ie = System.Windows.Application.Current.Windows.GetEnumerator();
                while (ie.MoveNext())
                {
                    if (ie.Current != null)
                    {
                        if (ie.Current is EditorWindow)
                        {
                            EditorWindow editor = ie.Current as EditorWindow;
                            editor.FlashPlayerFullScreen(player);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the part after the last dot, lowercased. For example, ".../f1.PNG" gives "png",
        /// and a string without a dot is returned whole in lowercase. A null uri throws inside the
        /// try, and the catch returns null.
        /// </summary>
        private string getExt(string uri)
        {
            try
            {
                return uri.Split('.').Last().ToLower();
            }
            catch
            {
                return null;
            }
        }


    }
}
