/*
 * Backs a subject-tools panel. It loads grade and version tables from CourseEntities and queries
 * the server for courseware that matches the selected grade, version and keywords. It also lets
 * the user drag a result onto the current page's designer canvas. SearchData picks its request
 * parameters from the canvas's designerItemType, and the reply passes through ResultModel and
 * JudgeSubjectToolToModel into ToolsModelCollection. That collection is either replaced or, when
 * IsScroll is set, extended with only unseen Coursewareid values. Dragging is driven by three
 * mouse commands that share the isMove flag: a press arms the drag and subscribes DropItem to the
 * canvas, a move starts DragDrop, and a drop or release clears the flag.
 */
#region 引用命名空间

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using Quanevel.Common.NetTaskCore;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.DAL;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Play;
using TeacherAssistant.CoursewareEditor.SubjectTools;
using TeacherAssistant.CoursewareEditor.SubjectTools.Chinese;
using TeacherAssistant.CoursewareEditor.Resource;
using Xceed.Wpf.Toolkit;
using TeacherAssistant.CoursewareEditor.Interface;
using ComboBox = System.Windows.Controls.ComboBox;
using DataFormats = System.Windows.Forms.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using ListBox = System.Windows.Controls.ListBox;
using UserControl = System.Windows.Controls.UserControl;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
#endregion

using Courseware = TeacherAssistant.CoursewareEditor.PageManager.Courseware;
using static TeacherAssistant.CoursewareEditor.CoursewareEditorApp;
namespace TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools
{
    public class ChineseToolsViewModel : ObservableObject
    {
           #region  成员变量

        private const string AllGrade = "所有年级";

        private const string AllVolume = "所有册";

        private string currentGrade = AllGrade;

        private string currentVolume = AllVolume;

        /// <summary>
        /// The selected values and text of these controls feed every search. They start as fresh
        /// controls, so they are non-null unless something reassigns them.
        /// </summary>
        public ComboBox cmbGrade = new ComboBox();

        public ComboBox cmbVersion = new ComboBox();

        public System.Windows.Controls.TextBox txtSearch = new System.Windows.Controls.TextBox();

        private ObservableCollection<ChineseToolsModel> _copyDataCollection;

        public ChineseSubjectToolsControl subjectcontrol;

        private CourseEntities courseEntities;

        private const string yuwenid = "2";

        /// <summary>
        /// When true, the next search result is appended to ToolsModelCollection instead of
        /// replacing it. JudgeSubjectToolToModel resets it to false after every non-null result.
        /// </summary>
        public bool IsScroll;
        #endregion

        #region  属性
        private double _percentage;

        public double Percentage
        {
            get { return _percentage; }
            set
            {
                _percentage = value;

                Notify("Percentage");
            }
        }

        /// <summary>
        /// Visible when the last result left ToolsModelCollection empty, collapsed otherwise.
        /// </summary>
        private Visibility _imgVisiable;

        public Visibility ImgVisiable
        {
            get { return _imgVisiable; }
            set
            {
                _imgVisiable = value;
                Notify("ImgVisiable");
            }
        }

        /// <summary>
        /// Id of the last dropped result, kept so item_Loaded can report it once the new canvas
        /// item has loaded. An empty string means there is nothing to report.
        /// </summary>
        private string coursewareID = "";

        private Visibility loadingVisible = Visibility.Collapsed;
        public Visibility LoadingVisible
        {
            get { return loadingVisible; }
            set
            {
                loadingVisible = value;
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
        /// Full grade table from CourseEntities. This setter raises no change notification;
        /// GradeCollection holds the copy that does.
        /// </summary>
        private IEnumerable<GradeInfo> _gradeConfig;

        public IEnumerable<GradeInfo> GradeConfig
        {
            get { return _gradeConfig; }
            set
            {
                _gradeConfig = value;
            }
        }

        private ObservableCollection<GradeInfo> _gradeCollection;

        /// <summary>
        /// The getter lazily creates an empty collection, so it never returns null. The setter
        /// replaces the whole collection and notifies.
        /// </summary>
        public ObservableCollection<GradeInfo> GradeCollection
        {
            get
            {
                if (_gradeCollection == null)
                {
                    _gradeCollection = new ObservableCollection<GradeInfo>();
                }
                return _gradeCollection;
            }
            set
            {
                _gradeCollection = value;
                Notify("GradeCollection");
            }
        }

        /// <summary>
        /// Full version table; GetVersion filters it by grade into VolumeCollection.
        /// </summary>
        private IEnumerable<VersionInfo> _versionConfig;

        public IEnumerable<VersionInfo> VersionConfig
        {
            get { return _versionConfig; }
            set
            {
                _versionConfig = value;
            }
        }

        private ObservableCollection<VersionInfo> _volumeCollection;

        public ObservableCollection<VersionInfo> VolumeCollection
        {
            get
            {
                if (_volumeCollection == null)
                {
                    _volumeCollection = new ObservableCollection<VersionInfo>();
                }
                return _volumeCollection;
            }
            set
            {
                _volumeCollection = value;
                Notify("VolumeCollection");
            }
        }

        private ObservableCollection<ChineseToolsModel> _toolsModelCollection;

        public ObservableCollection<ChineseToolsModel> ToolsModelCollection
        {
            get
            {
                if (_toolsModelCollection == null)
                {
                    _toolsModelCollection = new ObservableCollection<ChineseToolsModel>();
                }
                return _toolsModelCollection;
            }
            set
            {
                _toolsModelCollection = value;
                Notify("ToolsModelCollection");
            }
        }

             private string chineseToolTitle;

             public string ChineseToolTitle
             {
                 get { return chineseToolTitle; }
                 set
                 {
                     chineseToolTitle = value;
                     Notify("ChineseToolTitle");
                 }
             }

        /// <summary>
        /// 获取资料显示的个数
        /// </summary>
        public int ResourceCount = 30;

        /// <summary>
        /// 当前显示的页数
        /// </summary>
        public int CurrentPageIndex = 1;
        #endregion

        #region   命令

        public DelegateCommand<object> SearchParagraphCommand
        {
            get;
            set;
        }

        public DelegateCommand<KeyEventArgs> EnterEventCommand
        {
            get;
            set;
        }

        public DelegateCommand<object> PreviewFileCommand
        {
            get;
            set;
        }

        public DelegateCommand<object> FilterGradeCommand
        {
            get;
            set;
        }

        public DelegateCommand<object> FilterVolumeCommand
        {
            get;
            set;
        }

        public DelegateCommand<object> DownloadCommand
        {
            get;
            set;
        }

        public DelegateCommand<MouseButtonEventArgs> PreviewMouseButtonCommand
        {
            get;
            set;
        }
        public DelegateCommand<MouseEventArgs> MouseMoveCommand
        {
            get;
            set;
        }

        public DelegateCommand<object> MouseButtonUpCommand
        {
            get;
            set;
        }
        #endregion
        #region  初始化及相关方法

        private List<ToolsSegments> lstSegment = new List<ToolsSegments>();
        public List<ToolsSegments> LstSegment
        {
            get { return lstSegment; }
            set
            {
                lstSegment = value;
                Notify("LstSegment");
            }
        }

        /// <summary>
        /// Every use reads CurrentPage.DesingerCanvas afresh, so searches and drops follow
        /// whichever page is current at that moment.
        /// </summary>
        Courseware Course;

        /// <summary>
        /// Loads both lookup tables before InitGrade copies the grades, then binds each command to
        /// its handler.
        /// </summary>
        public ChineseToolsViewModel(Courseware course)
        {
            Course = course;
            try
            {
                courseEntities = new CourseEntities();
                GradeConfig = courseEntities.GradeInfoes;
                VersionConfig = courseEntities.VersionInfoes;
            }
            catch (Exception err)
            {

                throw err;
            }
            InitGrade();
            SearchParagraphCommand = new DelegateCommand<object>(SearchParagraph);
            PreviewFileCommand = new DelegateCommand<object>(PreviewFile);
            FilterGradeCommand = new DelegateCommand<object>(FilterGrade);
            DownloadCommand = new DelegateCommand<object>(DownLoad);
            EnterEventCommand = new DelegateCommand<KeyEventArgs>(KeyEnterSearch);
            PreviewMouseButtonCommand = new DelegateCommand<MouseButtonEventArgs>(PreviewMouseButton);
            MouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMove);
            MouseButtonUpCommand=new DelegateCommand<object>(MouseUp);
        }



        /// <summary>
        /// Set on mouse press and cleared on release, on drop or by DownLoad. MouseMove starts a
        /// drag only while it is true.
        /// </summary>
        bool isMove = false;

        /// <summary>
        /// 初始化年级
        /// </summary>
        private void InitGrade()
        {

            try
            {
                // Copies the grade table into a notifying collection. A failure here is logged
                // rather than thrown.
                GradeCollection = new ObservableCollection<GradeInfo>(GradeConfig);

            }
            catch (Exception err)
            {
                Log.Error("init error"+err.Source);
            }

        }

        void MouseUp(object obj)
        {
           
            isMove = false;

        }
        void MouseMove(MouseEventArgs e)
        {


            // The hit test below maps the pointer position within this ListBox to the element
            // under it.
            ListBox listbox = e.Source as ListBox;

            if (isMove)
            {
                Point p = e.GetPosition(listbox);
                HitTestResult hit = VisualTreeHelper.HitTest(listbox, p);
                if (hit == null)
                {
                    return;
                }
                // The hit visual may be nested inside the item's template, so the walk climbs to
                // the enclosing ListBoxItem.
                ListBoxItem item = FindVisualParent<ListBoxItem>(hit.VisualHit);
                if (item != null && item.DataContext != null)
                {
                    // Canvas hit testing is enabled only for the length of the drag. DoDragDrop
                    // blocks until the drop completes or is cancelled, and hit testing is then
                    // cleared again.
                    Course.CurrentPage.DesingerCanvas.SetHitTestVisible();

                    DragDrop.DoDragDrop(listbox,(ChineseToolsModel)item.DataContext,DragDropEffects.Copy);
                    Course.CurrentPage.DesingerCanvas.ClearHitTestVisible();
                }
                else
                {
                    return;
                }
            }
         }

        void DropItem(EventArgs e)
        {
            System.Windows.DragEventArgs drop = e as System.Windows.DragEventArgs;
            // The payload is the ChineseToolsModel that MouseMove passed to DoDragDrop. Any other
            // data yields null and is ignored.
            ChineseToolsModel resPptModel = drop.Data.GetData(typeof(ChineseToolsModel)) as ChineseToolsModel;
            if (resPptModel != null)
            {
                DownLoad(resPptModel);
            }
            isMove = false;
        }


        void PreviewMouseButton(MouseButtonEventArgs e)
        {
          

            // Removing before adding keeps DropItem subscribed only once, however many presses
            // happen before a drop.
            Course.CurrentPage.DesingerCanvas.DropItemEvent -= DropItem;
            Course.CurrentPage.DesingerCanvas.DropItemEvent += DropItem;
           
            
            isMove = true;

            // Leaving the event unhandled lets the ListBox still process the press, for example to
            // select the item.
            e.Handled = false;

        }
        /// <summary>
        /// Climbs the visual tree starting from obj itself and returns the first element of type T.
        /// Returns null on reaching the root or when obj is null.
        /// </summary>
        public T FindVisualParent<T>(DependencyObject obj) where T : class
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
        /// Accepts any object but builds a canvas item only for a ChineseToolsModel. For anything
        /// else it just detaches DropItem and clears isMove.
        /// </summary>
        private void DownLoad(object obj)
        {
            if (obj is ChineseToolsModel)
            {
                var viewModel = (ChineseToolsModel)obj;
                // Stored for item_Loaded, which runs later, once the item loads.
                coursewareID = viewModel.Coursewareid;

                NetworkTempCtrl ntc = new NetworkTempCtrl(Course, 0, null);
                DesignerCanvas canvas = Course.CurrentPage.DesingerCanvas;
                // The item stays at 480 by 360, because resizing, copying and rotation are all
                // disabled below.
                ntc.Width = 480;
                ntc.Height = 360;
                DesignerItem item = canvas.CreateDesignerItem(ntc);
                FileModel fileModel = new FileModel();
                fileModel.ArrangeVM = item.ItemArrangementModel;
                Control content = item.Content as Control;
                if (content != null)
                {
                    // Reads the item's type before it is overwritten with NetworkTemp further
                    // down. Flash content keeps its own view model and receives the FileModel
                    // through it.
                    if (item.ChildTypeExtend == DesignerItemType.Flash)
                    {
                        (content.DataContext as FlashDisplayerViewModel).FileModel = fileModel;
                    }
                    else
                    {
                        content.DataContext = fileModel;
                    }
                }
                FileControlFactory.SetFileParent(ntc, item, DesignerItemType.Temp);
                item.CanResizeHeight = false;
                item.CanResizeWidth = false;
                item.CanCopy = false;
                item.AllowedRotate = false;
                item.ChildTypeExtend = DesignerItemType.NetworkTemp;
                // Unsubscribing before subscribing keeps a single item_Loaded handler on this
                // item.
                item.Loaded -= item_Loaded;
                item.Loaded += item_Loaded;

                // RelativeOrAbsolute accepts FilePath whether or not it carries a scheme.
                ntc.uri = new Uri(viewModel.FilePath,UriKind.RelativeOrAbsolute);
            }
            
            // Detaching here means each mouse press arms at most one drop.
            Course.CurrentPage.DesingerCanvas.DropItemEvent -= DropItem;
            isMove = false;
        }

        private void item_Loaded(object sender, RoutedEventArgs e)
        {
            // Leaves nothing selected on the canvas after the new item appears.
            Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();
            Course.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection.Clear();
            Course.CurrentPage.DesingerCanvas.CurrentItemList = null;
            if (coursewareID != "")
            {
                // Sends the id together with the current user id and two fixed values. The null
                // callback means no reply is processed.
                ModelFactory<AddDownloadCollectInfoXmlModel>.GetModel(new object[] { coursewareID, ShowUser.UserID, 2, 5 }, null);
            }
        }
        #endregion


        /// <summary>
        /// Callback target for SubjectToolsInfoXmlModel. A null payload is dropped without touching
        /// the list, ImgVisiable or IsScroll.
        /// </summary>
        private void ResultModel(object obj, CallbackResultEnum type, string resultCode)
        {
            if (obj != null)
            {
                CallbackResultEnum resultType = type;
                switch (resultType)
                {
                    case CallbackResultEnum.GetSubjectTools:
                        this.JudgeSubjectToolToModel(obj);
                        break;
                }
            }
        }

        private void JudgeSubjectToolToModel(object obj)
        {
            // The type is read when the reply arrives, not when the search was sent. Both mappers
            // build ChineseToolsModel items and differ only in the source of Author. NONE and
            // unlisted types leave the list as it is.
            switch (Course.CurrentPage.DesingerCanvas.designerItemType)
            {

                case DesignerItemType.ChineseReciteControl:
                case DesignerItemType.MotenessOfEssayControl:
                case DesignerItemType.ComponentControl:
                    this.ChineseModelToBindModel(obj); break;
                case DesignerItemType.ExprControl:
                    this.MathModelToBindModel(obj); break;
                case DesignerItemType.NONE: break;
            }


            if (ToolsModelCollection.Count == 0)
            {
                //数据为空时，显示图片内容
                ImgVisiable = Visibility.Visible;
            }
            else
            {
                ImgVisiable = Visibility.Collapsed;
            }
            // Because this is reset here, each append must be requested again by setting IsScroll
            // before the next search.
            IsScroll = false;
        }


        /// <summary>
        /// 数学数据显示到页面绑定model
        /// </summary>
        /// <param name="obj"></param>
        private void MathModelToBindModel(object obj)
        {
            //将数据显示到页面上面
            var toolsModelList = ((List<SubjectToolsModel>) obj).Select(q => new ChineseToolsModel
                                                                                 {
                                                                                     Author = q.Course_ware_describe,
                                                                                     ImgSource = q.FirstPageUrl,
                                                                                     ParagraphName = q.CoursewareName,
                                                                                     BirthDate = q.Birth_die_day,
                                                                                     FilePath = q.FileSavePath,
                                                                                     Coursewareid = q.CoursewareId
                                                                                 });
            // allListHasId is a deferred query over ToolsModelCollection that is re-evaluated on
            // each ToList, so ids added earlier in this same loop are skipped too. For example,
            // existing ids {a, b} with incoming {b, c, c} add a single c.
            if (IsScroll)
            {
                var allListHasId = ToolsModelCollection.Select(q => q.Coursewareid);
                //二次需要对数据进行重复过滤
                foreach (ChineseToolsModel chineseTools in toolsModelList.ToList())
                {

                    if (!allListHasId.ToList().Contains(chineseTools.Coursewareid))
                    {
                        ToolsModelCollection.Add(chineseTools);
                    }
                }
            }
            else
            {
                // The setter swaps in the whole new collection and raises the change notification.
                ToolsModelCollection =
                    new ObservableCollection<ChineseToolsModel>(toolsModelList.ToList());
            }
        }


        /// <summary>
        /// 语文数据显示到页面绑定model
        /// </summary>
        /// <param name="obj"></param>
        private void ChineseModelToBindModel(object obj)
        {
            //将数据显示到页面上面
            var toolsModelList = ((List<SubjectToolsModel>)obj).Select(q => new ChineseToolsModel
            {
                Author = q.CoursewareAuthor,
                ImgSource = q.FirstPageUrl,
                ParagraphName = q.CoursewareName,
                BirthDate = q.Birth_die_day,
                FilePath = q.FileSavePath,
                Coursewareid = q.CoursewareId
            });
            // Same merge rule as MathModelToBindModel; the only difference is that Author comes
            // from CoursewareAuthor.
            if (IsScroll)
            {
                var allListHasId = ToolsModelCollection.Select(q => q.Coursewareid);
                //二次需要对数据进行重复过滤
                foreach (ChineseToolsModel chineseTools in toolsModelList.ToList())
                {

                    if (!allListHasId.ToList().Contains(chineseTools.Coursewareid))
                    {
                        ToolsModelCollection.Add(chineseTools);
                    }
                }
            }
            else
            {
                ToolsModelCollection =
                    new ObservableCollection<ChineseToolsModel>(toolsModelList.ToList());
            }
        }


        /// <summary>
        /// Resets to the first page and clears the keyword box, then searches with the current
        /// grade and version. Returns silently if either combo box or its selection is missing.
        /// </summary>
        public void InitAllData()
        {
            if (cmbGrade == null || cmbVersion == null)
            {
                return;
            }
            if (cmbGrade.SelectedValue == null || cmbVersion.SelectedValue == null)
            {
                return;
            }
            CurrentPageIndex = 1;
            txtSearch.Text = "";
            string gradeId = cmbGrade.SelectedValue.ToString();

            string versionId = "";
            if (cmbVersion.SelectedValue != null)
            {
                versionId = cmbVersion.SelectedValue.ToString();
            }
            SearchData(gradeId, versionId, "");
        }

        /// <summary>
        /// 过滤出年级
        /// </summary>
        /// <param name="obj"></param>
        public void FilterGrade(object obj)
        {
            // obj is taken as the grade id string, and obj.ToString() throws on null.
            GetVersion(obj.ToString());
        }

        /// <summary>
        /// Opens a modal preview for the clicked result. When subjectcontrol is set, its containing
        /// window becomes the owner, so the dialog stays in front of it. Null input does nothing.
        /// </summary>
        private void PreviewFile(object obj)
        {
            if (obj != null)
            {
                var viewModel = (ChineseToolsModel)obj;
                var subjectPreview = new SubjectPreviewControl(Course,viewModel.Coursewareid, CallbackResultEnum.GetPriceCollection, null, null);
                if (subjectcontrol != null)
                {
                    FrameworkElement fe = subjectcontrol;
                    Window window = Utils.FindVisualParent<Window>(fe);
                    subjectPreview.Owner = window;
                }
                subjectPreview.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                subjectPreview.ShowDialog();
            }
        }

        /// <summary>
        /// 变更版本
        /// </summary>
        /// <param name="strgrade"></param>
        public void GetVersion(string strgrade)
        {

            // Keeps versions whose GradeId equals the grade string exactly. The query is deferred
            // until the collection constructor below enumerates it.
            IEnumerable<VersionInfo> filterVersion = VersionConfig.Where((q) =>
                {
                    return q.GradeId == strgrade;

                });

            VolumeCollection = new ObservableCollection<VersionInfo>(filterVersion);
            // Selects the first version when the combo already holds items; with none, the
            // selection is left as it is.
            if (cmbVersion.Items.Count > 0)
            {
                cmbVersion.SelectedIndex = 0;
            }
            // A new grade always starts again from page 1.
            CurrentPageIndex = 1;
        }


        private void SearchParagraph(object obj)
        {
            SearchData();
        }

        /// <summary>
        /// Sends a request only when both combo boxes have a selection, and always from page 1.
        /// Whitespace-only search text is sent as an empty keyword. Exceptions here are caught and
        /// ignored.
        /// </summary>
        private void SearchData()
        {
            try
            {
                if (this.cmbGrade != null && this.cmbVersion != null && this.cmbGrade.SelectedValue != null &&
                    this.cmbVersion.SelectedValue != null && this.txtSearch != null)
                {
                    CurrentPageIndex = 1;
                    if (!string.IsNullOrWhiteSpace(txtSearch.Text))
                    {
                        SearchData(this.cmbGrade.SelectedValue.ToString(), this.cmbVersion.SelectedValue.ToString(),
                                   this.txtSearch.Text);
                    }
                    else
                    {
                        SearchData(this.cmbGrade.SelectedValue.ToString(), this.cmbVersion.SelectedValue.ToString(),
                                   "");
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        private void KeyEnterSearch(KeyEventArgs obj)
        {
            if (obj != null)
            {
                KeyEventArgs ke = obj;
                // Only Return triggers a search; other keys pass through unchanged.
                if (ke.Key == Key.Return)
                {
                    SearchData();
                }
            }
        }


        /// <summary>
        /// Builds a six-element request of grade, volume, keywords, a per-type constant, page index
        /// and page size. For example, a first page with no keywords gives {grade, volume, "", 3,
        /// 1, 30}. The title comes from application resources, and item types outside the four
        /// cases return without sending anything.
        /// </summary>
        public void SearchData(string strGrade, string strVolume, string keywords)
        {
            object objHttpParam = new object();
            switch (Course.CurrentPage.DesingerCanvas.designerItemType)
            {
                case DesignerItemType.ChineseReciteControl:
                    //二级显示标题
                    ChineseToolTitle = Application.Current.Resources["ToolString1"].ToString();
                    objHttpParam = new object[] {strGrade, strVolume, keywords, 3, this.CurrentPageIndex,  this.ResourceCount};

                    break;
                case DesignerItemType.MotenessOfEssayControl:
                    //二级显示标题
                    ChineseToolTitle = Application.Current.Resources["ToolString2"].ToString();
                    objHttpParam = new object[] {strGrade, strVolume, keywords, 2, this.CurrentPageIndex, this.ResourceCount };
                    break;
                case DesignerItemType.ComponentControl:
                    //二级显示标题
                    ChineseToolTitle = Application.Current.Resources["ToolString3"].ToString();
                    objHttpParam = new object[] { strGrade, strVolume, keywords, 1, this.CurrentPageIndex, this.ResourceCount};
                    break;
                case DesignerItemType.ExprControl:
                    //二级显示标题
                    ChineseToolTitle = Application.Current.Resources["ToolString3"].ToString();
                    objHttpParam = new object[] { strGrade, strVolume, keywords, 5, this.CurrentPageIndex, this.ResourceCount };
                    break;
                default :
                    return;
            }

            // The reply's SubjectToolsModels list goes to ResultModel, tagged GetSubjectTools.
            ModelFactory<SubjectToolsInfoXmlModel>.GetModel(objHttpParam, (m) => ResultModel(m.SubjectToolsModels, CallbackResultEnum.GetSubjectTools, null));
        }
    }
}
