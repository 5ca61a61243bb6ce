/*
 * Manages one objective fill-in-the-blank question in the courseware editor: the question's rich
 * text with blanks embedded in it, the per-blank view models, an analysis box, and the mode the
 * question is shown in. AddChoiceCommand inserts a blank control at the caret of a
 * BasicRichTextBox and records it in FillTestControl, FillTestResource and two dictionaries,
 * keeping the two lists in the same order. The Unloaded handler of each blank's container undoes
 * that bookkeeping when the blank leaves the document. The mode commands set FillState, and its
 * setter passes the state to every blank. Preview then saves each blank's answers from the list
 * box, recomputes line heights and blank positions, and places the answer text box. SerializeToXml
 * and DeserializeDataContractFromXml round-trip the members that XML serialization includes.
 */
using System.Linq;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// Under XmlSerializer, members marked [XmlIgnore] (controls, documents, commands and runtime
    /// selection state) are left out. The [XmlElement] strings and layout values are written, and
    /// so are public read-write properties with no attribute, such as FillState, FillTestResource
    /// and ClozeTestCount.
    /// </summary>
    [XmlType("ObjectiveFillTestViewMoel")]
    public class ObjectiveFillTestViewMoel : ObservableObject
    {
        /// <summary>
        /// 刷新工具栏ICommand的方法
        /// </summary>
        [XmlIgnore]
        public RefreashPropertyVm RefreashPropertyVmCommand;
        #region 属性
        /// <summary>
        /// Starts with an empty blank collection and binds each command to its handler.
        /// ClozeTestChoice and GotFocusCommand are not assigned here, so they stay null until set
        /// elsewhere. The handlers that use GotFocusCommand check it for null first. The topic font
        /// model created by the field initializer is replaced with a top-aligned, left-aligned 24pt
        /// one.
        /// </summary>
        public ObjectiveFillTestViewMoel()
        {
            this.FillTestResource = new ObservableCollection<ObjectiveFillTestControlViewModel>();
            this.AddChoice = new DelegateCommand<object[]>(AddChoiceCommand);
            this.EditModeBtn = new DelegateCommand<object>(EditModeBtnCommand);
            this.FillEditModeBtn = new DelegateCommand<object>(FillEditModeBtnCommand);
            this.AnalyseModeBtn = new DelegateCommand<object>(AnalyseModeBtnCommand);
            this.PreviewModeBtn = new DelegateCommand<object[]>(PreviewModeBtnCommand);
            this.RedoModeBtn = new DelegateCommand<object[]>(RedoModeBtnCommand);
            this.BackModeBtn = new DelegateCommand<object[]>(BackModeBtnCommand);
            this.MouseDownCommand = new DelegateCommand<object>(MouseDownExcute);
            this.AnalyseModel.FontSize = 30;
            this.AnalyseModel.FontFamily = new FontFamily("微软雅黑");
            this.ClozeTopicModel = new FontModel()
            {
                TextVerticalAlignment = VerticalAlignment.Top,
                FontAlign = TextAlignment.Left,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 24
            };
        }

        /// <summary>
        /// Binds the paragraph's TextAlignment two-way to "&lt;bingdingString&gt;.FontAlign" on
        /// this object. For example, "ClozeTopicModel" ties the alignment to
        /// ClozeTopicModel.FontAlign, so a change on either side reaches the other. The font is
        /// fixed at 24pt. A Run is added only when defaultText is non-empty, so null or "" gives an
        /// empty paragraph.
        /// </summary>
        protected Paragraph InitParagraphBinding(string bingdingString, string defaultText = "")
        {
            Paragraph paragraph = new Paragraph();
            Binding paragraphBinding = new Binding()
            {
                Path = new PropertyPath(bingdingString + ".FontAlign"),
                Source = this,
                Mode = BindingMode.TwoWay
            };
            paragraph.SetBinding(Paragraph.TextAlignmentProperty, paragraphBinding);
            paragraph.FontFamily = new FontFamily("微软雅黑");
            paragraph.FontSize = 24;

            if (!string.IsNullOrEmpty(defaultText))
            {
                Run run = new Run();
                run.Text = defaultText;
                paragraph.Inlines.Add(run);
            }
            return paragraph;
        }
        /// <summary>
        /// 当前所在的designerItem
        /// </summary>
        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            get
            {
                return _curDesItem;
            }
            // No change notification is raised. AddChoiceCommand copies this value onto each new
            // blank's view model, so blanks created before a change keep the earlier item.
            set
            {
                _curDesItem = value;
            }
        }
        private DesignerItem _curDesItem;
        /// <summary>
        /// 当前所在的状态
        /// </summary>
        public TeachingTemplateEnum.GalleryState FillState
        {
            get
            {
                return _fillState;
            }
            // Pushes the new state to every blank currently in FillTestResource. Blanks added
            // later get the state in AddChoiceCommand instead. SetLineHeight branches on this
            // value, so callers set it before calling SetLineHeight.
            set
            {
                _fillState = value;
                FillTestResource.ToList().ForEach(item => item.FillControlState = value);
                this.Notify("FillState");
            }
        }
        private TeachingTemplateEnum.GalleryState _fillState = TeachingTemplateEnum.GalleryState.Edit;
        /// <summary>
        /// 客观填空资源
        /// </summary>
        public ObservableCollection<ObjectiveFillTestControlViewModel> FillTestResource
        {
            get
            {
                return _fillTestResource;
            }
            // Positions here match positions in FillTestControl: AddChoiceCommand inserts into
            // both at the same index, and the unload handler removes from both. Assigning a new
            // collection through this setter changes only this side.
            set
            {
                _fillTestResource = value;
                this.Notify("FillTestResource");
            }
        }
        private ObservableCollection<ObjectiveFillTestControlViewModel> _fillTestResource;
        /// <summary>
        /// 当前选中的试题资源
        /// </summary>
        [XmlIgnore]
        public ObjectiveFillTestControlViewModel CurrentTestResource
        {
            get
            {
                return _currentTestResource;
            }
            set
            {
                _currentTestResource = value;
                this.Notify("CurrentTestResource");
            }
        }
        private ObjectiveFillTestControlViewModel _currentTestResource;
        [XmlIgnore]
        public List<ObjectiveFillTestControl> FillTestControl
        {
            get
            {
                return _fillTestControl;
            }
            set
            {
                _fillTestControl = value;
                this.Notify("FillTestControl");
            }
        }
        /// <summary>
        /// Holds blank controls in the same order as FillTestResource. ResetAnswerBox reads
        /// FillControlPoint from it by index.
        /// </summary>
        private List<ObjectiveFillTestControl> _fillTestControl = new List<ObjectiveFillTestControl>();
        [XmlIgnore]
        public Dictionary<InlineUIContainer, ObjectiveFillTestControl> FillTestInlineContainer
        {
            get
            {
                return _fillTestInlineContainer;
            }
            set
            {
                _fillTestInlineContainer = value;
                this.Notify("FillTestInlineContainer");
            }
        }
        /// <summary>
        /// Maps each blank's InlineUIContainer to its control. The unload handler uses this map
        /// when the container's Child is no longer an ObjectiveFillTestControl, and removes the
        /// entry once the blank is cleaned up.
        /// </summary>
        private Dictionary<InlineUIContainer, ObjectiveFillTestControl> _fillTestInlineContainer = new Dictionary<InlineUIContainer, ObjectiveFillTestControl>();
        [XmlIgnore]
        public Dictionary<string, ObjectiveFillTestControlViewModel> FillTestControlContainer
        {
            get
            {
                return _fillTestControlContainer;
            }
            set
            {
                _fillTestControlContainer = value;
                this.Notify("FillTestControlContainer");
            }
        }
        /// <summary>
        /// Keyed by the GUID string that AddChoiceCommand generates for each blank. An id is added
        /// only if it is not already present.
        /// </summary>
        private Dictionary<String, ObjectiveFillTestControlViewModel> _fillTestControlContainer = new Dictionary<String, ObjectiveFillTestControlViewModel>();
        /// <summary>
        /// 当前填空的个数
        /// </summary>
        public int ClozeTestCount
        {
            get
            {
                return _clozeTestCount;
            }
            // More than 5 blanks gives a width of 400; 5 or fewer, including 0, gives 860. For
            // example, adding the sixth blank drops ItemWidth to 400, and deleting back to five
            // restores 860. Any earlier ItemWidth is overwritten, including the 800 default.
            set
            {
                _clozeTestCount = value;
                if (ClozeTestCount > 5)
                {
                    ItemWidth = 400;
                }
                else
                {
                    ItemWidth = 860;
                }
                this.Notify("ClozeTestCount");
            }
        }
        private int _clozeTestCount;
        /// <summary>
        /// 第几个填空的文本编辑框
        /// </summary>
        [XmlIgnore]
        public int ChoiceIndex
        {
            get
            {
                return _choiceIndex;
            }
            set
            {
                _choiceIndex = value;
                this.Notify("ChoiceIndex");
            }
        }
        /// <summary>
        /// Zero-based position of the selected blank in FillTestResource. The preview and redo
        /// commands pass it to ResetAnswerBox.
        /// </summary>
        private int _choiceIndex;

        /// <summary>
        /// 显示答案模块
        /// </summary>
        [XmlIgnore]
        public Visibility IsShowAnalyse
        {
            get
            {
                return _isShowAnalyse;
            }
            set
            {
                _isShowAnalyse = value;
                this.Notify("IsShowAnalyse");
            }
        }
        private Visibility _isShowAnalyse;

        /// <summary>
        /// 填空标题字体模型
        /// </summary>
        [XmlIgnore]
        public FontModel ClozeTopicModel
        {
            get
            {
                return _clozeTopicModel;
            }
            set
            {
                _clozeTopicModel = value;
                this.Notify("ClozeTopicModel");
            }
        }
        private FontModel _clozeTopicModel = new FontModel();
        /// <summary>
        /// 解析
        /// </summary>
        [XmlIgnore]
        public BasicRichTextBox AnalyseBox;
        /// <summary>
        /// 解析字体模型
        /// </summary>
        [XmlIgnore]
        public FontModel AnalyseModel
        {
            get
            {
                return _analyseModel;
            }
            set
            {
                _analyseModel = value;
                this.Notify("AnalyseModel");
            }
        }
        /// <summary>
        /// The constructor sets this model's font to 微软雅黑 at size 30. The AnalyseBox field above is
        /// never assigned in this class, and CheckHasInterpretation reads its Document directly. It
        /// must therefore be set before the analyse, preview or back command runs.
        /// </summary>
        private FontModel _analyseModel = new FontModel();
        /// <summary>
        /// 当前所在的DesignerItem
        /// </summary>
        [XmlIgnore]
        public DesignerItem ParentItem
        {
            get
            {
                return _parentItem;
            }
            set
            {
                _parentItem = value;
            }
        }
        /// <summary>
        /// The unload handler, the preview, back and mouse-down commands read this item, and they
        /// expect its Content to be an ObjectiveFillTest. The preview and back commands use it
        /// without a null check, so it must be set before they run.
        /// </summary>
        private DesignerItem _parentItem;
        /// <summary>
        /// 所在的课件的指针
        /// </summary>
        [XmlIgnore]
        public Courseware Course
        {
            get
            {
                return _course;
            }
            set
            {
                _course = value;
            }
        }
        /// <summary>
        /// Copied onto each blank's view model when AddChoiceCommand creates it.
        /// </summary>
        private Courseware _course;
        [XmlIgnore]
        public DisplayMode FillTestMode
        {
            get
            {
                return _fillTestMode;
            }
            set
            {
                _fillTestMode = value;
                this.Notify("FillTestMode");
            }
        }
        /// <summary>
        /// Both the fill-edit and the preview commands set this to Edit. No other method in this
        /// class changes it.
        /// </summary>
        private DisplayMode _fillTestMode;
        /// <summary>
        /// 填空富文本
        /// </summary>
        [XmlElement]
        public string FillTestDocumentString
        {
            get
            {
                return _fillTestDocumentString;
            }
            set
            {
                _fillTestDocumentString = value;
                this.Notify("FillTestDocumentString");
            }
        }
        private string _fillTestDocumentString = "";
        /// <summary>
        /// 解析富文本
        /// </summary>
        [XmlElement]
        public string AnalyseDocumentString
        {
            get
            {
                return _analyseDocumentString;
            }
            set
            {
                _analyseDocumentString = value;
                this.Notify("AnalyseDocumentString");
            }
        }
        private string _analyseDocumentString = "";
        /// <summary>
        /// 是否为编辑模式
        /// </summary>
        [XmlIgnore]
        public bool IsEditedMode
        {
            get
            {
                return _isEditedMode;
            }
            set
            {
                // Notifies only on an actual change. Fill-edit sets it to true and preview sets it
                // to false.
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    this.Notify("IsEditedMode");
                }
            }
        }
        private bool _isEditedMode = true;

        /// <summary>
        /// 文字的最大的宽度控制
        /// </summary>
        [XmlElement]
        public double ItemWidth
        {
            get
            {
                return _itemWidth;
            }
            set
            {
                _itemWidth = value;
                this.Notify("ItemWidth");
            }
        }
        /// <summary>
        /// 800 is the width only until ClozeTestCount is first assigned.
        /// </summary>
        private double _itemWidth = 800;
        /// <summary>
        /// 填空的标题是否显示
        /// </summary>
        [XmlElement]
        public Visibility ClozeTopicVisibility
        {
            get
            {
                return _clozeTopicVisibility;
            }
            set
            {
                _clozeTopicVisibility = value;
                this.Notify("ClozeTopicVisibility");
            }
        }
        private Visibility _clozeTopicVisibility = Visibility.Collapsed;
        [XmlElement]
        public string Media
        {
            get
            {
                return _media;
            }
            set
            {
                // Raises a notification only when the value actually changes.
                if (_media != value)
                {
                    _media = value;
                    this.Notify("Media");
                }
            }
        }
        private string _media = "";

        /// <summary>
        /// 模块样式
        /// </summary>
        [XmlElement]
        public TeachingTemplateEnum.TemplateType TemplateModel
        {
            get { return _templateModel; }
            set
            {
                _templateModel = value;
                this.Notify("TemplateModel");
            }
        }
        private TeachingTemplateEnum.TemplateType _templateModel;
        /// <summary>
        /// 是否加载完毕
        /// </summary>
        [XmlIgnore]
        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
            set
            {
                _isLoaded = value;
                this.Notify("IsLoaded");
            }
        }
        private bool _isLoaded = false;
        /// <summary>
        /// 是否有解析
        /// </summary>
        [XmlIgnore]
        public bool HasInterpretation
        {
            get
            {
                return _hasInterpretation;
            }
            set
            {
                _hasInterpretation = value;
                this.Notify("HasInterpretation");
            }
        }
        /// <summary>
        /// Recomputed by CheckHasInterpretation from AnalyseBox whenever the analyse, preview or
        /// back command runs.
        /// </summary>
        private bool _hasInterpretation;
        /// <summary>
        /// 是否切换了页面
        /// </summary>
        [XmlIgnore]
        public bool IsSwitchPage { get; set; }
        #endregion
        #region ICommand
        /// <summary>
        /// 添加新选项的命令
        /// </summary>
        [XmlIgnore]
        public ICommand AddChoice
        {
            get;
            set;
        }
        /// <summary>
        /// Never assigned in this class.
        /// </summary>
        [XmlIgnore]
        public ICommand ClozeTestChoice
        {
            get;
            set;
        }
        /// <summary>
        /// 编辑状态更改
        /// </summary>
        [XmlIgnore]
        public ICommand EditModeBtn
        {
            get;
            set;
        }
        /// <summary>
        /// 填空编辑状态更改
        /// </summary>
        [XmlIgnore]
        public ICommand FillEditModeBtn
        {
            get;
            set;
        }
        /// <summary>
        /// 分析编辑状态更改
        /// </summary>
        [XmlIgnore]
        public ICommand AnalyseModeBtn
        {
            get;
            set;
        }
        /// <summary>
        /// 预览状态
        /// </summary>
        [XmlIgnore]
        public ICommand PreviewModeBtn
        {
            get;
            set;
        }
        /// <summary>
        /// 重做
        /// </summary>
        [XmlIgnore]
        public ICommand RedoModeBtn
        {
            get;
            set;
        }
        /// <summary>
        /// 返回
        /// </summary>
        [XmlIgnore]
        public ICommand BackModeBtn
        {
            get;
            set;
        }
        /// <summary>
        /// 获得焦点的事件
        /// </summary>
        [XmlIgnore]
        public ICommand GotFocusCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 鼠标按下的事件
        /// </summary>
        [XmlIgnore]
        public ICommand MouseDownCommand
        {
            // GotFocusCommand above is an auto-property and raises no notification when it is set.
            // UpdateBinding exists to push a new value to bindings.
            get;
            set;
        }
        /// <summary>
        /// 强行刷新绑定属性
        /// </summary>
        public void UpdateBinding()
        {
            // Raises a change only for GotFocusCommand, whose setter does not notify. Call it
            // after assigning that command so the bindings re-read it.
            this.Notify("GotFocusCommand");
        }
        #endregion
        #region 绑定方法
        /// <summary>
        /// 添加选项
        /// </summary>
        /// <param name="obj"></param>
        public void AddChoiceCommand(object[] obj)
        {
            // The 40-blank limit is checked before the arguments, so the message is shown even
            // when obj is null. Any exception in the insertion is caught and logged at Info level,
            // and whatever bookkeeping already happened stays in place.
            try
            {
                if (FillTestResource.Count >= 40)
                {
                    LocalMessageBoxShow.Show("提示", "选项个数不超过40个");
                    return;
                }
                if (obj == null)
                {
                    return;
                }
                // Only obj[0] is used, and it must be the BasicRichTextBox holding the question
                // text.
                BasicRichTextBox richBox = obj[0] as BasicRichTextBox;
                if (richBox == null)
                {
                    return;
                }
                // The index is the number of existing blanks that end at or before the caret. For
                // example, with blanks A, B, C and the caret between A and B, it is 1: the new
                // blank goes in at index 1 and B and C move to 2 and 3.
                int chioceIndex = GetControlIndex(richBox);
                ObjectiveFillTestControlViewModel testModel = new ObjectiveFillTestControlViewModel();
                testModel.CurDesItem = CurDesItem;
                ObjectiveFillTestControl testControl = new ObjectiveFillTestControl();
                // One GUID string is shared by the control and its view model and serves as the
                // key in FillTestControlContainer.
                testControl.ClozeControlId = System.Guid.NewGuid().ToString();
                testModel.ClozeControlId = testControl.ClozeControlId;
                testControl.DataContext = testModel;
                // Giving InlineUIContainer an insertion position places the control into the
                // document at the caret.
                InlineUIContainer inlineUiContainer = new InlineUIContainer(testControl, richBox.CaretPosition);
                richBox.Selection.Select(inlineUiContainer.ContentStart.DocumentStart, inlineUiContainer.ContentEnd.DocumentEnd);
                //禁用右键菜单
                inlineUiContainer.ContextMenuOpening += inlineUiContainer_ContextMenuOpening;
                // The Unloaded subscription is what removes the blank's bookkeeping later, when
                // the container leaves the document.
                inlineUiContainer.Unloaded += inlineUiContainer_Unloaded;
                inlineUiContainer.BaselineAlignment = BaselineAlignment.Center;
                if (!FillTestInlineContainer.ContainsKey(inlineUiContainer))
                {
                    FillTestInlineContainer.Add(inlineUiContainer, testControl);
                }
                if (!FillTestControlContainer.ContainsKey(testControl.ClozeControlId))
                {
                    FillTestControlContainer.Add(testControl.ClozeControlId, testModel);
                }
                if (_fillTestControl == null)
                {
                    _fillTestControl = new List<ObjectiveFillTestControl>();
                }
                // Inserting at the same index in both lists keeps a control and its view model at
                // matching positions. ResetAnswerBox and the selection code below rely on that.
                FillTestControl.Insert(chioceIndex, testControl);
                FillTestResource.Insert(chioceIndex, testModel);
                richBox.ShowWatermak = false;
                richBox.CaretPosition = inlineUiContainer.ElementEnd;
                testModel.FillControlState = this.FillState;
                #region 重置选项的位置
                //重置填空选项序号
                ChoiceIndex = FillTestResource.IndexOf(testModel);
                // Only entries from the insertion point onward shift, so only they are renumbered.
                // Each blank's ChoiceIndex ends up equal to its list position.
                for (int i = chioceIndex; i < FillTestResource.Count; i++)
                {
                    FillTestResource[i].ChoiceIndex = FillTestResource.IndexOf(FillTestResource[i]);
                }
                testModel.ChoiceIndex = ChoiceIndex;
                #endregion
                // Updating the count also applies the ItemWidth rule in the ClozeTestCount setter.
                ClozeTestCount = FillTestResource.Count;
                testModel.Course = Course;
                CurrentTestResource = testModel;
                // Clears the selection on every control and view model, then marks only the new
                // blank, at ChoiceIndex, in both lists.
                FillTestControl.ForEach(a => a.IsSelected = false);
                FillTestResource.ToList().ForEach(a => a.IsSelect = false);
                FillTestControl[ChoiceIndex].IsSelected = true;
                FillTestResource[ChoiceIndex].IsSelect = true;
                // The optional toolbar refresh callback receives this view model once the new
                // blank is fully registered and selected.
                if (RefreashPropertyVmCommand != null)
                {
                    RefreashPropertyVmCommand(this);
                }
                // The caret is set to the end of the new blank again after the callback, then the
                // box is focused and its scale reapplied.
                richBox.CaretPosition = inlineUiContainer.ElementEnd;
                richBox.Focus();
                RichTextBoxUtils.SetControlScale(richBox, richBox.RTBScale);
            }
            catch (Exception e)
            {

                Log.Info("客观填空插入选项报错:" + e);
            }
        }
        public void inlineUiContainer_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// 选项的坐标位置
        /// </summary>
        /// <param name="richBox"></param>
        /// <returns></returns>
        private int GetControlIndex(BasicRichTextBox richBox)
        {
            // Offsets are counted in symbols from the document start. Any InlineUIContainer
            // counts, not only fill blanks, if its ContentEnd lies at or before the caret. An
            // empty document or a caret before all blanks gives 0.
            int chioceIndex = 0;
            int CaretPosition = richBox.Document.ContentStart.GetOffsetToPosition(richBox.CaretPosition);
            for (int i = 0; i < richBox.Document.Blocks.Count; i++)
            {
                Block block = richBox.Document.Blocks.ToList()[i];
                // For List blocks every list item is scanned, but only Paragraph blocks directly
                // inside a list item are examined. Nested lists inside items are skipped.
                if (block is List)
                {
                    List list = block as List;
                    foreach (ListItem childListItem in list.ListItems)
                    {
                        foreach (var blo in childListItem.Blocks)
                        {
                            Paragraph parpragraph = blo as Paragraph;
                            if (parpragraph != null)
                            {
                                foreach (var inline in parpragraph.Inlines)
                                {
                                    if (inline is InlineUIContainer)
                                    {
                                        if (CaretPosition >= richBox.Document.ContentStart.GetOffsetToPosition(inline.ContentEnd))
                                        {
                                            chioceIndex++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Paragraph parpragraph = block as Paragraph;
                    if (parpragraph != null)
                    {
                        foreach (var inline in parpragraph.Inlines)
                        {
                            if (inline is InlineUIContainer)
                            {
                                if (CaretPosition >= richBox.Document.ContentStart.GetOffsetToPosition(inline.ContentEnd))
                                {
                                    chioceIndex++;
                                }
                            }
                        }
                    }
                }
            }
            return chioceIndex;
        }
        public void inlineUiContainer_Unloaded(object sender, RoutedEventArgs e)
        {
            // Nothing is cleaned up when ParentItem is null or IsSwitchPage is true, so unloads
            // caused by switching pages leave all blanks registered.
            if (ParentItem != null && !IsSwitchPage)
            {
                ObjectiveFillTest item = ParentItem.Content as ObjectiveFillTest;
                if (item != null)
                {
                    // The rich text box and the answer list box are found by name in the
                    // ObjectiveFillTest's name scope.
                    BasicRichTextBox richBox = item.FindName("FillTestBox") as BasicRichTextBox;
                    ListBox InsetBlankBox = item.FindName("InsetBlankBox") as ListBox;
                    InlineUIContainer inlineUiContainer = sender as InlineUIContainer;
                    // Cleanup proceeds only when the container's end position no longer has valid
                    // layout. Otherwise the blank's entries are left untouched.
                    if (inlineUiContainer != null && richBox != null && !inlineUiContainer.ElementEnd.HasValidLayout)
                    {
                        // The control is taken from the container's Child first. If Child is not
                        // an ObjectiveFillTestControl, the control is looked up in
                        // FillTestInlineContainer.
                        ObjectiveFillTestControl bc = inlineUiContainer.Child as ObjectiveFillTestControl;
                        if (bc == null && FillTestInlineContainer.ContainsKey(inlineUiContainer))
                        {
                            FillTestInlineContainer.TryGetValue(inlineUiContainer, out bc);
                        }
                        if (bc != null)
                        {
                            ObjectiveFillTestControlViewModel test = bc.DataContext as ObjectiveFillTestControlViewModel;
                            if (test != null)
                            {
                                bc.IsSelected = false;
                                test.IsSelect = false;
                                // Saves this blank's answer text from its list box entry before
                                // the entry disappears. Only the item whose ChoiceIndex matches is
                                // written.
                                GetListBoxItems(InsetBlankBox, false, test.ChoiceIndex);
                                FillTestInlineContainer.Remove(inlineUiContainer);
                                FillTestResource.Remove(test);
                                FillTestControl.Remove(bc);
                                // Every remaining blank is renumbered to its new position. For
                                // example, removing B from A, B, C makes C index 1.
                                foreach (var item2 in FillTestResource)
                                {
                                    item2.ChoiceIndex = FillTestResource.IndexOf(item2);
                                }
                                ClozeTestCount = FillTestResource.Count;
                                // The last remaining blank becomes current. When no blanks are
                                // left, CurrentTestResource and ChoiceIndex keep their previous
                                // values.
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
        /// <summary>
        /// 选择编辑状态
        /// </summary>
        /// <param name="obj"></param>
        public void EditModeBtnCommand(object obj)
        {
            // Compares obj.ToString() exactly with "answer" or "judge". Any other value leaves
            // FillState unchanged.
            if (obj != null)
            {
                switch (obj.ToString())
                {
                    case "answer":
                        FillState = TeachingTemplateEnum.GalleryState.Answer;
                        break;
                    case "judge":
                        FillState = TeachingTemplateEnum.GalleryState.Judge;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 切换到填空编辑状态
        /// </summary>
        /// <param name="obj"></param>
        public void FillEditModeBtnCommand(object obj)
        {
            // Runs only for a non-null argument. It clears the XML snapshot taken by preview.
            // FillState is set to Edit before SetLineHeight, so every paragraph's line height goes
            // back to 1.0. Each blank's ShowText is then cleared.
            if (obj != null)
            {
                XML = "";
                FillTestMode = DisplayMode.Edit;
                FillState = TeachingTemplateEnum.GalleryState.Edit;
                BasicRichTextBox RichTextBox = obj as BasicRichTextBox;
                if (RichTextBox != null)
                {
                    SetLineHeight(RichTextBox);
                }
                if (FillTestResource != null)
                {
                    foreach (var item in FillTestResource.ToList())
                    {
                        item.ShowText = "";
                    }
                }
                IsEditedMode = true;
            }
        }
        /// <summary>
        /// 切换到分析编辑状态
        /// </summary>
        /// <param name="obj"></param>
        public void AnalyseModeBtnCommand(object obj)
        {
            // Hides the analysis panel, recomputes HasInterpretation, and passes AnalyseBox to
            // GotFocusCommand when that command is set.
            IsShowAnalyse = Visibility.Collapsed;
            CheckHasInterpretation();
            if (GotFocusCommand != null)
            {
                GotFocusCommand.Execute(AnalyseBox);
            }
        }
        /// <summary>
        /// 切换到预览状态
        /// </summary>
        /// <param name="obj"></param>
        public void PreviewModeBtnCommand(object[] obj)
        {
            // HasInterpretation is recomputed even when obj is null. Otherwise obj must hold, in
            // order, the answer ListBox, the question BasicRichTextBox and the answer TextBox: at
            // least three elements, since indexes 1 and 2 are read directly.
            CheckHasInterpretation();
            if (obj != null)
            {
                ObjectiveFillTest item = ParentItem.Content as ObjectiveFillTest;
                XML = item.Save(null).ToString();
                IsShowAnalyse = Visibility.Visible;
                FillTestMode = DisplayMode.Edit;
                // The XML snapshot is taken before the state changes. Preview is set before
                // SetLineHeight so that the enlarged preview line heights are applied.
                FillState = TeachingTemplateEnum.GalleryState.Preview;
                if (FillTestResource != null)
                {
                    foreach (var item2 in FillTestResource.ToList())
                    {
                        item2.ShowText = "";
                    }
                }
                IsEditedMode = false;
                //设置填在中的内容
                ListBox InsetBlankBox = obj[0] as ListBox;
                if (InsetBlankBox != null)
                {
                    // Saves the answers for all blanks, not just the selected one.
                    GetListBoxItems(InsetBlankBox, true, -1);
                }
                BasicRichTextBox fillTestBox = obj[1] as BasicRichTextBox;
                if (fillTestBox != null)
                {
                    SetLineHeight(fillTestBox);
                    // Blank positions are computed after the line heights change. The selection is
                    // then collapsed to the document start.
                    foreach (var item3 in FillTestInlineContainer)
                    {
                        SetInlineContainerPoint(item3.Key);
                    }
                    fillTestBox.Selection.Select(fillTestBox.Document.ContentStart, fillTestBox.Document.ContentStart);
                }
                //设置答案输入框的位置
                TextBox AnswerBox = obj[2] as TextBox;
                // ResetAnswerBox falls back to blank 0 if ChoiceIndex is past the end of the list.
                if (AnswerBox != null && FillTestControl != null && FillTestControl.Count > 0)
                {
                    ResetAnswerBox(AnswerBox, ChoiceIndex);
                }
                CurrentTestResource = null;
                FillTestControl.ForEach(a => a.IsSelected = false);
            }
        }
        /// <summary>
        /// 重做操作
        /// </summary>
        /// <param name="obj"></param>
        public void RedoModeBtnCommand(object[] obj)
        {
            // obj must hold the answer ListBox and then the answer TextBox. When there are no
            // blank controls, only the state and selection are reset and obj is not read.
            FillState = TeachingTemplateEnum.GalleryState.Preview;
            if (FillTestControl != null)
            {
                FillTestControl.ForEach(item => item.IsSelected = false);
                FillTestResource.ToList().ForEach(item => item.IsSelect = false);
                FillTestResource.ToList().ForEach(item => item.ShowText = "");
                var item3 = FillTestControl.FirstOrDefault();
                if (item3 != null)
                {
                    // ChoiceIndex returns to 0 only when the first element is a ListBox.
                    ListBox InsetBlankBox = obj[0] as ListBox;
                    if (InsetBlankBox != null)
                    {
                        ChoiceIndex = 0;
                    }
                    TextBox AnswerBox = obj[1] as TextBox;
                    if (AnswerBox != null && FillTestControl.Count > 0)
                    {
                        AnswerBox.Text = "";
                        ResetAnswerBox(AnswerBox, ChoiceIndex);
                    }
                    CurrentTestResource = null;
                }
            }
        }
        /// <summary>
        /// 返回操作
        /// </summary>
        /// <param name="obj"></param>
        public void BackModeBtnCommand(object[] obj)
        {
            // Shows the analysis panel, recomputes HasInterpretation, and passes the
            // ObjectiveFillTest view to GotFocusCommand when that command is set.
            IsShowAnalyse = Visibility.Visible;
            CheckHasInterpretation();
            ObjectiveFillTest item = ParentItem.Content as ObjectiveFillTest;
            if (item != null)
            {
                if (GotFocusCommand != null)
                {
                    GotFocusCommand.Execute(item);
                }
            }
        }
        /// <summary>
        /// 鼠标按下触发操作
        /// </summary>
        /// <param name="obj"></param>
        public void MouseDownExcute(object obj)
        {
            // Uses the view model found on the clicked control's DataContext, not this instance.
            // When that control has keyboard focus, focus moves to the DesignerCanvas that
            // contains its ParentItem.
            if (obj is ObjectiveFillTest)
            {
                ObjectiveFillTestViewMoel item = (obj as ObjectiveFillTest).DataContext as ObjectiveFillTestViewMoel;
                if ((obj as ObjectiveFillTest).IsFocused && item != null)
                {
                    DesignerCanvas view = item.ParentItem.Parent as DesignerCanvas;
                    if (view != null)
                    {
                        view.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// 校验是否含有解析
        /// </summary>
        public void CheckHasInterpretation()
        {
            // Reads AnalyseBox.Document directly, so AnalyseBox must already be set.
            HasInterpretation = !RichTextBoxIsEmpty(AnalyseBox.Document);
        }
        /// <summary>
        /// 判断富文本是否为空
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public bool RichTextBoxIsEmpty(FlowDocument document)
        {
            // A document holding one empty paragraph has the text "\r\n", so that case counts as
            // empty. Text made only of spaces does not.
            TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
            if (textRange.Text == "\r\n")
            {
                return true;
            }
            return textRange.IsEmpty;
        }
        #endregion
        #region 序列化相关请勿修改
        /// <summary>
        /// Both directions go through TeachingTemplateSerializeHelper using this type. The static
        /// method returns null when the result is not an ObjectiveFillTestViewMoel.
        /// </summary>
        public string SerializeToXml()
        {
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(ObjectiveFillTestViewMoel));
        }
        public static ObjectiveFillTestViewMoel DeserializeDataContractFromXml(string xml)
        {
            return TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(ObjectiveFillTestViewMoel)) as ObjectiveFillTestViewMoel;
        }
        #endregion
        /// <summary>
        /// 获得ListBox中的选项
        /// </summary>
        /// <param name="list"></param>
        public void GetListBoxItems(ListBox list, bool isSaveAll = true, int choiceIndex = -1)
        {
            // Each item's ChoiceBox document is saved, and its text is split into answers. With
            // isSaveAll false, only the item whose ChoiceIndex equals choiceIndex is written.
            foreach (var item in list.Items)
            {
                // ContainerFromItem returns null for items whose container has not been generated,
                // for example virtualized rows, and those items are skipped.
                ListBoxItem myListBoxItem = (ListBoxItem)(list.ItemContainerGenerator.ContainerFromItem(item));
                if (myListBoxItem != null)
                {
                    ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);
                    if (myContentPresenter != null)
                    {
                        DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                        // The template must contain an element named ChoiceBox that is a
                        // BasicRichTextBox, because the cast is direct.
                        BasicRichTextBox ChoiceBox = (BasicRichTextBox)myDataTemplate.FindName("ChoiceBox", myContentPresenter);
                        var fillBlankControl = myListBoxItem.DataContext as ObjectiveFillTestControlViewModel;
                        if (fillBlankControl != null)
                        {
                            if (isSaveAll || (!isSaveAll && fillBlankControl.ChoiceIndex == choiceIndex))
                            {
                                fillBlankControl.FillBlankDocumentString = ImageContentViewModel.SaveFlowDocument(ChoiceBox.Document);
                                var textRange = new TextRange(ChoiceBox.Document.ContentStart, ChoiceBox.Document.ContentEnd);
                                // After RichTextBoxUtils.ReplaceFirstStr is applied with "\r\n",
                                // the text is split on ASCII ';' and full-width '；', and empty
                                // pieces are dropped. The pieces are then trimmed. For example,
                                // "a; b ；" gives "a" and "b". "a; ;b" keeps the space piece, which
                                // becomes "" after trimming.
                                fillBlankControl.AnswerText = RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\r\n").Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                for (int i = 0; i < fillBlankControl.AnswerText.Count; i++)
                                {
                                    fillBlankControl.AnswerText[i] = fillBlankControl.AnswerText[i].Trim();
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 查询select boxitem对象
        /// </summary>
        /// <typeparam name="childItem"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
    where childItem : DependencyObject
        {
            // Searches depth-first in visual-tree order and returns the first descendant of the
            // requested type. It returns null when there is none.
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
                        return childOfChild;
                }
            }
            return null;
        }
        /// <summary>
        /// 设置每行的行高
        /// </summary>
        /// <param name="richTextBox"></param>
        public void SetLineHeight(BasicRichTextBox richTextBox)
        {
            // For each top-level block, the line height starts from the box's font size truncated
            // to an integer and rises to the largest inline font size in the paragraph. Errors are
            // logged and the remaining blocks are left as they are.
            try
            {
                richTextBox.ScrollToHome();
                int LineHeight = (int)richTextBox.FontSize;
                for (int i = 0; i < richTextBox.Document.Blocks.Count; i++)
                {
                    Block block = richTextBox.Document.Blocks.ToList()[i];
                    LineHeight = (int)richTextBox.FontSize;
                    if (block is List)
                    {
                        List list = block as List;
                        // For a List, only the blocks of the first list item are examined. The
                        // list and each paragraph get the same line height.
                        BlockCollection childListBlocks = list.ListItems.FirstListItem.Blocks;
                        for (int j = 0; j < childListBlocks.Count; j++)
                        {
                            Paragraph paragraph = childListBlocks.ToList()[j] as Paragraph;
                            if (paragraph != null)
                            {
                                InlineCollection myInlineCollection = paragraph.Inlines;
                                for (int j2 = 0; j2 < myInlineCollection.Count; j2++)
                                {
                                    Inline myInline = myInlineCollection.ToList()[j2];
                                    if (myInline.FontSize > LineHeight)
                                    {
                                        LineHeight = (int)myInline.FontSize;
                                    }
                                }
                                if (this.FillState.Equals(TeachingTemplateEnum.GalleryState.Preview))
                                {
                                    // Preview adds a fifth using integer division. A height of 24
                                    // becomes 24 + 4 = 28, and 26 becomes 26 + 5 = 31. Other
                                    // states use 1.0.
                                    list.LineHeight = paragraph.LineHeight = (int)Math.Round((LineHeight + LineHeight / 5) * 1.0);
                                }
                                else
                                {
                                    list.LineHeight = paragraph.LineHeight = 1.0;
                                }
                            }
                        }
                    }
                    else
                    {
                        Paragraph paragraph = block as Paragraph;
                        if (paragraph != null)
                        {
                            for (int i2 = 0; i2 < paragraph.Inlines.Count; i2++)
                            {
                                Inline myInline = paragraph.Inlines.ToList()[i2];
                                if (myInline.FontSize > LineHeight)
                                {
                                    LineHeight = (int)myInline.FontSize;
                                }
                            }
                            if (this.FillState.Equals(TeachingTemplateEnum.GalleryState.Preview))
                            {
                                paragraph.LineHeight = (int)Math.Round((LineHeight + LineHeight / 5) * 1.0);
                            }
                            else
                            {
                                paragraph.LineHeight = 1.0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("SetLineHeight方法异常", ex);
            }
        }

        /// <summary>
        /// 设置选项的坐标
        /// </summary>
        public void SetInlineContainerPoint(InlineUIContainer inlineContainer)
        {
            //垂直居中对齐
            if (inlineContainer != null)
            {
                // The blank is centred vertically in its line's character rectangle. For example,
                // a top of 100, a bottom of 140 and a control 30 tall give alignTop = (40 − 30) /
                // 2 + 100 = 105. X is the rectangle's left edge plus 10.
                ObjectiveFillTestControl objectiveFillTestControl = (inlineContainer.Child) as ObjectiveFillTestControl;
                if (objectiveFillTestControl != null)
                {
                    double placerHeight = inlineContainer.ElementStart.GetCharacterRect(LogicalDirection.Forward).Bottom - inlineContainer.ElementStart.GetCharacterRect(LogicalDirection.Forward).Top;
                    double alignTop = (placerHeight - inlineContainer.Child.DesiredSize.Height) / 2 + inlineContainer.ElementStart.GetCharacterRect(LogicalDirection.Forward).Top;
                    objectiveFillTestControl.FillControlPoint = new Point(inlineContainer.ElementStart.GetCharacterRect(LogicalDirection.Forward).Left + 10, alignTop);
                }
            }
        }
        /// <summary>
        /// 重置答案的输入框的位置
        /// </summary>
        /// <param name="answerBox"></param>
        /// <param name="index"></param>
        public void ResetAnswerBox(TextBox answerBox, int index)
        {
            // An index at or past the end falls back to 0. The position comes from the chosen
            // control's FillControlPoint, and the Canvas attached properties take effect only when
            // the answer box sits in a Canvas.
            if (index >= FillTestControl.Count)
            {
                index = 0;
            }
            Canvas.SetLeft(answerBox, FillTestControl[index].FillControlPoint.X);
            Canvas.SetTop(answerBox, FillTestControl[index].FillControlPoint.Y);
        }

        /// <summary>
        /// 题目名称
        /// </summary>
        [XmlIgnore]
        public FlowDocument TitleDocument
        {
            get
            {
                return _titleDocument;
            }
            set
            {
                _titleDocument = value;
                this.Notify("TitleDocument");
            }
        }
        /// <summary>
        /// Excluded from XML and starts as an empty FlowDocument.
        /// </summary>
        private FlowDocument _titleDocument = new FlowDocument();
        /// <summary>
        /// 刷新工具栏对应的Command的委托
        /// </summary>
        /// <param name="obj"></param>
        public delegate void RefreashPropertyVm(object obj);
        /// <summary>
        /// Holds the string form of the ObjectiveFillTest's Save(null) result, taken by the preview
        /// command. The fill-edit command clears it to "".
        /// </summary>
        [XmlIgnore]
        public string XML;


    }
}
