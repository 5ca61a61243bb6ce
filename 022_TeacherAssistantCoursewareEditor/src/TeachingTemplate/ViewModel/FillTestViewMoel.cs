/*
 * Runs the fill-in-the-blank exercise template. It keeps blank controls and their view models in
 * two parallel lists, places the blanks inline in the question rich text box, holds distractor
 * options, and switches between edit, answer/judge and preview states. In edit state,
 * AddChoiceCommand and AddTestChoiceCommand grow both lists, while DeleteTestChoiceCommand and the
 * inline container's Unloaded handler shrink them and renumber ChoiceIndex. Entering preview first
 * reads each option's rich text into AnswerText through GetListBoxItems. GetRandomList then
 * shuffles one tile per answer into FillTestRadomResource and splits the tiles into pages of
 * PageSize. SelectAnswerExcute links tiles to the selected blank through IsHadIndex, which relies
 * on each tile's ChoiceIndex equalling its position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Media.Effects;
using TeacherAssistant.CoursewareEditor.Model;
using GalleryState = TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.GalleryState;
using TemplateType = TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.TemplateType;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// For XmlSerializer, public members not marked XmlIgnore are written out alongside those
    /// marked XmlElement. That includes FillState, FillTestResource, FillTestRadomResource and
    /// ClozeTestCount, which carry no attribute.
    /// </summary>
    [XmlType("FillTestViewMoel")]
    public class FillTestViewMoel : ObservableObject
    {
        /// <summary>
        /// Callback signature used by RefreashPropertyVmCommand. The argument passed is this view
        /// model, after a new option has been added and selected.
        /// </summary>
        public delegate void RefreashPropertyVm(object obj);

        /// <summary>
        /// Number of shuffled answer tiles shown per preview page. The same value, 24, is also used
        /// as the default paragraph font size in InitParagraphBinding and for ClozeTopicModel.
        /// </summary>
        private const int PageSize = 24;

        [XmlIgnore]
        public RefreashPropertyVm RefreashPropertyVmCommand;

        #region 属性
        /// <summary>
        /// Designer item that is copied onto every option view model created by the two add
        /// methods.
        /// </summary>
        private DesignerItem _curDesItem;

        /// <summary>
        /// 选择题的选项
        /// </summary>
        private ObservableCollection<FillTestControlViewModel> _fillTestResource;

        /// <summary>
        /// 答题区显示的选择题序列
        /// </summary>
        private ObservableCollection<FillTestControlViewModel> _fillTestRadomResource = new ObservableCollection<FillTestControlViewModel>();

        /// <summary>
        /// Starts in Edit. The FillState setter pushes every later change down to each option's
        /// FillControlState.
        /// </summary>
        private GalleryState _fillState = GalleryState.Edit;

        /// <summary>
        /// The option most recently added, or the one left current after a deletion. Preview reset
        /// sets it back to null.
        /// </summary>
        private FillTestControlViewModel _currentTestResource;
        
        /// <summary>
        /// Backing value for ClozeTestCount. It is reassigned to FillTestResource.Count after every
        /// add or delete so the layout properties follow the option count.
        /// </summary>
        private int _clozeTestCount;

        /// <summary>
        /// Index of the most recently added or current option within FillTestResource. It is also
        /// used to pick which control to select after an add.
        /// </summary>
        private int _choiceIndex;

        /// <summary>
        /// Controls the analysis area. It is set to Visible by preview and back, and to Collapsed
        /// by the analysis button.
        /// </summary>
        private Visibility _isShowAnalyse;

        /// <summary>
        /// Kept parallel to FillTestResource: the same index refers to a blank control and its view
        /// model. Inserts and removals always touch both lists together.
        /// </summary>
        private List<FillTestControl> _fillTestControl = new List<FillTestControl>();

        /// <summary>
        /// Maps each inline container placed in the question text to its blank control. The
        /// Unloaded handler uses it when the container's Child is no longer available.
        /// </summary>
        private Dictionary<InlineUIContainer, FillTestControl> _fillTestInlineContainer = new Dictionary<InlineUIContainer, FillTestControl>();

        /// <summary>
        /// Keyed by the GUID string in ClozeControlId. Only AddChoiceCommand fills it, so
        /// distractor options never appear here.
        /// </summary>
        private Dictionary<string, FillTestControlViewModel> _fillTestControlContainer = new Dictionary<string, FillTestControlViewModel>();

        private FontModel _clozeTopicModel = new FontModel();

        private FontModel _analyseModel = new FontModel();

        [XmlIgnore]
        public ICommand AddChoice { get; set; }

        [XmlIgnore]
        public ICommand AddTestChoice { get; set; }

        [XmlIgnore]
        public ICommand DeleteTestChoice { get; set; }

        [XmlIgnore]
        public ICommand ClozeTestChoice { get; set; }

        [XmlIgnore]
        public ICommand EditModeBtn { get; set; }

        [XmlIgnore]
        public ICommand FillEditModeBtn { get; set; }

        [XmlIgnore]
        public ICommand AnalyseModeBtn { get; set; }

        [XmlIgnore]
        public ICommand PreviewModeBtn { get; set; }

        [XmlIgnore]
        public ICommand RedoModeBtn { get; set; }

        [XmlIgnore]
        public ICommand BackModeBtn { get; set; }

        [XmlIgnore]
        public ICommand GotFocusCommand { get; set; }

        [XmlIgnore]
        public ICommand MouseDownCommand { get; set; }

        [XmlIgnore]
        public ICommand SelectAnswerCommand { get; set; }

        /// <summary>
        /// Raises a change notification for GotFocusCommand. The constructor never creates that
        /// command, so bindings only see it after it is assigned from outside and this is called.
        /// </summary>
        public void UpdateBinding()
        {
            this.Notify("GotFocusCommand");
        }

        [XmlIgnore]
        public ICommand PageCommand { get; set; }

        private DesignerItem _parentItem;

        private Courseware _course;

        private DisplayMode _fillTestMode;

        [XmlIgnore]
        public FontModel ClozeTopicModel
        {
            // The setter replaces the whole font model. The constructor uses it to install the
            // cloze defaults, so bindings are notified of the new instance.
            get { return _clozeTopicModel; }
            set
            {
                _clozeTopicModel = value;
                this.Notify("ClozeTopicModel");
            }
        }


        [XmlIgnore]
        public FontModel AnalyseModel
        {
            get { return _analyseModel; }
            set
            {
                _analyseModel = value;
                this.Notify("AnalyseModel");
            }
        }
        #endregion

        #region 继续学习相关属性
        /// <summary>
        /// Visibility's default enum value is Visible, so the add-distractor button shows until
        /// ClozeTestCount reaches 10.
        /// </summary>
        private Visibility _buttonVisibility;

        /// <summary>
        /// The three width defaults match what ClozeTestCount applies for four or fewer options:
        /// 885 for the grid and button, 845 for each item.
        /// </summary>
        private double _itemGirdWidth = 885;

        private double _itemWidth = 845;

        private double _buttonWidth = 885;

        private Thickness _buttonThickness = new Thickness(0);

        private Visibility _clozeTopicVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts as an empty string rather than null. The Media setter notifies only when the
        /// value actually changes.
        /// </summary>
        private string _media = "";
        #endregion
        #region 初始化变量
        /// <summary>
        /// Copied onto every option each time IsEditedMode is set to false, so the options follow
        /// the template type shown in preview.
        /// </summary>
        private TemplateType _templateModel;

        /// <summary>
        /// 正在加载
        /// </summary>
        private Boolean _isLoaded;

        /// <summary>
        /// 解析
        /// </summary>
        [XmlIgnore]
        public BasicRichTextBox AnalyseBox;

        /// <summary>
        /// 主题
        /// </summary>
        [XmlIgnore]
        public BasicRichTextBox FillTestBox;

        /// <summary>
        /// 是否有解析
        /// </summary>
        private Boolean _hasInterpretation;

        /// <summary>
        /// MultiPage, IsPref and IsNext are all recomputed from currentPage and pageCount in
        /// GetRandomList and SetCurrentPage.
        /// </summary>
        private bool _multiPage;

        private bool _isPref;

        private bool _isNext;
        #endregion


        #region 实体解析
        /// <summary>
        /// Persisted layout width. It is rewritten by the ClozeTestCount setter, so any stored
        /// value is overwritten as soon as the count is set.
        /// </summary>
        [XmlElement]
        public double ItemGridWidth
        {
            get { return _itemGirdWidth; }
            set
            {
                _itemGirdWidth = value;
                Notify("ItemGridWidth");
            }
        }

        [XmlElement]
        public double ItemWidth
        {
            get { return _itemWidth; }
            set
            {
                _itemWidth = value;
                Notify("ItemWidth");
            }
        }
        [XmlElement]
        public double ButtonWidth
        {
            get { return _buttonWidth; }
            set
            {
                _buttonWidth = value;
                Notify("ButtonWidth");
            }
        }

        /// <summary>
        /// 获取或设置Button所在容器的Margin
        /// </summary>
        [XmlElement]
        public Thickness ButtonThickness
        {
            get { return _buttonThickness; }
            set
            {
                _buttonThickness = value;
                Notify("ButtonThickness");
            }
        }

        /// <summary>
        /// 获取或设置干扰选项按钮的可见性
        /// </summary>
        [XmlElement]
        public Visibility ButtonVisibility
        {
            get { return _buttonVisibility; }
            set
            {
                _buttonVisibility = value;
                Notify("ButtonVisibility");
            }
        }

        /// <summary>
        /// 获取或设置完型填空设置的可见性
        /// </summary>
        [XmlElement]
        public Visibility ClozeTopicVisibility
        {
            get { return _clozeTopicVisibility; }
            set
            {
                _clozeTopicVisibility = value;
                Notify("ClozeTopicVisibility");
            }
        }




        /// <summary>
        /// 选择题音频
        /// </summary>
        [XmlElement]
        public string Media
        {
            get { return _media; }
            set
            {
                // The equality guard avoids raising a notification when the same path is assigned
                // again.
                if (_media != value)
                {
                    _media = value;
                    Notify("Media");
                }
            }
        }


        [XmlElement]
        public TemplateType TemplateModel
        {
            get
            {
                return _templateModel;
            }
            set
            {
                _templateModel = value;
                Notify("TemplateModel");
            }
        }


        [XmlIgnore]
        public Boolean IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                this.Notify("IsLoaded");
            }
        }

        [XmlIgnore]
        public Boolean HasInterpretation
        {
            get { return _hasInterpretation; }
            set { _hasInterpretation = value; this.Notify("HasInterpretation"); }
        }

        /// <summary>
        /// A plain auto-property with no notification. While it is true, inlineUiContainer_Unloaded
        /// returns at once, so containers that unload in that period keep their options.
        /// </summary>
        [XmlIgnore]
        public bool IsSwitchPage { get; set; }

        /// <summary>
        /// True only when the shuffled tiles need more than one page. GetRandomList sets it as
        /// pageCount &gt; 1.
        /// </summary>
        [XmlIgnore]
        public bool MultiPage
        {
            get { return _multiPage; }
            set
            {
                if (_multiPage != value)
                {
                    _multiPage = value;
                    Notify("MultiPage");
                }
            }
        }

        [XmlIgnore]
        public bool IsPref
        {
            get
            {
                return _isPref;
            }
            set
            {
                if (_isPref != value)
                {
                    _isPref = value;
                    Notify("IsPref");
                }
            }
        }

        [XmlIgnore]
        public bool IsNext
        {
            get
            {
                return _isNext;
            }
            set
            {
                if (_isNext != value)
                {
                    _isNext = value;
                    Notify("IsNext");
                }
            }
        }
        #endregion
        #region 初始化方法
        /// <summary>
        /// Creates every command except GotFocusCommand, which is left for the host to assign.
        /// FillTestResource is created through its property so a change notification is raised.
        /// </summary>
        public FillTestViewMoel()
        {
            FillTestResource = new ObservableCollection<FillTestControlViewModel>();
            AddChoice = new DelegateCommand<object[]>(AddChoiceCommand);
            AddTestChoice = new DelegateCommand<object>(AddTestChoiceCommand);
            DeleteTestChoice = new DelegateCommand<object[]>(DeleteTestChoiceCommand);
            EditModeBtn = new DelegateCommand<object>(EditModeBtnCommand);
            FillEditModeBtn = new DelegateCommand<object>(FillEditModeBtnCommand);
            AnalyseModeBtn = new DelegateCommand<object>(AnalyseModeBtnCommand);
            PreviewModeBtn = new DelegateCommand<object[]>(PreviewModeBtnCommand);
            RedoModeBtn = new DelegateCommand<object[]>(RedoModeBtnCommand);
            BackModeBtn = new DelegateCommand<object[]>(BackModeBtnCommand);
            MouseDownCommand = new DelegateCommand<object>(MouseDownExcute);
            SelectAnswerCommand = new DelegateCommand<object[]>(SelectAnswerExcute);
            PageCommand = new DelegateCommand<object>(PageExcute);
            //完型填空的默认字体大小和字体
            AnalyseModel.FontSize = 30;
            AnalyseModel.FontFamily = new FontFamily("微软雅黑");
            // Replaces the field-initialized model with one that is top-aligned and left-aligned,
            // with the font family named here and size PageSize (24).
            ClozeTopicModel = new FontModel()
            {
                TextVerticalAlignment = VerticalAlignment.Top,
                FontAlign = TextAlignment.Left,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = PageSize
            };
            // _titleDocument is created by its field initializer before this body runs, so it can
            // be configured here without a null check.
            TitleDocument.FontSize = 24;
            TitleDocument.FontFamily = new FontFamily("微软雅黑");
        }

        /// <summary>
        /// Builds a paragraph whose TextAlignment is bound two-way to a FontAlign member under the
        /// given path on this instance. For example, "ClozeTopicModel" binds to
        /// ClozeTopicModel.FontAlign, so alignment edits in the text are written back to the model.
        /// A Run is added only when defaultText is non-empty.
        /// </summary>
        protected Paragraph InitParagraphBinding(string bingdingString, string defaultText = "")
        {
            Paragraph paragraph = new Paragraph();
            Binding fontAlignTitleBind = new Binding(bingdingString + ".FontAlign");
            fontAlignTitleBind.Source = this;
            fontAlignTitleBind.Mode = BindingMode.TwoWay;
            paragraph.SetBinding(Block.TextAlignmentProperty, fontAlignTitleBind);
            paragraph.FontFamily = new FontFamily("微软雅黑");
            paragraph.FontSize = PageSize;
            if (!string.IsNullOrEmpty(defaultText))
            {
                Run run = new Run();
                run.Text = defaultText;
                paragraph.Inlines.Add(run);
            }
            return paragraph;
        }
        #endregion
        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Tears everything down. FillTestControl, FillTestInlineContainer, FillTestResource,
            // FillTestRadomResource and FillTestControlContainer all end up null, and
            // CurrentTestResource is cleared too.
            if (FillTestControl != null)
            {
                for (int i = 0; i < FillTestControl.Count; i++)
                {
                    FillTestControl[i] = null;
                }
                FillTestControl.Clear();
                FillTestControl = null;
                System.GC.Collect();
            }

            CurrentTestResource = null;
            if (FillTestInlineContainer != null)
            {
                // Copies the dictionary's controls into an array, clears the entries, and then
                // empties the dictionary itself.
                FillTestControl[] arrFillTestInlineContainerControl = FillTestInlineContainer.Values.ToArray<FillTestControl>();
                for (int i = 0; i < arrFillTestInlineContainerControl.Length; i++)
                {
                    arrFillTestInlineContainerControl[i] = null;
                }
                FillTestInlineContainer.Clear();
                FillTestInlineContainer = null;
            }
            
            if (FillTestResource != null)
            {
                for (int i = 0; i < FillTestResource.Count; i++)
                {
                    FillTestResource[i] = null;
                }
                FillTestResource.Clear();
                FillTestResource = null;
            }
            if (FillTestRadomResource != null)
            {
                for (int i = 0; i < FillTestRadomResource.Count; i++)
                {
                    FillTestRadomResource[i] = null;
                }
                FillTestRadomResource.Clear();
                FillTestRadomResource = null;
            }
            // Unlike the other collections, FillTestControlContainer is cleared without a null
            // check, so it must still exist when Clear runs.
            FillTestControlContainer.Clear();
            FillTestControlContainer = null;
        }
        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            get { return _curDesItem; }
            set { _curDesItem = value; }
        }

        /// <summary>
        /// The setter writes the new state into every option's FillControlState before notifying.
        /// New options copy FillState themselves in the add methods. FillTestResource must be
        /// non-null when this is assigned.
        /// </summary>
        public GalleryState FillState
        {
            get { return _fillState; }
            set
            {
                _fillState = value;
                FillTestResource.ToList().ForEach(item => item.FillControlState = value);
                Notify("FillState");
            }
        }

        /// <summary>
        /// Ordered list of options. Blanks are inserted at the index of their position in the
        /// question text, and distractors are appended at the end.
        /// </summary>
        public ObservableCollection<FillTestControlViewModel> FillTestResource
        {
            get { return _fillTestResource; }
            set { _fillTestResource = value; Notify("FillTestResource"); }
        }

        /// <summary>
        /// Rebuilt from scratch by GetRandomList on every preview or redo. Each tile's ChoiceIndex
        /// equals its position in this list.
        /// </summary>
        public ObservableCollection<FillTestControlViewModel> FillTestRadomResource
        {
            get { return _fillTestRadomResource; }
            set { _fillTestRadomResource = value; Notify("FillTestRadomResource"); }
        }

        [XmlIgnore]
        public FillTestControlViewModel CurrentTestResource
        {
            get { return _currentTestResource; }

            set { _currentTestResource = value; Notify("CurrentTestResource"); }
        }
        [XmlIgnore]
        public List<FillTestControl> FillTestControl
        {
            get { return _fillTestControl; }
            set { _fillTestControl = value; Notify("FillTestControl"); }
        }

        [XmlIgnore]
        public Dictionary<InlineUIContainer, FillTestControl> FillTestInlineContainer
        {
            get { return _fillTestInlineContainer; }
            set { _fillTestInlineContainer = value; Notify("FillTestInlineContainer"); }
        }
        [XmlIgnore]
        public Dictionary<string, FillTestControlViewModel> FillTestControlContainer
        {
            get { return _fillTestControlContainer; }
            set { _fillTestControlContainer = value; Notify("FillTestControlContainer"); }
        }
        /// <summary>
        /// 获取或设置完型填空的选项总数
        /// </summary>
        public int ClozeTestCount
        {
            get { return _clozeTestCount; }
            set
            {
                _clozeTestCount = value;
                // The count drives the layout. At 10 or more the add-distractor button is hidden.
                // Above 4 items switch to half width (390 within 430). At exactly 5 the button
                // sits beside the last item with margin (20,6). Beyond that it is pulled back 430
                // and moved down 60 per extra item; for example, 7 gives (-430, 6+60*2 = 126).
                if (ClozeTestCount >= 10)
                {
                    ButtonVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    ButtonVisibility = Visibility.Visible;
                }
                if (ClozeTestCount > 4)
                {
                    ItemWidth = 390;
                    ItemGridWidth = 430;
                    ButtonWidth = 430;
                    if (ClozeTestCount == 5)
                    {
                        ButtonThickness = new Thickness(20, 6, 0, 0);
                    }
                    else
                    {
                        ButtonThickness = new Thickness(-430, 6 + 60 * (ClozeTestCount - 5), 0, 0);
                    }
                }
                else
                {
                    ItemWidth = 845;
                    ItemGridWidth = 885;
                    ButtonWidth = 885;
                    ButtonThickness = new Thickness(0);
                }
                Notify("ClozeTestCount");
            }
        }

        [XmlIgnore]
        public int ChoiceIndex
        {
            get { return _choiceIndex; }
            set { _choiceIndex = value; Notify("ChoiceIndex"); }
        }

        [XmlIgnore]
        public Visibility IsShowAnalyse
        {
            get { return _isShowAnalyse; }
            set
            {
                _isShowAnalyse = value;
                Notify("IsShowAnalyse");
            }
        }
        [XmlIgnore]
        public DesignerItem ParentItem
        {
            get { return _parentItem; }
            set { _parentItem = value; }
        }

        [XmlIgnore]
        public Courseware Course
        {
            get { return _course; }
            set { _course = value; }
        }

        [XmlIgnore]
        public DisplayMode FillTestMode
        {
            get { return _fillTestMode; }
            set { _fillTestMode = value; Notify("FillTestMode"); }
        }

        /// <summary>
        /// Persisted question document text. This class only stores it and raises notifications; it
        /// never fills it itself.
        /// </summary>
        [XmlElement]
        public string FillTestDocumentString
        {
            get { return fillTestDocumentString; }
            set { fillTestDocumentString = value; Notify("FillTestDocumentString"); }
        }

        [XmlElement]
        public string AnalyseDocumentString
        {
            get { return analyseDocumentString; }
            set { analyseDocumentString = value; Notify("AnalyseDocumentString"); }
        }
        private string fillTestDocumentString = string.Empty;
        private string analyseDocumentString = string.Empty;

        /// <summary>
        /// Starts in edit mode. FillEditModeBtnCommand sets it to true and PreviewModeBtnCommand
        /// sets it to false.
        /// </summary>
        private bool _isEditedMode = true;
        [XmlIgnore]
        public bool IsEditedMode
        {
            set 
            {
                // Every assignment of false copies TemplateModel into each option, even when the
                // mode is already false. The notification below fires only on an actual change.
                if (value == false)
                {
                    foreach (var item in this.FillTestResource)
                    {
                        item.TemplateModel = this.TemplateModel;
                    }
                }
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    Notify("IsEditedMode");
                }
            }
            get { return _isEditedMode; }
        }

        /// <summary>
        /// Preview状态下答题区的显示
        /// </summary>
        /// <param name="obj"></param>
        public void PreviewModeBtnCommand(object[] obj)
        {
            // Runs before the obj null check, so AnalyseBox must be set even if obj is null.
            // obj[0] is expected to be the options ListBox and obj[1] the question rich text box.
            CheckHasInterpretation();
            if (obj != null)
            {
                // Takes an XML snapshot of the FillTest hosted by ParentItem. This requires
                // ParentItem to be set and to hold a FillTest. FillEditModeBtnCommand clears the
                // snapshot again.
                XML = (this.ParentItem.Content as FillTest).Save(null).ToString();

                IsShowAnalyse = System.Windows.Visibility.Visible;

                // Must be set before SetLineHeight runs further down, because that method uses
                // computed line heights only in Preview state.
                FillState = GalleryState.Preview;
                if (FillTestResource != null)
                {
                    // Resets every option's answer state. An IsHadIndex of -1 means the blank is
                    // not linked to any tile.
                    foreach (var item in FillTestResource.ToList())
                    {
                        item.ShowText = "";
                        item.IsHadIndex = -1;
                        item.IsHadAnswer = false;
                    }
                }
                IsEditedMode = false;
                System.Windows.Controls.ListBox choicelist = obj[0] as System.Windows.Controls.ListBox;
                if (choicelist != null)
                {
                    // With default arguments this saves every option and refreshes its AnswerText.
                    // GetRandomList builds the tiles from AnswerText, so this call has to come
                    // first.
                    GetListBoxItems(choicelist);
                }

                BasicRichTextBox fillTest = obj[1] as BasicRichTextBox;
                if (fillTest != null)
                {
                    SetLineHeight(fillTest);
                }
                GetRandomList();
            }
        }

        #region 添加删除选择题

        /// <summary>
        /// Inserts a new blank at the caret of the question box given in obj[0]. Both limit checks
        /// run before obj is examined. The list may hold at most 10 options, and at most 8 existing
        /// answer blanks, so even after this insertion one slot is left for a distractor.
        /// </summary>
        public void AddChoiceCommand(object[] obj)
        {
            try
            {
                if (this.FillTestResource.Count >= 10)
                {
                    LocalMessageBoxShow.Show("提示", "最多不能超过10个选项", false);
                    return;
                }
                if (this.FillTestResource.Where(item => item.IsAnswerBox).Count() >= 9)
                {
                    LocalMessageBoxShow.Show("提示", "必须有一个干扰选项", false);
                    return;
                }
                if (obj == null)
                    return;

                BasicRichTextBox currentRichTextBox = obj[0] as BasicRichTextBox;
                if (currentRichTextBox == null)
                    return;

                // Position of the new blank among the blanks already in the text. It is used as
                // the insertion index into both parallel lists.
                int currentIndex = GetControlIndex(currentRichTextBox);

                FillTestControlViewModel addControlViewModel = new FillTestControlViewModel();
                addControlViewModel.CurDesItem = this.CurDesItem;
                FillTestControl fc = new FillTestControl();
                // A fresh GUID ties the control to its view model and becomes the key in
                // FillTestControlContainer.
                fc.ClozeControlId = Guid.NewGuid().ToString();
                addControlViewModel.ClozeControlId = fc.ClozeControlId;
                fc.DataContext = addControlViewModel;
                // This constructor places the control into the document at the caret position.
                InlineUIContainer inlineUiContainer = new InlineUIContainer(fc, currentRichTextBox.CaretPosition);
                // Selects from the document start to the document end of the text that now
                // contains the container. The caret is then moved past the container below.
                currentRichTextBox.Selection.Select(inlineUiContainer.ContentStart.DocumentStart, inlineUiContainer.ContentEnd.DocumentEnd);
                // The context-menu handler suppresses the menu on the embedded blank. The Unloaded
                // handler is what removes the option when the container is deleted from the text.
                inlineUiContainer.ContextMenuOpening += inlineUiContainer_ContextMenuOpening;
                inlineUiContainer.Unloaded += inlineUiContainer_Unloaded;
                inlineUiContainer.BaselineAlignment = BaselineAlignment.Center;
                if (!FillTestInlineContainer.ContainsKey(inlineUiContainer))
                {
                    FillTestInlineContainer.Add(inlineUiContainer, fc);
                }

                if (!FillTestControlContainer.ContainsKey(fc.ClozeControlId))
                {
                    FillTestControlContainer.Add(fc.ClozeControlId, addControlViewModel);
                }
                if (this._fillTestControl == null)
                {
                    this._fillTestControl = new List<FillTestControl>();
                }
                // Inserting at the same index in both lists keeps each control aligned with its
                // view model.
                FillTestControl.Insert(currentIndex, fc);
                FillTestResource.Insert(currentIndex, addControlViewModel);
                currentRichTextBox.ShowWatermak = false;
                currentRichTextBox.CaretPosition = inlineUiContainer.ElementEnd;

                addControlViewModel.FillControlState = this.FillState;
                ChoiceIndex = FillTestResource.IndexOf(addControlViewModel);

                // Every option, including distractors, stores the current number of answer blanks.
                FillTestResource
                 .ToList()
                 .ForEach(item =>
                  item.ChoiceCount = FillTestResource.Where(a => a.IsAnswerBox).ToList().Count);

                // Only entries from the insertion point onward shift, so renumbering starts there.
                // Earlier entries keep their ChoiceIndex.
                for (int i = currentIndex; i < FillTestResource.Count; i++)
                {
                    FillTestResource[i].ChoiceIndex = FillTestResource.IndexOf(FillTestResource[i]);
                }

                addControlViewModel.ChoiceIndex = ChoiceIndex;
                ClozeTestCount = FillTestResource.Count;

                addControlViewModel.Course = this.Course;
                CurrentTestResource = addControlViewModel;
                // Deselects everything, then selects only the new blank, both on the control and
                // on its view model.
                FillTestControl.ForEach(a => { a.IsSelected = false; });
                FillTestResource.ToList().ForEach(a => { a.IsSelect = false; });
                FillTestControl[ChoiceIndex].IsSelected = true;
                FillTestResource[ChoiceIndex].IsSelect = true;
                if (RefreashPropertyVmCommand != null)
                {
                    RefreashPropertyVmCommand(this);
                }
                // The caret is set past the container again after the refresh callback. The box
                // then takes focus, and its RTBScale is reapplied through
                // RichTextBoxUtils.SetControlScale.
                currentRichTextBox.CaretPosition = inlineUiContainer.ElementEnd;
                currentRichTextBox.Focus();
                RichTextBoxUtils.SetControlScale(currentRichTextBox, currentRichTextBox.RTBScale);
            }
            catch (Exception ex)
            {
                // Any exception is logged at Info level and swallowed, so the command never throws
                // to its caller.
                Logger.Log.Info("完形填空插入选项报错:" + ex);
            }
        }

        public void inlineUiContainer_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the context menu from opening over the embedded
            // blank.
            e.Handled = true;
        }

        /// <summary>
        /// Counts the inline containers whose end offset lies at or before the caret offset. Only
        /// top-level paragraphs and paragraphs placed directly inside list items are searched. For
        /// example, with blanks ending at offsets 5 and 12 and the caret at 10, the result is 1, so
        /// the new blank lands between them.
        /// </summary>
        private int GetControlIndex(BasicRichTextBox richBox)
        {
            int index = 0;
            int offset = richBox.Document.ContentStart.GetOffsetToPosition(richBox.CaretPosition);
            for (int i = 0; i < richBox.Document.Blocks.Count; i++)
            {
                var block = richBox.Document.Blocks.ToList()[i];
                if (block is List)
                {
                    List list = block as List;
                    foreach(ListItem item in list.ListItems)
                    {
                        foreach (var subBlock in item.Blocks)
                        {
                            Paragraph paragraph = subBlock as Paragraph;
                            if (paragraph != null)
                            {
                                foreach (var inline in paragraph.Inlines)
                                {
                                    if (inline is InlineUIContainer && offset >= richBox.Document.ContentStart.GetOffsetToPosition(inline.ContentEnd))
                                    {
                                        index++;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Paragraph paragraph = block as Paragraph;
                    if (paragraph != null)
                    {
                        foreach (var inline in paragraph.Inlines)
                        {
                            if (inline is InlineUIContainer && offset >= richBox.Document.ContentStart.GetOffsetToPosition(inline.ContentEnd))
                            {
                                index++;
                            }
                        }
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Appends a distractor option to both lists. It adds nothing to the question text, so no
        /// inline container or ClozeControlId is created. It is refused when 10 options already
        /// exist or when 9 non-answer options already exist.
        /// </summary>
        public void AddTestChoiceCommand(object obj)
        {
            try
            {
                if (this.FillTestResource.Count < 10)
                {
                    if (this.FillTestResource.Where(item => !item.IsAnswerBox).Count() < 9)
                    {
                        FillTestControlViewModel addControlViewModel = new FillTestControlViewModel();
                        addControlViewModel.CurDesItem = this.CurDesItem;
                        addControlViewModel.IsAnswerBox = false;
                        FillTestControl fc = new FillTestControl();
                        fc.DataContext = addControlViewModel;
                        if (this._fillTestControl == null)
                        {
                            this._fillTestControl = new List<FillTestControl>();
                        }
                        FillTestControl.Add(fc);
                        FillTestResource.Add(addControlViewModel);
            
                        addControlViewModel.FillControlState = this.FillState;

                        ChoiceIndex = FillTestResource.IndexOf(addControlViewModel);

                        FillTestResource
                         .ToList()
                         .ForEach(item =>
                          item.ChoiceCount = FillTestResource.Where(a => a.IsAnswerBox).ToList().Count);

                        // Renumbers every option. Appending does not shift earlier entries, so
                        // this simply rewrites each ChoiceIndex with its current position.
                        for (int i = 0; i < FillTestResource.Count; i++)
                        {
                            FillTestResource[i].ChoiceIndex = FillTestResource.IndexOf(FillTestResource[i]);
                        }

                        addControlViewModel.ChoiceIndex = ChoiceIndex;
                        ClozeTestCount = FillTestResource.Count;

                        addControlViewModel.Course = this.Course;
                        CurrentTestResource = addControlViewModel;

                        // Deselects every control and selects only the new option's view model.
                        // Distractors have no control in the text to highlight.
                        FillTestControl.ForEach(a => { a.IsSelected = false; });
                        FillTestResource.ToList().ForEach(a => { a.IsSelect = false; });
                        FillTestResource[ChoiceIndex].IsSelect = true;
                        if (RefreashPropertyVmCommand != null)
                        {
                            RefreashPropertyVmCommand(this);
                        }
                        
                    }
                    else
                    {
                        LocalMessageBoxShow.Show("提示", "必须有一个正确选项", false);
                        return;
                    }
                }
                else
                {
                    LocalMessageBoxShow.Show("提示", "最多不能超过10个选项", false);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Info("插入干扰选项报错:" + ex);
            }
        }


        /// <summary>
        /// obj[0] is an option's rich text box whose DataContext is that option's view model, and
        /// obj[1] is the options ListBox. The option's ChoiceIndex is used directly as the index
        /// into both parallel lists, so it must be current.
        /// </summary>
        public void DeleteTestChoiceCommand(object[] obj)
        {
            try
            {
                if (obj != null)
                {
                    BasicRichTextBox currentRichBox = obj[0] as BasicRichTextBox;
                    if (currentRichBox != null && currentRichBox.DataContext is FillTestControlViewModel)
                    {
                        FillTestControlViewModel _currentFillTestControlResource = currentRichBox.DataContext as FillTestControlViewModel;
                        ListBox listBox = obj[1] as ListBox;
                        FillTestControl _currentControl = FillTestControl[_currentFillTestControlResource.ChoiceIndex];
                        FillTestControlViewModel _currentTestResource = FillTestResource[_currentFillTestControlResource.ChoiceIndex];
                        if (_currentControl != null)
                        {
                            _currentControl.IsSelected = false;
                            _currentTestResource.IsSelect = false;
                            // Saves only the option being deleted, matched by its ChoiceIndex,
                            // before it is removed.
                            GetListBoxItems(listBox, false, _currentTestResource.ChoiceIndex);
                            FillTestResource.Remove(_currentTestResource);
                            FillTestControl.Remove(_currentControl);
                            FillTestResource
                             .ToList()
                             .ForEach(item =>
                              item.ChoiceCount = FillTestResource.Where(a => a.IsAnswerBox).ToList().Count);

                            // After a removal every later entry shifts down, so all indexes are
                            // rewritten.
                            foreach (var item in FillTestResource)
                            {
                                item.ChoiceIndex = FillTestResource.IndexOf(item);
                            }
                            ClozeTestCount = FillTestResource.Count;

                            // The last remaining option becomes current. If the list is now empty,
                            // CurrentTestResource and ChoiceIndex keep their previous values.
                            if(FillTestResource.Count != 0)
                            {
                                CurrentTestResource = FillTestResource[ClozeTestCount - 1];
                                ChoiceIndex = ClozeTestCount - 1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Info("删除干扰选项报错:" + ex);
            }

        }


        /// <summary>
        /// Removes a blank whose inline container was deleted from the question text. Nothing
        /// happens without a ParentItem or while IsSwitchPage is true. The question box and options
        /// list are found by the names "FillTestBox" and "InsetBlankBox" in the hosting FillTest.
        /// </summary>
        public void inlineUiContainer_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.ParentItem != null && !IsSwitchPage)
            {
                FillTest currentFillTest = this.ParentItem.Content as FillTest;
                if (currentFillTest != null)
                {
                    BasicRichTextBox fillTestBox = currentFillTest.FindName("FillTestBox") as BasicRichTextBox;
                    ListBox choicelist = currentFillTest.FindName("InsetBlankBox") as ListBox;

                    InlineUIContainer inlineUIContainer = sender as InlineUIContainer;

                    if (inlineUIContainer != null && fillTestBox != null)
                    {
                        // A container whose ElementEnd has no valid layout is taken as removed
                        // from the document. Containers that merely unload while still laid out
                        // are left alone.
                        if(!inlineUIContainer.ElementEnd.HasValidLayout)
                        {
                            // The control is taken from the container's Child first, falling back
                            // to the dictionary entry recorded when the blank was added.
                            FillTestControl _currentControl = inlineUIContainer.Child as FillTestControl;

                            if (_currentControl == null && FillTestInlineContainer.ContainsKey(inlineUIContainer))
                            {
                                FillTestInlineContainer.TryGetValue(inlineUIContainer, out _currentControl);
                            }

                            if (_currentControl != null)
                            {
                                FillTestControlViewModel _currentTestResource = _currentControl.DataContext as FillTestControlViewModel;
                                if (_currentTestResource != null)
                                {
                                    _currentControl.IsSelected = false;
                                    _currentTestResource.IsSelect = false;
                                    // Saves the removed option's text first, then drops it from
                                    // the map and both lists. The answer-blank count and every
                                    // index are then recomputed, as in DeleteTestChoiceCommand.
                                    GetListBoxItems(choicelist, false, _currentTestResource.ChoiceIndex);
                                    FillTestInlineContainer.Remove(inlineUIContainer);
                                    FillTestResource.Remove(_currentTestResource);
                                    FillTestControl.Remove(_currentControl);
                                    FillTestResource
                                     .ToList()
                                     .ForEach(item =>
                                      item.ChoiceCount = FillTestResource.Where(a => a.IsAnswerBox).ToList().Count);


                                    foreach (var item in FillTestResource)
                                    {
                                        item.ChoiceIndex = FillTestResource.IndexOf(item);
                                    }
                                    ClozeTestCount = FillTestResource.Count;
                                    if (FillTestResource.Count != 0)
                                    {
                                        CurrentTestResource = FillTestResource[ClozeTestCount - 1];
                                        ChoiceIndex = ClozeTestCount - 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region 命令集
        public void EditModeBtnCommand(object obj)
        {
            if (obj != null)
            {
                // "answer" and "judge" switch the state. Any other string leaves FillState
                // unchanged, but the selection below is still cleared.
                switch (obj.ToString())
                {
                    case "answer":
                        FillState = GalleryState.Answer;
                        break;
                    case "judge":
                        FillState = GalleryState.Judge;
                        break;
                }
                FillTestControl.ForEach(a => { a.IsSelected = false; });
                FillTestResource.ToList().ForEach(a => { a.IsSelect = false; });
            }
        }
        public void FillEditModeBtnCommand(object obj )
        {
            if (obj != null)
            {
                // Discards the preview snapshot. Edit state is set before SetLineHeight, so every
                // paragraph's LineHeight goes back to 1.
                XML = "";
                FillState = GalleryState.Edit;
                BasicRichTextBox fillTest = obj as BasicRichTextBox;
                if (fillTest != null)
                {
                    SetLineHeight(fillTest);
                }
                if (FillTestResource != null)
                {
                    foreach (var item in FillTestResource.ToList())
                    {
                        item.ShowText = "";
                    }
                }
                // Setting true does not copy TemplateModel to the options; only setting false
                // does.
                IsEditedMode = true;
            }
        }
        public void AnalyseModeBtnCommand(object obj)
        {
            // Hides the analysis area, refreshes HasInterpretation, and hands AnalyseBox to
            // GotFocusCommand when one has been assigned.
            IsShowAnalyse = System.Windows.Visibility.Collapsed;
            CheckHasInterpretation();
            if (GotFocusCommand != null)
            {
                GotFocusCommand.Execute(AnalyseBox);
            }
        }
        #region SelectFirstControl
        /// <summary>
        /// 选中第一个控件
        /// </summary>
        public void SelectFirstControl()
        {
            // Clears every selection. It then selects the option at index 0, control and view
            // model, but only when at least one answer blank exists.
            FillTestControl.ForEach(a => { a.IsSelected = false; });
            FillTestResource.ToList().ForEach(a => { a.IsSelect = false; });
            if (FillTestControl.Count > 0)
            {
                if (FillTestResource.Any(item => item.IsAnswerBox == true))
                {
                    FillTestControl[0].IsSelected = true;
                    FillTestResource[0].IsSelect = true;
                    BringIntoView(FillTestControl[0]);
                }                
            }
        }

        private void BringIntoView(UserControl control)
        {
        }
        #endregion       
        public void RedoModeBtnCommand(object[] obj)
        {
            // Resets preview answers without reading the options again. The tiles are rebuilt from
            // whatever AnswerText the last preview stored.
            FillState = GalleryState.Preview;
            foreach (var item in FillTestResource.ToList())
            {
            }

            if (FillTestControl != null)
            {
                FillTestControl.ForEach(item => { item.IsSelected = false; });
                FillTestResource.ToList().ForEach(item => { item.IsSelect = false; });
                FillTestResource.ToList().ForEach(item => { item.ShowText = ""; });
                FillTestResource.ToList().ForEach(item => { item.IsHadAnswer = false; });
                FillTestResource.ToList().ForEach(item => { item.IsHadIndex = -1; });
                FillTestControl firstControl = FillTestControl.FirstOrDefault();
                if (firstControl != null)
                {
                    // obj is only read when at least one control exists. ChoiceIndex is reset to 0
                    // only if obj[0] is a ListBox.
                    ListBox list = obj[0] as ListBox;
                    if (list != null)
                    {
                        ChoiceIndex = 0;
                    }
                    BasicRichTextBox currentRichBox = obj[1] as BasicRichTextBox;
                    CurrentTestResource = null;
                }
            }
            GetRandomList();
        }

        /// <summary>
        /// Rebuilds the shuffled tiles, then works out paging. For example, 50 tiles gives 50/24 =
        /// 2 full pages plus a remainder of 2, so 3 pages, and MultiPage becomes true. With no
        /// tiles pageCount is 0, so both IsPref and IsNext end up false. It always returns to page
        /// 1 and reselects the first blank.
        /// </summary>
        public void GetRandomList()
        {
            FillTestRadomResource = new ObservableCollection<FillTestControlViewModel>();
            if (FillTestResource != null)
            {
                FillTestRadomResource = GetRandomList(FillTestResource.ToList());
                for (int i = 0; i < FillTestRadomResource.Count;i++)
                {
                    // Numbering tiles by position lets a blank's IsHadIndex be used directly as an
                    // index into FillTestRadomResource.
                    FillTestRadomResource[i].ChoiceIndex = i;
                } 
            }

            pageCount = FillTestRadomResource.Count / PageSize;
            if (FillTestRadomResource.Count % PageSize != 0)
            {
                pageCount = pageCount + 1;
            }

            MultiPage = pageCount > 1;
            currentPage = 1;
            SetCurrentPage();

            SelectFirstControl();
        }
        private void SetCurrentPage()
        {
            // For page 2, beginIndex is 24 and endIndex is 48, so tiles 24 through 47 are flagged
            // IsCurrentPage and every other tile is not.
            IsPref = currentPage > 1;
            IsNext = currentPage < pageCount;

            for (int i = 0; i < FillTestRadomResource.Count; i++)
            {
                int beginIndex = (currentPage - 1) * PageSize;
                int endIndex = beginIndex + PageSize;
                FillTestRadomResource[i].IsCurrentPage = (i >= beginIndex && i < endIndex);
            }
        }

        /// <summary>
        /// "pre" moves back one page; any other non-null value moves forward. The page is clamped
        /// at 1 and pageCount, and visibility is then recomputed.
        /// </summary>
        public void PageExcute(object obj)
        {
            if (obj == null)
                return;
            if (obj.ToString() == "pre")
            {
                if (currentPage > 1)
                {
                    currentPage = currentPage - 1;
                }
                else
                {
                    currentPage = 1;
                }
                SetCurrentPage();
            }
            else
            {
                if (currentPage < pageCount)
                {
                    currentPage = currentPage + 1;
                }
                else
                {
                    currentPage = pageCount;
                }
                SetCurrentPage();
            }
        }


        /// <summary>
        /// 获取列表框的控件
        /// </summary>
        /// <param name="list">列表框名字</param>
        
        /// <param name="isSaveAll">是否全部保存false表示只保存选择的值</param>
        /// <param name="choiceIndex">要保存的选项索引</param>
        public void GetListBoxItems(ListBox list, bool isSaveAll = true, int choiceIndex = -1)
        {
            // Only items with a generated ListBoxItem container are visited. ContainerFromItem
            // returns null for the rest, and they are skipped. Each option's editor is the element
            // named "ChoiceBox" in its data template. When isSaveAll is false, only the option
            // whose ChoiceIndex equals choiceIndex is saved.
            foreach (var item in list.Items)
            {
                ListBoxItem listBoxItem = list.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                if (listBoxItem != null)
                {
                    ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(listBoxItem);
                    if (contentPresenter != null)
                    {
                        DataTemplate dataTemplate = contentPresenter.ContentTemplate;
                        BasicRichTextBox choicebox = (BasicRichTextBox)dataTemplate.FindName("ChoiceBox", contentPresenter);
                        FillTestControlViewModel _currenTestControlResource = listBoxItem.DataContext as FillTestControlViewModel;

                        if (_currenTestControlResource != null)
                        {
                            if (isSaveAll || (!isSaveAll && _currenTestControlResource.ChoiceIndex == choiceIndex))
                            {
                                //因为有对齐方式的设置，所以保存的时候不能直接保存document，要保存ControlViewModel中的属性ChoiceBox，
                                //富文本框的文本顺序和ControlViewModel的ChoiceBox属性值的索引一一对应
                                _currenTestControlResource.FillBlankDocumentString =
                                     ImageContentViewModel.SaveFlowDocument(choicebox.Document);

                                TextRange tr = new TextRange(choicebox.Document.ContentStart, choicebox.Document.ContentEnd);
                                // The option text first passes through
                                // RichTextBoxUtils.ReplaceFirstStr with the line-break sequence.
                                // It is then split on ASCII or full-width semicolons and each
                                // piece is trimmed. For example, "apple；pear;; " splits into
                                // "apple", "pear" and " ": the empty piece between the two
                                // semicolons is dropped, and trimming turns " " into an empty
                                // answer.
                                _currenTestControlResource.AnswerText = RichTextBoxUtils.ReplaceFirstStr(tr.Text, "\r\n").Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                for (int i = 0; i < _currenTestControlResource.AnswerText.Count; i++)
                                {
                                    _currenTestControlResource.AnswerText[i] = _currenTestControlResource.AnswerText[i].Trim();
                                }
                                // An option with no text still gets one empty answer, so it yields
                                // one tile in GetRandomList.
                                if (_currenTestControlResource.AnswerText.Count == 0)
                                {
                                    _currenTestControlResource.AnswerText.Add("");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested before its own children are
        /// searched, the first match is returned, and null is returned when nothing matches.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        public void SetLineHeight(BasicRichTextBox richTextBox)
        {
            try
            {
                // Each block starts from the box's FontSize and rises to its largest inline font
                // size. In Preview the line height becomes size plus size/5 with integer division:
                // 24 gives 28, 30 gives 36, 32 gives 38. In every other state it is set to 1. For
                // a List, only the first list item's paragraphs are examined.
                richTextBox.ScrollToHome();
                int maxSize = (int)richTextBox.FontSize;
                for (int i = 0; i < richTextBox.Document.Blocks.Count; i++)
                {
                    Block block = richTextBox.Document.Blocks.ToList()[i];
                    maxSize = (int)richTextBox.FontSize;

                    if (block is List)
                    {
                        List list = block as List;
                        var listBlock = list.ListItems.FirstListItem.Blocks;
                        for (int j = 0; j < listBlock.Count; j++)
                        {
                            Paragraph paragraph = listBlock.ToList()[j] as Paragraph;
                            if (paragraph != null)
                            {
                                var inlinList = paragraph.Inlines;
                                for (int k = 0; k < inlinList.Count; k++)
                                {
                                    var inline = inlinList.ToList()[k];
                                    if (inline.FontSize > maxSize)
                                    {
                                        maxSize = (int)inline.FontSize;
                                    }
                                }
                                if (this.FillState.Equals(GalleryState.Preview))
                                {
                                    list.LineHeight = paragraph.LineHeight = (int)Math.Round((maxSize + maxSize / 5) * 1.0);
                                }
                                else
                                {
                                    list.LineHeight = paragraph.LineHeight = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        Paragraph paragraph = block as Paragraph;
                        if (paragraph != null)
                        {
                            for (int j = 0; j < paragraph.Inlines.Count; j++)
                            {
                                var inline = paragraph.Inlines.ToList()[j];
                                if (inline.FontSize > maxSize)
                                {
                                    maxSize = (int)inline.FontSize;
                                }
                            }
                            if (this.FillState.Equals(GalleryState.Preview))
                            {
                                paragraph.LineHeight = (int)Math.Round((maxSize + maxSize / 5) * 1.0);
                            }
                            else
                            {
                                paragraph.LineHeight = 1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a document that cannot be measured keeps
                // whatever line heights were already applied.
                Logger.Log.Error("SetLineHeight方法异常", ex);
            }
        }

        /// <summary>
        /// Makes one new tile per AnswerText entry, copying only the text and IsHadAnswer. For
        /// example, a blank with answers "a" and "b" plus a distractor with "c" yields 3 tiles. The
        /// result is built by repeatedly removing a randomly chosen remaining tile until none are
        /// left.
        /// </summary>
        private ObservableCollection<FillTestControlViewModel> GetRandomList(List<FillTestControlViewModel> inputList)
        {
            List<FillTestControlViewModel> tempList = new List<FillTestControlViewModel>();
            foreach (var item in inputList)
            {
                foreach (var answerItem in item.AnswerText)
                {
                    FillTestControlViewModel newControl = new FillTestControlViewModel();
                    newControl.AnswerBoxText = answerItem;
                    newControl.IsHadAnswer = item.IsHadAnswer;
                    tempList.Add(newControl);
                }
            }

            ObservableCollection<FillTestControlViewModel> resultList = new ObservableCollection<FillTestControlViewModel>();
            // Seeded from the millisecond part of the current time, so the seed falls between 0
            // and 999.
            Random r = new Random(DateTime.Now.Millisecond);
            while (tempList.Count > 0)
            {
                int index = r.Next(0, tempList.Count);
                FillTestControlViewModel t = tempList[index];
                tempList.Remove(t);
                resultList.Add(t);
            }
            return resultList;
        }
        /// <summary>
        /// currentPage is 1-based and runs from 1 to pageCount. Both values are reset by
        /// GetRandomList.
        /// </summary>
        private int currentPage = 1;
        private int pageCount = 1;

        public void BackModeBtnCommand(object[] obj)
        {
            // Shows the analysis area again and refreshes HasInterpretation. It then passes the
            // hosting FillTest to GotFocusCommand, which requires ParentItem to be set.
            IsShowAnalyse = System.Windows.Visibility.Visible;
            CheckHasInterpretation();
            FillTest ft = this.ParentItem.Content as FillTest;
            if (ft != null)
            {
                if (GotFocusCommand != null)
                {
                    GotFocusCommand.Execute(ft);
                }
            }
        }

        public void MouseDownExcute(object obj)
        {
            // Uses the view model of the clicked FillTest rather than this instance. When that
            // control has focus, focus moves to the DesignerCanvas that contains its ParentItem.
            if (obj is FillTest)
            {
                FillTestViewMoel currentFillTestViewMoel = (obj as FillTest).DataContext as FillTestViewMoel;
                if (currentFillTestViewMoel != null && (obj as FillTest).IsFocused)
                {
                    DesignerCanvas dc = currentFillTestViewMoel.ParentItem.Parent as DesignerCanvas;
                    if (dc != null)
                    {
                        dc.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// 预览模式下的答题区的显示
        /// </summary>
        /// <param name="obj"></param>
        public void SelectAnswerExcute(object[] obj)
        {
            try
            {
                if (obj != null)
                {
                    TextBlock textBox = obj[0] as TextBlock;
                    if (textBox != null && textBox.DataContext is FillTestControlViewModel)
                    {
                        FillTestControlViewModel _currentAnswerControl = textBox.DataContext as FillTestControlViewModel;
                        // Nothing happens unless a selected answer blank exists. The blank chosen
                        // below is the first selected option of any kind.
                        List<FillTestControlViewModel> clozeChoiceCount = FillTestResource.Where(item => item.IsSelect == true && item.IsAnswerBox == true).ToList();
                        if (clozeChoiceCount.Count == 0)
                        {
                            return;
                        }
                        FillTestControlViewModel selectControl = FillTestResource.Where(item => item.IsSelect == true).ToList()[0];
                        if (selectControl != null)
                        {
                            if (FillTestControl.Any(item => item.IsSelected == true))
                            {

                                // Choosing an unused tile fills the selected blank with the tile's
                                // text. It first frees any tile that blank held, since IsHadIndex
                                // is that tile's position in FillTestRadomResource. It then marks
                                // the new tile as used and records its position.
                                if (!_currentAnswerControl.IsHadAnswer)
                                {
                                    selectControl.ShowText = _currentAnswerControl.AnswerBoxText;
                                    if (selectControl.IsHadIndex != -1)
                                    {
                                        FillTestRadomResource[selectControl.IsHadIndex].IsHadAnswer = false;
                                        selectControl.IsHadIndex = -1;
                                    }
                                    _currentAnswerControl.IsHadAnswer = true;
                                    selectControl.IsHadIndex = _currentAnswerControl.ChoiceIndex;

                                    // Moves the selection to the next option only while that index
                                    // stays below the number of answer blanks. After the last
                                    // blank, the selection stays where it is.
                                    int moveToNextIndex = FillTestResource.IndexOf(selectControl) + 1;
                                    if (moveToNextIndex < FillTestResource.Where(item => item.IsAnswerBox).Count())
                                    {
                                        FillTestControl.ForEach(a => { a.IsSelected = false; });
                                        FillTestResource.ToList().ForEach(a => { a.IsSelect = false; });
                                        FillTestControl[moveToNextIndex].IsSelected = true;
                                        FillTestResource[moveToNextIndex].IsSelect = true;
                                        BringIntoView(FillTestControl[moveToNextIndex]);
                                    }
                                }
                                else
                                {
                                    // Choosing a tile that is already used clears the blank only
                                    // when the blank currently shows that tile's text. Otherwise
                                    // the click has no effect.
                                    if (selectControl.ShowText == _currentAnswerControl.AnswerBoxText)
                                    {
                                        selectControl.ShowText = "";
                                        _currentAnswerControl.IsHadAnswer = false;
                                        selectControl.IsHadIndex = -1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Info("选择答题报错:" + ex);
            }
        }
        #endregion

        #region 解析及保存

        
        /// <summary>
        /// 检测解析中是否有文字，然后显示‘去除解析’按钮
        /// </summary>
        public void CheckHasInterpretation()
        {
            // Requires AnalyseBox to be set. HasInterpretation becomes true as soon as the
            // analysis text holds anything beyond an empty paragraph.
            HasInterpretation = !RichTextBoxIsEmpty(AnalyseBox.Document);
        }


        /// <summary>
        /// 判断富文本框是否没有任何东西
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public bool RichTextBoxIsEmpty(FlowDocument document)
        {
            // A document holding a single empty paragraph gives "\r\n" as its text, so that case
            // counts as empty as well as a truly empty range.
            TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
            if (textRange.Text == "\r\n")
            {
                return true;
            }
            return textRange.IsEmpty;
        }
        #endregion



        #region 实体保存解析
        /// <summary>
        /// Preview snapshot written by PreviewModeBtnCommand and cleared by FillEditModeBtnCommand.
        /// It is excluded from XML output.
        /// </summary>
        [XmlIgnore]
        public string XML;
        public string SerializeToXml()
        {
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(FillTestViewMoel));
        }

        public static FillTestViewMoel DeserializeDataContractFromXml(string xml)
        {
            // The "as" cast means a result that is not a FillTestViewMoel comes back as null
            // rather than throwing.
            return TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(FillTestViewMoel)) as FillTestViewMoel;
        }
        #endregion
        #region 标题相关属性
        /// <summary>
        /// Created by a field initializer, so the constructor can set its font without a null
        /// check.
        /// </summary>
        private MyFlowDocument _titleDocument = new MyFlowDocument();
        [XmlIgnore]
        public MyFlowDocument TitleDocument
        {
            get
            {
                return _titleDocument;
            }
            set
            {
                _titleDocument = value;
                Notify("TitleDocument");
            }
        }
        #endregion
    }
}
