/*
 * View model for a cloze (fill-in-the-blank) question in the editor. Each blank is a
 * ClozeTestControl placed in the stem's rich text through an InlineUIContainer, and each has a
 * ClozeTestControlViewModel that holds its option list. The blanks are tracked in four places: the
 * ClozeTestControl list and the ClozeTestResource collection, which are kept in the same order
 * (their order in the document), plus two dictionaries keyed by container and by control id. View
 * commands drive the work: inserting a blank at the caret, moving the selection between blanks,
 * and switching between edit, preview, answer and judge states. A blank is removed when its
 * container raises Unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media.Effects;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using System.Windows.Media.Animation;
using System.Windows.Documents.Serialization;
using System.Xml;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// XmlType fixes the type name that XmlSerializer uses for this class.
    /// </summary>
    [XmlType("ClozeTestViewModel")]
    public class ClozeTestViewModel : ObservableObject
    {
        #region 常量或静态变量

        /// <summary>
        /// 完形填空最多选项数量
        /// </summary>
        private const int MaxCount = 40;

        #endregion

        #region ICommand命令属性

        /// <summary>
        /// Every command property is marked XmlIgnore, so XmlSerializer skips it. The constructor
        /// assigns AddChoice, PreChoice, NextChoice, EditModeBtn, RedoModeBtn, BackModeBtn and
        /// MouseDownCommand.
        /// </summary>
        [XmlIgnore]
        public ICommand AddChoice { get; set;}
        [XmlIgnore]
        public ICommand PreChoice { get; set;}
        [XmlIgnore]
        public ICommand NextChoice { get; set;}
        [XmlIgnore]
        public ICommand ClozeTestChoice { get; set;}
        [XmlIgnore]
        public ICommand EditModeBtn { get; set; }
        [XmlIgnore]
        public ICommand RedoModeBtn { get; set; }
        [XmlIgnore]
        public ICommand BackModeBtn { get; set; }
        [XmlIgnore]
        public ICommand GotFocusCommand { get; set; }
        [XmlIgnore]
        public ICommand MouseDownCommand { get; set; }
        [XmlIgnore]
        public ICommand InsertBtnKeyUpCommand { get; set; }

        /// <summary>
        /// Raises a change notification for GotFocusCommand only, so a binding to that property
        /// reads its current value again.
        /// </summary>
        public void UpdateBinding()
        {
            Notify("GotFocusCommand");
        }

        #endregion

        #region 字段
        /// <summary>
        /// The blank whose options are being shown; it is written only through CurrentTestResource,
        /// which clears bindings first.
        /// </summary>
        private ClozeTestControlViewModel _currentTestResource;
        /// <summary>
        /// Starts in Edit. The ClozeState setter copies every new value onto each blank's
        /// ClozeIndexState.
        /// </summary>
        private TeachingTemplateEnum.GalleryState _clozeState = TeachingTemplateEnum.GalleryState.Edit;
        private DesignerItem _curDesItem;

        /// <summary>
        /// One view model per blank, in document order. Its positions match the ClozeTestControl
        /// list index for index.
        /// </summary>
        private ObservableCollection<ClozeTestControlViewModel> _clozeTestResource;

        /// <summary>
        /// 选项数量
        /// </summary>
        private int _clozeTestCount;
        /// <summary>
        /// 当前选中选项的索引
        /// </summary>       
        private int _choiceIndex;
        /// <summary>
        /// The designer item that hosts the ClozeTest view. The preview mode and the Unloaded
        /// handler read its Content and Parent.
        /// </summary>
        private DesignerItem _parentItem;
        private Courseware _course;

        /// <summary>
        /// 连题展示的DisplayMode
        /// </summary>
        private DisplayMode _clozeTestMode;
        /// <summary>
        /// 完型题目所有的ClozeTestControl存储
        /// </summary>
        private List<ClozeTestControl> _clozeTestControl = new List<ClozeTestControl>();
        /// <summary>
        /// 完型题目InlineUIContainer与ClozeTestControl的映射集合
        /// </summary>
        private Dictionary<InlineUIContainer, ClozeTestControl> _clozeTestInlineContainer = new Dictionary<InlineUIContainer, ClozeTestControl>();
        /// <summary>
        /// 完型题目控件Id与ClozeTestControlViewModel的映射集合
        /// </summary>
        private Dictionary<string, ClozeTestControlViewModel> _clozeTestControlContainer = new Dictionary<string, ClozeTestControlViewModel>();

        /// <summary>
        /// 题干文档
        /// </summary>
        private FontModel _clozeTopicModel = new FontModel();
        /// <summary>
        /// 解析模型类
        /// </summary>
        private FontModel _analyseModel = new FontModel();
        /// <summary>
        /// 题干文档XML
        /// </summary>
        private string _clozeTestDocumentString = "";

        /// <summary>
        /// Not initialised, so it starts at Visibility.Visible, the enum's default value.
        /// </summary>
        private Visibility _isShowAnalyse;
        /// <summary>
        /// 模板模式，编辑/素材
        /// </summary>
        private TeachingTemplateEnum.TemplateType _templateModel;

        /// <summary>
        /// 是否处于编辑文档的状态
        /// </summary>
        private bool _isEditedMode = true;

        /// <summary>
        /// The stem starts hidden until a value is assigned.
        /// </summary>
        private Visibility _clozeTopicVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set only by CheckHasInterpretation, from whether AnalyseBox's document holds any text.
        /// </summary>
        private bool _hasInterpretation;

        /// <summary>
        /// 媒体文件
        /// </summary>
        private string _media = "";

        /// <summary>
        /// 解析文档XML
        /// </summary>
        private string _analyseDocumentString = "";
        /// <summary>
        /// 默认生成选项的数量
        /// </summary>
        private int _choiceCount = 4;

        /// <summary>
        /// Must be assigned before CheckHasInterpretation runs, because that method reads
        /// AnalyseBox.Document without a null check.
        /// </summary>
        [XmlIgnore]
        public BasicRichTextBox AnalyseBox;
        [XmlIgnore]
        public BasicRichTextBox FillTestBox;
        /// <summary>
        /// Holds the saved ClozeTest output while in preview; switching to edit resets it to an
        /// empty string.
        /// </summary>
        [XmlIgnore]
        public string XML;
        /// <summary>
        /// The starting width matches the default of 4 options per row. SetNum switches it between
        /// 321 and 727.
        /// </summary>
        double _itemWidth = 321;

        private bool _isLoaded;
        /// <summary>
        /// 是否互斥行为
        /// </summary>
        private bool _muliFontControl = true;

    
    #endregion

    /// <summary>
    /// Creates an empty blank collection, wires the command handlers, and sets up default fonts:
    /// the stem and title at size 24, the analysis at size 30.
    /// </summary>
    public ClozeTestViewModel()
    {
        // The collection must exist before any command or ClozeState change runs, because both
        // enumerate it.
        ClozeTestResource = new ObservableCollection<ClozeTestControlViewModel>();

        AddChoice = new DelegateCommand<object[]>(AddChoiceCommand);
        PreChoice = new DelegateCommand<object[]>(PreChoiceCommand);
        NextChoice = new DelegateCommand<object[]>(NextChoiceCommand);
        EditModeBtn = new DelegateCommand<object>(EditModeBtnCommand);
        RedoModeBtn = new DelegateCommand<object>(RedoModeBtnCommand);
        BackModeBtn = new DelegateCommand<object[]>(BackModeBtnCommand);
        MouseDownCommand = new DelegateCommand<object>(MouseDownExcute);

        // The analysis text uses a larger font (size 30) than the stem model (size 24).
        AnalyseModel = new FontModel
        {

            TextVerticalAlignment = VerticalAlignment.Top,
            FontAlign = TextAlignment.Left,
            FontFamily = new FontFamily("微软雅黑"),
            FontSize = 30
        };

        ClozeTopicModel = new FontModel
        {

            TextVerticalAlignment = VerticalAlignment.Top,
            FontAlign = TextAlignment.Left,
            FontFamily = new FontFamily("微软雅黑"),
            FontSize = 24
        };


        // The field initializer for _titleDocument runs before the constructor body, so
        // TitleDocument is already non-null at this point.
        TitleDocument.FontSize = 24;
        TitleDocument.FontFamily =new FontFamily("微软雅黑");
    }

    /// <summary>
    /// 初始化段落集合绑定
    /// </summary>
    /// <returns>Paragraph对象</returns>
    protected Paragraph InitParagraphBinding(string bingdingString, string defaultText = "")
    {
            // Builds a paragraph whose alignment follows a FontModel on this view model.
            Paragraph p = new Paragraph();

            // The path is formed as "<name>.FontAlign". For example, passing "ClozeTopicModel"
            // gives a two-way binding to ClozeTopicModel.FontAlign on this instance.
            Binding binding = new Binding(bingdingString + ".FontAlign");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            p.SetBinding(Block.TextAlignmentProperty, binding);
            p.FontFamily = new FontFamily("微软雅黑");
            p.FontSize = 24;

            // A Run is added only for non-empty text, so a null or empty default returns a
            // paragraph with no inlines.
            if (!string.IsNullOrEmpty(defaultText))
            {
                Run r = new Run();

                r.Text = defaultText;

                p.Inlines.Add(r);
            }

            return p;
        }

        /// <summary>
        /// 获取或设置当前选中的选项
        /// </summary>
        [XmlIgnore]
        public ClozeTestControlViewModel CurrentTestResource
        {
            get { return _currentTestResource; }
            set
            {
                // When a value is replaced, null is published first. Bound views therefore refresh
                // even when the same instance is assigned again.
                if (_currentTestResource != null)
                {
                    _currentTestResource = null;
                    Notify("CurrentTestResource");
                }
                _currentTestResource = value;
                Notify("CurrentTestResource");
            }
        }
        /// <summary>
        /// 获取或设置当前所属的 DesignerItem
        /// </summary>
        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            // Unlike most properties here, setting this raises no change notification.
            get { return _curDesItem; }
            set
            {
                _curDesItem = value;
            }
        }
        /// <summary>
        /// 完形填空状态
        /// </summary>
        [XmlIgnore]
        public TeachingTemplateEnum.GalleryState ClozeState
        {
            get { return _clozeState; }
            set
            {
                _clozeState = value;

                // ToList copies the collection before the loop. Each blank then gets the new state
                // on its ClozeIndexState.
                ClozeTestResource.ToList().ForEach(item => { item.ClozeIndexState = value; });

                Notify("ClozeState");
            }
        }
        public ObservableCollection<ClozeTestControlViewModel> ClozeTestResource
        {
            get { return _clozeTestResource; }
            set
            {
                _clozeTestResource = value;
                Notify("ClozeTestResource");
            }
        }

        /// <summary>
        /// 清空所有数据的资源
        /// </summary>
        public void Clear()
        {
            // Releases all blank state. Afterwards, the collection properties are null, so a later
            // insert, selection or mode change needs new collections assigned first.
            ClozeTestInlineContainer.Clear();
            ClozeTestControlContainer.Clear();

            // Each blank view model clears its own data before the collections that hold it are
            // emptied.
            foreach (var item in ClozeTestResource)
            {
                item.Clear();
            }
            for (int i = 0; i < ClozeTestControl.Count; i++)
                ClozeTestControl[i] = null;
            ClozeTestResource.Clear();
            ClozeTestControl.Clear();
            // Setting these to null raises a change notification for each one, so the bound views
            // see the empty state.
            ClozeTestResource = null;
            ClozeTestControl = null;
            ClozeTestInlineContainer = null;
            ClozeTestControlContainer = null;
        }
        /// <summary>
        /// 获取或设置完形填空所有的ClozeTestControl
        /// </summary>
        [XmlIgnore]
        public List<ClozeTestControl> ClozeTestControl
        {
            get { return _clozeTestControl; }
            set
            {
                _clozeTestControl = value;
                Notify("ClozeTestControl");
            }
        }
        /// <summary>
        /// 获取或设置完形填空所有的InlineUIContainer和ClozeTestControl
        /// </summary>
        [XmlIgnore]
        public Dictionary<InlineUIContainer, ClozeTestControl> ClozeTestInlineContainer
        {
            get { return _clozeTestInlineContainer; }
            set
            {
                _clozeTestInlineContainer = value;
                Notify("ClozeTestInlineContainer");
            }
        }
        /// <summary>
        /// 获取或设置完形填空所有的ClozeTestControlViewModel
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, ClozeTestControlViewModel> ClozeTestControlContainer
        {
            get { return _clozeTestControlContainer; }
            set
            {
                _clozeTestControlContainer = value;
                Notify("ClozeTestControlContainer");
            }
        }
        /// <summary>
        /// 获取或设置选项数量
        /// </summary>      
        public int ClozeTestCount
        {
            get { return _clozeTestCount; }
            set
            {
                // Also notifies ChoiceName, so the label binding re-reads its text.
                _clozeTestCount = value;
                Notify("ClozeTestCount");
                Notify("ChoiceName");
            }
        }
        /// <summary>
        /// 获取或设置当前选中选项的索引
        /// </summary>
        [XmlIgnore]
        public int ChoiceIndex
        {
            get { return _choiceIndex; }
            set
            {
                _choiceIndex = value;
                Notify("ChoiceIndex");
                Notify("ChoiceName");
            }
        }

        /// <summary>
        /// 获取或设置完形填空选项的名字
        /// </summary>
        [XmlIgnore]
        public string ChoiceName
        {
            // The label is 1-based and two digits wide. ChoiceIndex 0 gives "空01-选项" and
            // ChoiceIndex 11 gives "空12-选项".
            get { return string.Format("空{0:d2}-选项", ChoiceIndex + 1); }
            set
            {

                // The assigned value is ignored; the setter only re-raises the notification so the
                // label is recomputed.
                Notify("ChoiceName");
            }
        }

        /// <summary>
        /// 题干document的字体设置Model
        /// </summary>
        [XmlIgnore]
        public FontModel ClozeTopicModel
        {
            get { return _clozeTopicModel; }
            set
            {
                _clozeTopicModel = value;
                Notify("ClozeTopicModel");
            }
        }
        /// <summary>
        /// 选项解析document的字体设置Model
        /// </summary>
        [XmlIgnore]
        public FontModel AnalyseModel
        {
            get { return _analyseModel; }
            set
            {
                _analyseModel = value;
                Notify("AnalyseModel");
            }
        }

        /// <summary>
        /// 获取或设置当前所属的UIElement
        /// </summary>
        [XmlIgnore]
        public DesignerItem ParentItem
        {
            get { return _parentItem; }
            set
            {
                _parentItem = value;
            }
        }

        /// <summary>
        /// 获取或设置所属的Course
        /// </summary>
        [XmlIgnore]
        public Courseware Course
        {
            get { return _course; }
            set
            {
                _course = value;
            }
        }
        /// <summary>
        /// 获取或设置完形填空展示模式
        /// </summary>
        [XmlIgnore]
        public DisplayMode ClozeTestMode
        {
            get { return _clozeTestMode; }
            set
            {
                _clozeTestMode = value;

                Notify("ClozeTestMode");
            }
        }
        /// <summary>
        /// 完形填空题干XML字符串序列化存储
        /// </summary>      
        [XmlElement]
        public string ClozeTestDocumentString
        {
            get { return _clozeTestDocumentString; }
            set
            {
                _clozeTestDocumentString = value;

                Notify("ClozeTestDocumentString");
            }
        }
        /// <summary>
        /// 获取或设置是否处于编辑文档的状态
        /// </summary>
        [XmlIgnore]
        public bool IsEditedMode
        {
            get { return _isEditedMode; }
            set
            {
                // Only a real change is applied. The new flag is then pushed to every
                // ClozeTestControl in the list.
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    Notify("IsEditedMode");


                    foreach (var item in ClozeTestControl)
                    {
                        item.IsEditedMode = value;
                    }
                }
            }
        }
        /// <summary>
        /// 获取或设置题干是否可见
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
        /// 媒体文件
        /// </summary>
        [XmlElement]
        public string Media
        {
            get { return _media; }
            set
            {
                // When the value is unchanged, the setter returns without a notification.
                if (_media != value)
                {
                    _media = value;
                    Notify("Media");
                }
            }
        }
        /// <summary>
        /// 模板模式，编辑/素材
        /// </summary>
        [XmlElement]
        public TeachingTemplateEnum.TemplateType TemplateModel
        {
            get { return _templateModel; }
            set
            {
                _templateModel = value;
                Notify("TemplateModel");
            }
        }
        /// <summary>
        ///  解析XML字符串序列化存储
        /// </summary>
        [XmlElement]
        public string AnalyseDocumentString
        {
            get { return _analyseDocumentString; }
            set
            {
                _analyseDocumentString = value;
                Notify("AnalyseDocumentString");
            }
        }
        /// <summary>
        /// 每行默认显示选项的数量
        /// </summary>
        [XmlElement]
        public int DefaultNum
        {
            get { return _choiceCount; }
            set
            {
                // SetNum runs before the field is updated, so it receives the old count and the
                // new one. When the two are equal it only recomputes ItemWidth.
                SetNum(_choiceCount, value);
                _choiceCount = value;
                Notify("DefaultNum");
            }
        }
        /// <summary>
        /// 是否显示解析区域
        /// </summary>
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
        /// <summary>
        /// 完形填空是否存在解析
        /// </summary>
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
        /// 获取或设置是否在切换页码
        /// </summary>
        [XmlIgnore]
        public bool IsSwitchPage { get; set; }
        /// <summary>
        /// 设置是否已经绑定
        /// </summary>
        [XmlIgnore]
        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                Notify("IsLoaded");
            }
        }
        [XmlElement]
        public double ItemWidth
        {
            get { return _itemWidth; }
            set { _itemWidth = value; Notify("ItemWidth"); }
        }

        /// <summary>
        /// 原选择题OutputModel中的MuliFontControl，设置是否互斥行为
        /// </summary>
        [XmlIgnore]
        public bool MuliFontControl
        {
            get { return _muliFontControl; }
            set
            {
                _muliFontControl = value;
                Notify("MuliFontControl");
            }
        }

        /// <summary>
        /// Resizes the option list of every blank in ClozeTestControlContainer to newNum, then sets
        /// the row width from newNum.
        /// </summary>
        private void SetNum(int oldNum, int newNum)
        {
            if (oldNum > newNum)
            {
                //清除后面元素
                foreach (var item in ClozeTestControlContainer)
                {
                    var vModel = item.Value;
                    var data = vModel.ClozeControlResource;

                    // Removes options from the end. For example, with 4 options and newNum 2, the
                    // loop removes index 3 and then index 2.
                    for (int i = data.Count; i > newNum; i--)
                    {
                        data.RemoveAt(i - 1);
                    }

                    // Checks whether the correct answer survived the trim. If the answer was
                    // option 4 and newNum is 2, no option is marked any more, so option 2 becomes
                    // the answer. This step indexes data[newNum - 1], so newNum must be at least
                    // 1.
                    var fitstSec = data.Any(choice => { return choice.IsSelectAnswer; });

                    if (!fitstSec)
                    {

                        data[newNum - 1].IsSelectAnswer = true;
                    }
                }
            }
            else if (oldNum < newNum)
            {
                //添加元素
                foreach (var item in ClozeTestControlContainer)
                {
                    var vModel = item.Value;
                    var data = vModel.ClozeControlResource;

                    // Appends options from oldNum up to newNum. The new options share Course and
                    // CurDesItem and are not marked as the answer.
                    for (int i = oldNum; i < newNum; i++)
                    {
                        var model = new ClozeTestControlModel
                        {
                            Course = Course,
                            CurDesItem = CurDesItem
                        };
                        data.Add(model);
                    }
                }
            }
            // Three or more options per row give the narrow width of 321. One or two options give
            // 727.
            ItemWidth = newNum > 2 ? 321 : 727;
        }
        /// <summary>
        /// 根据索引显示完形环境选项
        /// </summary>
        /// <param name="index">索引值</param>
        public void ScrollIntoViewByIndex(int index)
        {
        }

        /// <summary>
        /// 增加选项
        /// </summary>
        /// <param name="obj">参数</param>
        public void AddChoiceCommand(object[] obj)
        {
            // Any exception during insertion is written to the log at Info level and swallowed, so
            // the command never throws to the view.
            try
            {
                // At most MaxCount blanks are allowed. When the limit is reached, a message box is
                // shown instead.
                if (ClozeTestResource.Count < MaxCount)
                {
                    // obj[1] must be the stem's BasicRichTextBox. obj[0] is read but not used
                    // afterwards.
                    if (obj != null)
                    {
                        var clozeTest = obj[0];
                        var clozeBox = obj[1] as BasicRichTextBox;

                        var viewmodel = new ClozeTestControlViewModel();

                        // Gives the blank a callback into SelectChoice, so the blank can change
                        // the selection. Passing -1 moves to the next blank.
                        viewmodel.SelectChoiceCommand = SelectChoice;

                        // The new blank gets DefaultNum empty options.
                        for (int i = 0; i < DefaultNum; i++)
                        {
                            viewmodel.ClozeControlResource.Add(
                                new ClozeTestControlModel { Course = Course, CurDesItem = CurDesItem });
                        }

                        // The first option is the default correct answer. This needs DefaultNum of
                        // at least 1.
                        viewmodel.ClozeControlResource[0].IsSelectAnswer = true;
                        CurrentTestResource = viewmodel;

                        // The index is taken before the new container exists. It counts the blanks
                        // that end at or before the caret, which is the new blank's position among
                        // the existing ones.
                        int index = GetControlIndex(clozeBox);

                        var control = new ClozeTestControl();
                        // One GUID is shared by the control and its view model. That GUID is the
                        // key in ClozeTestControlContainer.
                        control.ClozeControlId = Guid.NewGuid().ToString();
                        viewmodel.ClozeControlId = control.ClozeControlId;
                        control.DataContext = viewmodel;

                        // Giving the InlineUIContainer constructor a position inserts the control
                        // into the document at the caret.
                        var inline = new InlineUIContainer(control, clozeBox.CaretPosition);
                        // Deleting the blank from the text unloads its container.
                        // inlineUiContainer_Unloaded then removes the blank from the collections.
                        inline.Unloaded += inlineUiContainer_Unloaded;
                        inline.BaselineAlignment = BaselineAlignment.Center;

                        if (!ClozeTestInlineContainer.ContainsKey(inline))
                        {
                            ClozeTestInlineContainer.Add(inline, control);
                        }
                        if (!ClozeTestControlContainer.ContainsKey(control.ClozeControlId))
                        {
                            ClozeTestControlContainer.Add(control.ClozeControlId, viewmodel);
                        }

                        if (_clozeTestControl == null)
                        {
                            _clozeTestControl = new List<ClozeTestControl>();
                        }

                        // The control and its view model are inserted at the same index, which
                        // keeps the two lists in step.
                        ClozeTestControl.Insert(index, control);

                        ClozeTestResource.Insert(index, viewmodel);
                        viewmodel.ClozeIndexState = ClozeState;
                        // The new blank becomes the current one. Its position equals the computed
                        // index.
                        ChoiceIndex = ClozeTestResource.IndexOf(viewmodel);

                        // Renumbers from the insertion point onward. For example, inserting at
                        // index 1 among 3 blanks shifts the old blanks 1 and 2 to 2 and 3.
                        for (int i = index; i < ClozeTestResource.Count; i++)
                        {
                            ClozeTestResource[i].ChoiceIndex = ClozeTestResource.IndexOf(ClozeTestResource[i]);
                        }

                        viewmodel.ChoiceIndex = ChoiceIndex;
                        ClozeTestCount = ClozeTestResource.Count;
                        ScrollIntoViewByIndex(ChoiceIndex);

                        // Exactly one control, the new blank, is left selected.
                        ClozeTestControl.ForEach(a => a.IsSelected = false);
                        ClozeTestControl[ChoiceIndex].IsSelected = true;
                        //解决点击选项，光标不能变更问题
                        clozeBox.CaretPosition = inline.ElementEnd;              
                        clozeBox.Focus();

                        // Applies the box's current scale again after the insertion.
                        RichTextBoxUtils.SetControlScale(clozeBox, clozeBox.RTBScale);
                    }

                }
                else
                {
                 string message = string.Format("最多不能超过{0}个选项", MaxCount);
             UIBaseLib.LocalMessageBoxShow.Show("提示", message, false, null);
                }
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Info("完形填空插入选项报错:" + ex);
            }
        }

        /// <summary>
        /// 计算GetControlIndex
        /// </summary>
        /// <param name="richBox">所在editbox</param>
        /// <returns>整数类型的indx</returns>
        private int GetControlIndex(BasicRichTextBox richBox)
        {
            // Walks top-level paragraphs, and paragraphs directly inside list items. It counts the
            // InlineUIContainers whose end offset is no greater than the caret offset. For
            // example, a caret placed after the second blank gives 2. Containers inside other
            // kinds of block are not counted.
            int index = 0;

            int off = richBox.Document.ContentStart.GetOffsetToPosition(richBox.CaretPosition);

            for (int i = 0; i < richBox.Document.Blocks.Count; i++)
            {
                var block = richBox.Document.Blocks.ToList()[i];

                if (block is List)
                {
                    var l = block as List;

                    foreach (var item in l.ListItems)
                    {
                        foreach (var j in item.Blocks)
                        {
                            var p = j as Paragraph;

                            if (p != null)
                            {
                                foreach (var inlineItem in p.Inlines)
                                {
                                    if (inlineItem is InlineUIContainer &&
                                        off >= richBox.Document.ContentStart.GetOffsetToPosition(inlineItem.ContentEnd))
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
                    var p = block as Paragraph;

                    if (p != null)
                    {
                        foreach (var inlineItem in p.Inlines)
                        {
                            if (inlineItem is InlineUIContainer &&
                                off >= richBox.Document.ContentStart.GetOffsetToPosition(inlineItem.ContentEnd))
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
        /// 完形内选项选择函数
        /// </summary>
        /// <param name="choiceindex">选项index</param>
        public void SelectChoice(int choiceindex)
        {
            // -1 means "advance". It moves to the next blank if there is one, updates the selected
            // control, and recurses with the real index. At the last blank it does nothing.
            if (choiceindex == -1)
            {

                if (ChoiceIndex < ClozeTestResource.Count - 1)
                {
                    ChoiceIndex += 1;
                    ClozeTestControl.ForEach(a => a.IsSelected = false);
                    ClozeTestControl[ChoiceIndex].IsSelected = true;
                    SelectChoice(ChoiceIndex);
                }
                return;
            }

            // ChoiceIndex is set even when it is out of range. CurrentTestResource changes only
            // for an index inside the collection. Control highlighting is left to the caller.
            ChoiceIndex = choiceindex;

            if (choiceindex < ClozeTestResource.Count)
            {
                ScrollIntoViewByIndex(ChoiceIndex);
                CurrentTestResource = ClozeTestResource[ChoiceIndex];
            }
        }

        /// <summary>
        /// 完形内填空控件选择函数
        /// </summary>
        /// <param name="choiceindex">index索引</param>
        private void SelectControl(int choiceindex)
        {
            // Clears every highlight, then highlights the control at the current ChoiceIndex. The
            // argument is only used as the bounds check, so callers set ChoiceIndex before
            // calling.
            ClozeTestControl.ForEach(a => a.IsSelected = false);

            if (choiceindex < ClozeTestControl.Count)
            {
                ClozeTestControl[ChoiceIndex].IsSelected = true;
            }
        }

        /// <summary>
        /// 移除选项item的容器
        /// </summary>
        /// <param name="sender">被卸载的InlineUIContainer</param>
        /// <param name="e">路由事件参数</param>
        public void inlineUiContainer_Unloaded(object sender, RoutedEventArgs e)
        {
            //解决题干切换页面，完形填空内容总是会清空问题
            if (ParentItem.Parent != null && Course.CurrentPage != null)
            {
                // If the canvas shows a page other than the course's current page, the unload
                // comes from a page switch. The handler returns so that switching pages keeps the
                // blanks.
                CoursePage coursePage = ((DesignerCanvas)ParentItem.Parent).CurrentCoursePage;
                if (coursePage != null && coursePage.PageGuid != Course.CurrentPage.PageGuid)
                {
                    return;
                }
            }

            // Also skipped while IsSwitchPage is set, or when there is no parent item.
            if (ParentItem != null && !IsSwitchPage)
            {
                var clozeTest = ParentItem.Content as ClozeTest;

                if (clozeTest != null)
                {
                    // The stem box and the options list are found by their names in the ClozeTest
                    // view.
                    var clozeTestBox = clozeTest.FindName("ClozeTestBox") as BasicRichTextBox;
                    var insetChoiceBox = clozeTest.FindName("InsetChoicBox") as ListBox;
                    var control = sender as InlineUIContainer;

                    // Removal goes ahead only when the container's end position no longer has a
                    // valid layout.
                    if (control != null && clozeTestBox != null && !control.ElementEnd.HasValidLayout)
                    {
                        // If the child is no longer reachable through the container, the control
                        // is looked up in the container dictionary instead.
                        var blankControl = control.Child as ClozeTestControl;

                        if (blankControl == null)
                        {
                            if (ClozeTestInlineContainer.ContainsKey(control))
                            {
                                ClozeTestInlineContainer.TryGetValue(control, out blankControl);
                            }
                        }

                        if (blankControl != null)
                        {
                            var datacontext = blankControl.DataContext as ClozeTestControlViewModel;

                            if (datacontext != null)
                            {
                                // The blank is dropped from the container map, the view model list
                                // and the control list.
                                blankControl.IsSelected = false;
                                ClozeTestInlineContainer.Remove(control);
                                ClozeTestResource.Remove(datacontext);
                                ClozeTestControl.Remove(blankControl);

                                // Renumbers every remaining blank after the removal.
                                foreach (var item in ClozeTestResource)
                                {
                                    item.ChoiceIndex = ClozeTestResource.IndexOf(item);
                                }

                                // Updates the count before it is used to select the last remaining
                                // blank.
                                ClozeTestCount = ClozeTestResource.Count;

                                if (insetChoiceBox != null)
                                {
                                    // When blanks remain and the options list exists, the
                                    // selection moves to the last blank. For example, with 3 left,
                                    // index 2 is selected.
                                    if (ClozeTestResource.Count != 0)
                                    {
                                        ScrollIntoViewByIndex(ClozeTestCount - 1);
                                        CurrentTestResource = ClozeTestResource[ClozeTestCount - 1];
                                        ChoiceIndex = ClozeTestCount - 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 前一个选项命令
        /// </summary>
        /// <param name="obj"></param>
        public void PreChoiceCommand(object[] obj)
        {
            // The arguments are only checked for null; their values are not used.
            if (obj != null)
            {
                var clozetest = obj[0];
                var clozebox = obj[1];

                // Steps back one blank and moves the highlight with it. At index 0 the selection
                // stays at 0.
                if (ChoiceIndex >= 1)
                {
                    ChoiceIndex -= 1;
                    ClozeTestControl.ForEach(a => a.IsSelected = false);
                    ClozeTestControl[ChoiceIndex].IsSelected = true;
                    SelectChoice(ChoiceIndex);
                }
                else
                {
                    ChoiceIndex = 0;
                }
            }
        }
        /// <summary>
        /// 下一个选项命令
        /// </summary>
        /// <param name="obj">命令参数</param>
        public void NextChoiceCommand(object[] obj)
        {
            // Moves forward one blank only when one follows. At the last index the command does
            // nothing.
            if (obj != null && ChoiceIndex < ClozeTestResource.Count - 1)
            {
                ChoiceIndex += 1;
                ClozeTestControl.ForEach(a => a.IsSelected = false);
                ClozeTestControl[ChoiceIndex].IsSelected = true;
                SelectChoice(ChoiceIndex);
            }
        }
        /// <summary>
        /// 切换模式命令
        /// </summary>
        /// <param name="obj">模式名称</param>
        public void EditModeBtnCommand(object obj)
        {
            // The parameter's string value picks the mode. Any other string is ignored.
            if (obj != null)
            {
                var choice = obj.ToString();

                switch (choice)
                {
                    case "analyse":
                        {
                            // Hides the analysis area and refreshes the flag that says whether an
                            // analysis exists.
                            IsShowAnalyse = Visibility.Collapsed;
                            CheckHasInterpretation();
                        }
                        break;

                    case "edit":
                        {
                            // Leaving preview discards the saved output and makes the analysis
                            // area visible again.
                            XML = "";
                            IsShowAnalyse = Visibility.Visible;
                            CheckHasInterpretation();
                            ClozeState = TeachingTemplateEnum.GalleryState.Edit;

                            if (ClozeTestResource != null)
                            {
                                foreach (var controlvm in ClozeTestResource.ToList())
                                {
                                    foreach (var item in controlvm.ClozeControlResource)
                                    {
                                        // AnswerIndex is 1-based. An AnswerIndex of 2 marks the
                                        // option at index 1, and all other options are unmarked.
                                        if (controlvm.ClozeControlResource.IndexOf(item) + 1 == controlvm.AnswerIndex)
                                        {
                                            item.IsSelectAnswer = true;
                                        }
                                        else
                                        {
                                            item.IsSelectAnswer = false;
                                        }
                                    }
                                }
                            }

                            IsEditedMode = true;
                        }

                        break;

                    case "preview":
                        {
                            // Stores the ClozeTest view's saved content. This requires
                            // ParentItem.Content to be a ClozeTest.
                            XML = (ParentItem.Content as ClozeTest).Save(null).ToString();

                            IsShowAnalyse = Visibility.Visible;
                            CheckHasInterpretation();
                            ClozeState = TeachingTemplateEnum.GalleryState.Preview;

                            if (ClozeTestResource != null)
                            {
                                foreach (var controlvm in ClozeTestResource.ToList())
                                {
                                    // Clears the chosen option and the answer marks, so the blanks
                                    // start empty for answering.
                                    controlvm.SelectIndex = -1;
                                    controlvm.ClozeControlResource.ToList().ForEach(item => item.IsSelectAnswer = false);
                                }
                            }

                            // Turns off editing on every blank control, then selects the first
                            // blank.
                            IsEditedMode = false;
                            SelectFirstControl();
                        }

                        break;

                    case "answer":
                        {
                            // Answer and judge both clear the highlights and set the state. They
                            // leave the option marks as they are.
                            ClozeTestControl.ForEach(a => a.IsSelected = false);
                            ClozeState = TeachingTemplateEnum.GalleryState.Answer;
                        }
                        break;

                    case "judge":
                        {
                            ClozeTestControl.ForEach(a => a.IsSelected = false);
                            ClozeState = TeachingTemplateEnum.GalleryState.Judge;
                        }

                        break;
                }
            }
        }
        /// <summary>
        /// 选择首个
        /// </summary>
        public void SelectFirstControl()
        {
            // SelectChoice sets ChoiceIndex to 0 first. SelectControl then highlights the control
            // at that index.
            SelectChoice(0);
            SelectControl(0);
        }
        /// <summary>
        /// 检查是否拥有解释
        /// </summary>
        public void CheckHasInterpretation()
        {
            // Requires AnalyseBox to be set.
            HasInterpretation = !RichTextBoxIsEmpty(AnalyseBox.Document);
        }
        /// <summary>
        /// 检查RichTextBox是否为空
        /// </summary>
        /// <param name="document">flow图文档</param>
        /// <returns>是否为空</returns>
        public bool RichTextBoxIsEmpty(FlowDocument document)
        {
            TextRange range = new TextRange(document.ContentStart, document.ContentEnd);

            // A document that holds a single empty paragraph reads back as a lone line break, so
            // that case also counts as empty.
            if (range.Text == "\r\n")
            {
                return true;
            }
            else
            {
                return range.IsEmpty;
            }
        }
        /// <summary>
        /// 重做命令
        /// </summary>
        /// <param name="obj">obj参数</param>
        public void RedoModeBtnCommand(object obj)
        {
            // Restarts the preview: every blank goes back to no chosen option and no answer marks.
            // The saved output and the editing flag are left unchanged.
            ClozeState = TeachingTemplateEnum.GalleryState.Preview;

            foreach (var controlvm in ClozeTestResource.ToList())
            {
                controlvm.SelectIndex = -1;
                controlvm.ClozeControlResource.ToList().ForEach(item => item.IsSelectAnswer = false);
            }

            // The control list is checked for null before highlights are reset, and then the first
            // blank is selected.
            if (ClozeTestControl != null)
            {
                ClozeTestControl.ForEach(item => { item.IsSelected = false; });
                SelectChoice(0);
                SelectControl(0);
            }
        }
        /// <summary>
        /// 返回命令
        /// </summary>
        /// <param name="obj">obj参数</param>
        public void BackModeBtnCommand(object[] obj)
        {
            // Refreshes the analysis flag and shows the analysis area again.
            CheckHasInterpretation();
            IsShowAnalyse = Visibility.Visible;
        }
        /// <summary>
        /// 鼠标按下时将焦点交给画布
        /// </summary>
        /// <param name="obj">完形填空控件</param>
        public void MouseDownExcute(object obj)
        {
            // Uses the view model taken from the view's DataContext. Focus moves only when the
            // ClozeTest itself has focus.
            if (obj is ClozeTest)
            {
                var viewmodel = (obj as ClozeTest).DataContext as ClozeTestViewModel;

                if (viewmodel != null && (obj as ClozeTest).IsFocused)
                {
                    // Hands keyboard focus to the hosting DesignerCanvas. Nothing happens if the
                    // parent is not a canvas.
                    var designeritem = viewmodel.ParentItem.Parent as DesignerCanvas;

                    if (designeritem != null)
                    {
                        designeritem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// 序列化成XML字符串
        /// </summary>
        /// <returns>string字符串</returns>
        public string SerializeToXml()
        {
            // Serializes the whole object as a ClozeTestViewModel through the shared template
            // serialization helper.
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(ClozeTestViewModel));
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="xml">xml字符串</param>
        /// <returns>反序列化对象</returns>
        public static ClozeTestViewModel DeserializeDataContractFromXml(string xml)
        {
            // The `as` cast returns null when the helper's result is not a ClozeTestViewModel.
            return TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(ClozeTestViewModel)) as ClozeTestViewModel;
        }

        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested before its own descendants
        /// and before its later siblings. Returns null when no descendant has the type.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 标题document
        /// </summary>
        private MyFlowDocument _titleDocument = new MyFlowDocument();

        /// <summary>
        /// 标题document
        /// </summary>
        [XmlIgnore]
        public MyFlowDocument TitleDocument
        {
            get { return _titleDocument; }
            set
            {
                _titleDocument = value;

                Notify("TitleDocument");
            }
        }

  }     
}
