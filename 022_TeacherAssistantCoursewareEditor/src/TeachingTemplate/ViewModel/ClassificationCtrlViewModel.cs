/*
 * Runs a classification exercise with up to four categories, each a ClassificationItem holding its
 * own list of item models, and switches between editing and a play mode. Entering play mode,
 * through PreviewButtonCommand or IniPlay, backs up each category, empties it, and shuffles clones
 * of every backed-up item from the first DefaultNum categories into ImgContentListAll. That
 * resource bar is paged four entries at a time. CheckCommand grades each placed item by comparing
 * its Index with its category's Index, ShowAnswerCommand restores the backups, and RedoCommand
 * reshuffles. The model is saved to and loaded from XML through TeachingTemplateSerializeHelper.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Windows.Markup;
using System.Linq;
using System.Windows.Markup.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Interactivity;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    [XmlType("ClassificationCtrlViewModel")]
    public class ClassificationCtrlViewModel : ClassificationItemModel
    {
        #region 属性
        /// <summary>
        /// Number of categories Init creates; Item1 to Item4 index straight into ImgContentList and
        /// rely on Init having filled it to this count.
        /// </summary>
        private const int MaxCount = 4;
        /// <summary>
        /// Number of resource-bar entries visible at once; ShowIndex moves by this amount in both
        /// the paging handler and PreNextCommand.
        /// </summary>
        private const int PageSize = 4;

        /// <summary>
        /// Starts true, so a newly built control is in editing mode until PreviewButtonCommand
        /// toggles it.
        /// </summary>
        bool _isEditedMode = true;
        [XmlIgnore]
        public bool IsEditedMode
        {
            get { return _isEditedMode; }
            set
            {
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    Notify("IsEditedMode");
                }
            }
        }
        /// <summary>
        /// Holds the XML snapshot taken when preview starts; it is reset to an empty string when
        /// preview ends.
        /// </summary>
        [XmlIgnore]
        public string XML;

        /// <summary>
        /// 当前资源栏显示的起始位置
        /// </summary>
        int ShowIndex;

        /// <summary>
        /// Builds the content, title and description documents, each with one paragraph bound to
        /// its matching style property by name, using font sizes 30, 24 and 20.
        /// </summary>
        protected override void InitField()
        {
            ContentTextStyle = new TextStyleModel() { TextVerticalAlignment = VerticalAlignment.Top, FontAlign = TextAlignment.Left, FontSize = 30, FontFamily = new FontFamily("微软雅黑") };
            ContentDocument = new FlowDocument();
            ContentDocument.Blocks.Add(InitParagraphBinding("ContentTextStyle", ""));
            TitleTextStyle = new TextStyleModel() { TextVerticalAlignment = VerticalAlignment.Center, FontAlign = TextAlignment.Center, FontFamily = new FontFamily("微软雅黑"), FontSize = 24 };
            TitleDocument = new FlowDocument();
            TitleDocument.Blocks.Add(InitParagraphBinding("TitleTextStyle", ""));
            DescriptionTextStyle = new TextStyleModel() { TextVerticalAlignment = VerticalAlignment.Top, FontAlign = TextAlignment.Left, FontFamily = new FontFamily("微软雅黑"), FontSize = 20 };
            DescriptionDocument = new FlowDocument();
            DescriptionDocument.Blocks.Add(InitParagraphBinding("DescriptionTextStyle", ""));
        }

        /// <summary>
        /// Attaches the courseware and makes sure exactly MaxCount categories exist, each wired to
        /// DoAddImageContentEvent.
        /// </summary>
        public void Init(Courseware course)
        {
            Course = course;
            // A list that already holds exactly MaxCount categories, such as one filled from XML,
            // is kept: Course is pushed down to every category and its items, and the events are
            // rewired.
            if (ImgContentList.Count == MaxCount)
            {
                foreach (ClassificationItem item in ImgContentList)
                {
                    // Unsubscribing before subscribing keeps repeated Init calls from registering
                    // the handler twice, which would run DoAddImageContentEvent twice per event.
                    item.AddImageContentEvent -= DoAddImageContentEvent;
                    item.AddImageContentEvent += DoAddImageContentEvent;
                    item.Course = Course;
                    foreach (ClassificationItemModel model in item.ImgContentList)
                    {
                        model.Course = Course;
                    }
                }
            }
            else
            {
                // Any other count, including zero, is discarded, and four fresh categories indexed
                // 0 to 3 are built.
                ImgContentList.Clear();
                for (int i = 0; i < MaxCount; i++)
                {
                    ClassificationItem item = new ClassificationItem() { Index = i, Course = Course, CurDesItem = CurDesItem };
                    item.Init();
                    item.AddImageContentEvent -= DoAddImageContentEvent;
                    item.AddImageContentEvent += DoAddImageContentEvent;
                    ImgContentList.Add(item);
                }
            }
        }

        /// <summary>
        /// Pushes the designer item to this model, every category, and every item model inside
        /// them.
        /// </summary>
        public void SetCurDesItem(DesignerItem designerItem)
        {
            CurDesItem = designerItem;
            foreach (ClassificationItem item in ImgContentList)
            {
                item.CurDesItem = designerItem;
                foreach (ClassificationItemModel model in item.ImgContentList)
                {
                    model.CurDesItem = designerItem;
                }
            }
        }

        /// <summary>
        /// 分类列表
        /// </summary>
        List<ClassificationItem> _imgContentList = new List<ClassificationItem>();
        /// <summary>
        /// Assigning a new list does not subscribe to its categories' AddImageContentEvent; only
        /// Init does that.
        /// </summary>
        public List<ClassificationItem> ImgContentList
        {
            get { return _imgContentList; }
            set
            {
                _imgContentList = value;
                Notify("ImgContentList");
            }
        }
        /// <summary>
        /// 第一分类
        /// </summary>
        [XmlIgnore]
        public ClassificationItem Item1 { get { return ImgContentList[0]; } }
        /// <summary>
        /// 第二分类
        /// </summary>
        [XmlIgnore]
        public ClassificationItem Item2 { get { return ImgContentList[1]; } }
        /// <summary>
        /// 第三分类
        /// </summary>
        [XmlIgnore]
        public ClassificationItem Item3 { get { return ImgContentList[2]; } }
        /// <summary>
        /// 第四分类
        /// </summary>
        [XmlIgnore]
        public ClassificationItem Item4 { get { return ImgContentList[3]; } }
        /// <summary>
        /// Shuffled clones shown in the resource bar during play; GetAllItems attaches the paging
        /// handler to whichever instance this field holds when it runs.
        /// </summary>
        ObservableCollection<ClassificationItemModel> _imgContentListAll = new ObservableCollection<ClassificationItemModel>();
        /// <summary>
        /// 资源栏显示项目
        /// </summary>
        public ObservableCollection<ClassificationItemModel> ImgContentListAll
        {
            get { return _imgContentListAll; }
            set { _imgContentListAll = value; Notify("ImgContentListAll"); }
        }

        /// <summary>
        /// 要显示的分类数
        /// </summary>
        protected int _defaultNum;
        /// <summary>
        /// Count of active categories. Changing it calls SetOptions, and GetAllItems gathers items
        /// only from categories 0 to DefaultNum-1; for example, going from 4 to 3 clears the
        /// category at index 3.
        /// </summary>
        public int DefaultNum
        {
            get { return _defaultNum; }
            set
            {
                if (_defaultNum != value)
                {
                    _defaultNum = value;
                    SetOptions(_defaultNum);
                    Notify("DefaultNum");
                }
            }
        }

        /// <summary>
        /// 显示模型 
        /// </summary>
        TeachingTemplateEnum.TemplateType _displayMode;
        /// <summary>
        /// ClearList copies this value to each category's TempType, and GetAllImage and GetCanFull
        /// use it to test either the image name or the title text.
        /// </summary>
        public TeachingTemplateEnum.TemplateType DisplayMode
        {
            get { return _displayMode; }
            set
            {
                if (_displayMode != value)
                {
                    _displayMode = value;
                    Notify("DisplayMode");
                }
            }
        }

        /// <summary>
        /// 播放界面
        /// </summary>
        bool _isPlayMode;
        [XmlIgnore]
        public bool IsPlayMode
        {
            get { return _isPlayMode; }
            set
            {
                if (_isPlayMode != value)
                {
                    _isPlayMode = value;
                    Notify("IsPlayMode");
                }
            }
        }

        /// <summary>
        /// 资源中心显示
        /// </summary>
        bool _hasResourceList;
        [XmlIgnore]
        public bool HasResourceList
        {
            get { return _hasResourceList; }
            set
            {
                if (_hasResourceList != value)
                {
                    _hasResourceList = value;
                    Notify("HasResourceList");
                }
            }
        }

        /// <summary>
        /// Set only by SetOptions in this class.
        /// </summary>
        bool _canSubNum;
        [XmlIgnore]
        public virtual bool CanSubNum
        {
            get { return _canSubNum; }   
            set
            {
                _canSubNum = value;
                Notify("CanSubNum");
            }
        }

        bool _canAddNum;
        [XmlIgnore]
        public virtual bool CanAddNum
        {
            get { return _canAddNum; }   
            set
            {
                _canAddNum = value;
                Notify("CanAddNum");
            }
        }

        /// <summary>
        /// 提示栏有无内容
        /// </summary>
        bool _hasInterpretation;
        [XmlIgnore]
        public bool HasInterpretation
        {
            get { return _hasInterpretation; }
            set
            {
                _hasInterpretation = value;
                Notify("HasInterpretation");
            }
        }

        /// <summary>
        /// Set by CheckAnswers; true when no item has been placed in any category.
        /// </summary>
        bool _isWrong;
        [XmlIgnore]
        public bool IsWrong
        {
            get { return _isWrong; }
            set
            {
                _isWrong = value;
                Notify("IsWrong");
            }
        }

        /// <summary>
        /// 设置显示的分类数，清空多余分类
        /// </summary>
        public void SetOptions(int num)
        {
            // Clears each category from index num to MaxCount-1, for example indexes 2 and 3 when
            // num is 2; the break stops early if fewer than MaxCount categories exist.
            for (int i = num; i < MaxCount; i++)
            {
                if (i >= ImgContentList.Count) break;
                ImgContentList[i].Clear();
            }
            // Adding is allowed only below four categories, and removing only above two.
            CanAddNum = num < MaxCount;
            CanSubNum = num > 2;
        }

        /// <summary>
        /// Empties each category's placed items and stamps the current DisplayMode; GetAllItems
        /// reads each category's ImgContentListBackup after this call.
        /// </summary>
        public void ClearList()
        {
            foreach (ClassificationItem item in ImgContentList)
            {
                item.ImgContentList.Clear();
                item.TempType = DisplayMode;
            }
        }

        /// <summary>
        /// Grades the placement. Each placed model is right when its Index equals its category's
        /// Index. A category is right only when it holds as many items as its backup and all of
        /// them match. For example, a backup of 3 and placed items with Index 1, 1 and 0 in
        /// category 1 leaves the category wrong.
        /// </summary>
        void CheckAnswers()
        {
            int total = 0;
            bool isRight;
            foreach (ClassificationItem item in ImgContentList)
            {
                total += item.ImgContentList.Count;
                isRight = item.ImgContentListBackup.Count == item.ImgContentList.Count;
                foreach (ClassificationItemModel model in item.ImgContentList)
                {
                    model.IsRight = item.Index == model.Index;
                    if (!model.IsRight)
                    {
                        isRight = false;
                    }
                }
                item.IsRight = isRight;
            }
            // total counts placed items across all categories, so IsWrong flags an attempt where
            // nothing was placed.
            IsWrong = total == 0;
        }

        /// <summary>
        /// Each category saves its own contents; Restore reverses this per category.
        /// </summary>
        void Backup()
        {
            foreach (ClassificationItem item in ImgContentList)
            {
                item.Backup();
            }
        }

        void Restore()
        {
            foreach (ClassificationItem item in ImgContentList)
            {
                item.Restore();
            }
        }

        /// <summary>
        /// 打乱所有分类条目放入资源栏
        /// </summary>
        void GetAllItems()
        {
            // The handler is detached while Clear and the inserts run, so paging is not recomputed
            // on every change; it is reattached and run once at the end.
            _imgContentListAll.CollectionChanged -= _imgContentListAll_CollectionChanged;
            ClearList();
            _imgContentListAll.Clear();
            Random random = new Random();
            for (int i = 0; i < DefaultNum; i++)
            {
                ClassificationItem item = ImgContentList[i];
                foreach (ClassificationItemModel model in item.ImgContentListBackup)
                {
                    // Picks a random position from 0 to Count inclusive, which shuffles items as
                    // they arrive; with 2 items already present, Next(3) returns 0, 1 or 2.
                    int position = random.Next(_imgContentListAll.Count + 1);
                    // Clones are inserted, so the backup entries themselves never enter the
                    // resource bar.
                    _imgContentListAll.Insert(position, (ClassificationItemModel)model.Clone());
                }
            }
            HasResourceList = true;
            _imgContentListAll.CollectionChanged += _imgContentListAll_CollectionChanged;
            // Each reshuffle starts from the first page.
            ShowIndex = 0;
            _imgContentListAll_CollectionChanged(null, null);
        }

        /// <summary>
        /// Recomputes which resource-bar entries are visible and the state of the page buttons; it
        /// is called with null arguments whenever paging changes.
        /// </summary>
        void _imgContentListAll_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int count = _imgContentListAll.Count;
            // With more than PageSize items, ShowIndex is stepped back a page at a time until it
            // points inside the list, then clamped at 0. For example, with 5 items and ShowIndex
            // 8, it drops to 4; entries 4 only is shown, Pre is enabled and Next is disabled
            // because 4+4 is not below 5.
            if (count > PageSize)
            {
                while (ShowIndex >= count)
                {
                    ShowIndex -= PageSize;
                }
                if (ShowIndex < 0)
                {
                    ShowIndex = 0;
                }
                for (int i = 0; i < _imgContentListAll.Count; i++)
                {
                    _imgContentListAll[i].Show = i >= ShowIndex && i < ShowIndex + PageSize;
                }
                IsPreBtnEnable = ShowIndex > 0;
                IsNextBtnEnable = ShowIndex + PageSize < count;
                IsPreBtnVisible = IsNextBtnVisible = true;
                return;
            }
            // Four or fewer items all fit on one page, so the index resets and both page buttons
            // are hidden.
            ShowIndex = 0;
            for (int i = 0; i < _imgContentListAll.Count; i++)
            {
                _imgContentListAll[i].Show = true;
            }
            IsPreBtnVisible = IsNextBtnVisible = false;
        }

        public event Action<DesignerItem, Courseware> SelectMultRichBoxEvent;

        /// <summary>
        /// Raises the selection event only while editing and only when a handler is attached.
        /// </summary>
        void SelectMultRichBox()
        {
            if (IsEditedMode && SelectMultRichBoxEvent != null)
            {
                SelectMultRichBoxEvent(CurDesItem, Course);
            }
        }

        /// <summary>
        /// 打开提示栏
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                // Each read of the property returns a new command instance.
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = System.Windows.Visibility.Visible;
                    if (IsEditedMode)
                    {
                        // In edit mode, the grid's "TemText" rich text box is passed to the same
                        // handler that the categories' AddImageContentEvent uses, with a null
                        // second argument.
                        var richTextBox = grid.FindName("TemText") as BasicRichTextBox;
                        if (richTextBox != null)
                        {
                            DoAddImageContentEvent(richTextBox, null);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 关闭提示栏
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = System.Windows.Visibility.Collapsed;
                    // Closing recomputes whether the hint bar has content, using the base class's
                    // emptiness check.
                    HasInterpretation = !RichTextBoxIsEmpty();
                    SelectMultRichBox();
                });
            }
        }

        bool _showCheckBtn;
        [XmlIgnore]
        public bool ShowCheckBtn
        {
            get { return _showCheckBtn; }
            set
            {
                // ShowCheckBtn and ShowAnswerBtn exclude each other: setting one true sets the
                // other false, and the false assignment does not cascade back.
                _showCheckBtn = value;
                Notify("ShowCheckBtn");
                if (value)
                {
                    ShowAnswerBtn = false;
                }
            }
        }
        bool _showAnswerBtn;
        [XmlIgnore]
        public bool ShowAnswerBtn
        {
            get { return _showAnswerBtn; }
            set
            {
                _showAnswerBtn = value;
                Notify("ShowAnswerBtn");
                if (value)
                {
                    ShowCheckBtn = false;
                }
            }
        }
        /// <summary>
        /// 预览按钮
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> PreviewButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // Toggles between editing and play. The button state is reset first so that an
                    // earlier answer display does not carry over.
                    ShowAnswer = false;
                    if (IsEditedMode)
                    {
                        // The XML and resource-list snapshots must be taken before Backup and
                        // GetAllItems run, because ClearList empties every category and
                        // GetResourceList would then find nothing.
                        XML = SerializeToXml();
                        resourceList = GetResourceList();
                        HasInterpretation = !RichTextBoxIsEmpty();
                        ShowCheckBtn = true;
                        HasResourceList = true;
                        Backup();
                        GetAllItems();
                        // The mode flips only after the resource bar is built; GetCanFull then
                        // marks which shuffled items can open full-screen.
                        IsEditedMode = !IsEditedMode;
                        GetCanFull();
                    }
                    else
                    {
                        // Leaving play drops both snapshots and uses Restore to put the backed-up
                        // category contents back before editing resumes.
                        XML = "";
                        resourceList = null;
                        Restore();
                        HasResourceList = false;
                        IsEditedMode = !IsEditedMode;
                        grid.UpdateLayout();
                        SelectMultRichBox();
                    }
                });
            }
        }

        List<string> resourceList;
        [XmlIgnore]
        public List<string> ResourceList
        {
            get
            {
                // In play mode, returns the snapshot taken at preview start when one exists;
                // otherwise it scans the live categories.
                if (!IsEditedMode && resourceList != null) return resourceList;
                else return GetResourceList();
            }
        }
        /// <summary>
        /// Collects only the file-name part of each non-empty ContentImageName across all
        /// categories, keeping duplicates.
        /// </summary>
        List<string> GetResourceList()
        {
            List<string> resourceList = new List<string>();
            string contentImageName;
            foreach (var item in ImgContentList)
            {
                foreach (ClassificationItemModel model in item.ImgContentList)
                {
                    contentImageName = model.ContentImageName;
                    if (!string.IsNullOrEmpty(contentImageName))
                    {
                        resourceList.Add(Path.GetFileName(contentImageName));
                    }
                }
            }
            return resourceList;
        }
        /// <summary>
        /// Set on the first call, so IniPlay sets up play state at most once per instance.
        /// </summary>
        bool isInit;
        public void IniPlay()
        {
            if (isInit) return;
            isInit = true;
            //按钮状态
            HasInterpretation = !RichTextBoxIsEmpty();
            // Acts only when the instance is already out of editing mode. It repeats the
            // preview-entry setup but takes no XML or resource snapshot.
            if (!IsEditedMode)
            {
                ShowAnswer = false;
                ShowCheckBtn = true;
                HasResourceList = true;
                Backup();
                GetAllItems();
                GetCanFull();
            }
        }
        /// <summary>
        /// 判断按钮
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> CheckCommand
        {
            get
            {
                // Grades the attempt, turns the answer display on, swaps the check button for the
                // answer button, and hides the resource bar.
                return new DelegateCommand<Grid>((grid) =>
                {
                    ShowAnswer = true;
                    CheckAnswers();
                    ShowAnswerBtn = true;
                    HasResourceList = false;
                });
            }
        }

        bool _showAnswer;
        [XmlIgnore]
        public bool ShowAnswer
        {
            get { return _showAnswer; }
            set
            {
                _showAnswer = value;
                Notify("ShowAnswer");
            }
        }
        /// <summary>
        /// 显示答案按钮
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> ShowAnswerCommand
        {
            get
            {
                // Restore puts each category's backed-up items back, showing the intended
                // arrangement in place of the student's.
                return new DelegateCommand<Grid>((grid) =>
                {
                    Restore();
                    HasResourceList = false;
                    ShowAnswerBtn = false;
                    ShowAnswer = false;
                });
            }
        }
        /// <summary>
        /// 重做按钮
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> RedoCommand
        {
            get
            {
                // Puts the check button back, and GetAllItems empties the categories again and
                // reshuffles fresh clones into the resource bar.
                return new DelegateCommand<Grid>((grid) =>
                {
                    ShowCheckBtn = true;
                    ShowAnswer = false;
                    GetAllItems();
                    GetCanFull();
                });
            }
        }

        bool _isPreBtnEnable;
        [XmlIgnore]
        public bool IsPreBtnEnable
        {
            get { return _isPreBtnEnable; }
            set
            {
                _isPreBtnEnable = value;
                Notify("IsPreBtnEnable");
            }
        }
        bool _isNextBtnEnable;
        [XmlIgnore]
        public bool IsNextBtnEnable
        {
            get { return _isNextBtnEnable; }
            set
            {
                _isNextBtnEnable = value;
                Notify("IsNextBtnEnable");
            }
        }
        bool _isPreBtnVisible;
        [XmlIgnore]
        public bool IsPreBtnVisible
        {
            get { return _isPreBtnVisible; }
            set
            {
                _isPreBtnVisible = value;
                Notify("IsPreBtnVisible");
            }
        }
        bool _isNextBtnVisible;
        [XmlIgnore]
        public bool IsNextBtnVisible
        {
            get { return _isNextBtnVisible; }
            set
            {
                _isNextBtnVisible = value;
                Notify("IsNextBtnVisible");
            }
        }
        /// <summary>
        /// 删除一个小分类下的选中条目
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<Grid> DeleteItemCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // Expects the grid's DataContext to be a ClassificationItemModel; its Index
                    // selects the category it is removed from, and that category is then allowed
                    // to accept items again.
                    ClassificationItemModel del = grid.DataContext as ClassificationItemModel;
                    ImgContentList[del.Index].ImgContentList.Remove(del);
                    ImgContentList[del.Index].CanAdd = true;
                });
            }
        }

        /// <summary>
        /// 富文本失去焦点事件
        /// </summary>
        /// <returns>返回是是否为空</returns>
        [XmlIgnore]
        public DelegateCommand<RichTextBox> LostFocusCommand
        {
            get
            {
                return new DelegateCommand<RichTextBox>((textBox) =>
                {
                    // When a rich text box loses focus with an empty title document, its item is
                    // removed from the category selected by its Index, freeing that slot.
                    ClassificationItemModel cur = textBox.DataContext as ClassificationItemModel;
                    if (cur == null) return;
                    FlowDocument document = cur.TitleDocument;
                    bool isEmpty = RichTextBoxIsEmpty(document);
                    if (isEmpty)//判断富文本内容是否为空
                    {
                        ImgContentList[cur.Index].ImgContentList.Remove(cur);
                        ImgContentList[cur.Index].CanAdd = true;
                    }
                });
            }
        }
        #endregion
        #region 按钮事件
        /// <summary>
        /// 资源栏翻页按钮
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<string> PreNextCommand
        {
            get
            {
                return new DelegateCommand<string>((tag) =>
                {
                    // Moves ShowIndex by one page. The handler then corrects an out-of-range
                    // value: a negative value becomes 0, and a value past the end steps back.
                    if (tag == "pre")
                    {
                        ShowIndex -= PageSize;
                    }
                    else if (tag == "next")
                    {
                        ShowIndex += PageSize;
                    }
                    _imgContentListAll_CollectionChanged(null, null);
                });
            }
        }
        #endregion
        #region 序列化
        /// <summary>
        /// 将控件序列化为XML
        /// </summary>
        public string SerializeToXml()
        {
            // Serializes this instance as ClassificationCtrlViewModel through the shared helper.
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(ClassificationCtrlViewModel));
        }

        /// <summary>
        ///  从XML反序列化控件
        /// </summary>
        public static ClassificationCtrlViewModel DeserializeDataContractFromXml(string xml)
        {
            // Returns null when the helper's result is not a ClassificationCtrlViewModel, because
            // of the as cast.
            return TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(ClassificationCtrlViewModel)) as ClassificationCtrlViewModel;
        }
        #endregion

        #region 微课列表
        /// <summary>
        /// Builds the list for the full-screen viewer from the resource-bar items. Audio and video
        /// items are skipped and marked not full-screen. In image mode an item needs an image name;
        /// otherwise it needs non-empty title text. index is set to the 1-based position of
        /// current, for example 3 when current is the third item added, and is left unchanged if
        /// current is skipped.
        /// </summary>
        public List<ImageText> GetAllImage(ref int index,ClassificationItemModel current)
        {
            List<ImageText> ImageTextList = new List<ImageText>();
            ImageText imgText;
            foreach (var sm in ImgContentListAll)
            {
                if (sm.ShowAudio || sm.ShowVideo)
                {
                    sm.CanFull = false;
                    continue;
                }
                imgText = new ImageText();
                //图片模式
                if (DisplayMode == TeachingTemplateEnum.TemplateType.Image)
                {
                    if (string.IsNullOrEmpty(sm.ContentImageName)) continue; 
                    imgText.ContentImageName = sm.ContentImageName;
                    imgText.ShowImage = true;
                }
                else
                {
                    if (sm.RichTextBoxIsEmpty(sm.TitleDocument)) continue;
                    imgText.ContentDocumentString = ImageContentViewModel.SaveFlowDocument(sm.TitleDocument);
                    imgText.ContentTextStyle = sm.TitleTextStyle;
                }
                ImageTextList.Add(imgText);
                if (sm == current) index = ImageTextList.Count;
            }
            return ImageTextList;
        }

        /// <summary>
        /// 选项是否全部填满
        /// </summary>
        public void GetCanFull()
        {
            // Applies the same inclusion rule as GetAllImage to set CanFull on every resource-bar
            // item: false for audio or video, otherwise based on the image name in image mode or
            // the title text in other modes.
            foreach (var item in ImgContentListAll)
            {
                if (item.ShowAudio || item.ShowVideo)
                {
                    item.CanFull = false;
                    continue;
                }
                //图片模式
                if (DisplayMode == TeachingTemplateEnum.TemplateType.Image)
                {
                    item.CanFull = !string.IsNullOrEmpty(item.ContentImageName);
                }
                else
                {
                    item.CanFull = !item.RichTextBoxIsEmpty(item.TitleDocument);
                }
            }
        }
        #endregion
    }
}
