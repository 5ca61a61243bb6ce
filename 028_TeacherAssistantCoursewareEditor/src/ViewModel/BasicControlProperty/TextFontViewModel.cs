/*
 * Turns formatting commands from a property panel into changes on a WPF RichTextBox hosted in a
 * DesignerItem, and mirrors the resulting state in a FontModel for binding. Most commands first
 * copy the box's selection into SelectRange. A non-empty selection is formatted directly. An empty
 * one either formats the whole document, or records the style on the BasicRichTextBox's
 * lastInlineProperty Run and sets its isInlineChangeProperty flag; the second happens when the
 * item is being edited and the caret's distance to the document end is within the threshold from
 * RichTextBoxUtils.CheckLastPosition. Afterwards most commands resize the item through
 * CalRichTextBox, refresh the selection list and report usage through SetMessageQueueManage. The
 * public richTextBox and designerItem fields are shared by all commands and must be assigned
 * before any command runs, since most paths dereference both.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using System.Windows.Documents;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using System.Windows.Markup;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.Link;
using Quanevel.Common.ManageUserBehavior;

/// <summary>
/// 文字相关控件的ViewModel，主要处理文字相关的命令
/// </summary>

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// 字体设置viewmodel
    /// </summary>
    public class TextFontViewModel : ObservableObject
    {
        /// <summary>
        /// 行距的枚举类型
        /// </summary>
        public enum LineHeightType { LineHeightTitle, OnLineHeight, OnPointLineHeight, TwoLineHeight, TwoPointLineHeight, ThreeLineHeight }
        /// <summary>
        /// 段落间距的枚举类型
        /// </summary>
        public enum ParagraphType { ParagraphTitle, OneLineHeight, TwoLineHeight, ThreeLineHeight }
        /// <summary>
        /// 符号类型
        /// </summary>
        private Dictionary<string, TextMarkerStyle> _listSymbles;
        /// <summary>
        /// 控制的富文本框
        /// </summary>
        public RichTextBox richTextBox;
        /// <summary>
        /// 控制的designeritem
        /// </summary>
        public DesignerItem designerItem;
        /// <summary>
        /// 错误提示
        /// </summary>
        private TextDecorationCollection wavyDecorationCollection;
        /// <summary>
        /// 选中的文本范围
        /// </summary>
        private TextRange selectRange;
        /// <summary>
        /// 字体属性模型
        /// </summary>
        private FontModel _fontModel;
        /// <summary>
        /// 富文本文档
        /// </summary>
        private FlowDocument _document;
        /// <summary>
        /// 当前的字体颜色
        /// </summary>
        private SolidColorBrush _currentSelectedBrush;
        /// <summary>
        /// 字体类型集合
        /// </summary>
        private ObservableCollection<string> _fontFamilyCollection;
        /// <summary>
        /// 是否自动计算数据，用来更新指定属性
        /// </summary>
        public Boolean IsAutoCalInfo = true;
        /// <summary>
        /// 段落间距集合
        /// </summary>
        private Dictionary<ParagraphType, string> _paragraghHeightSet = new Dictionary<ParagraphType, string>();
        /// <summary>
        /// 行距集合
        /// </summary>
        private Dictionary<LineHeightType, string> _listHeightSet = new Dictionary<LineHeightType, string>();
        /// <summary>
        /// 行距
        /// </summary>
        private Dictionary<LineHeightType, double> _listHeightValue = new Dictionary<LineHeightType, double>();
        /// <summary>
        /// 是否显示段落和行距设置
        /// </summary>
        private bool _showHeightSetPanel;

        /// <summary>
        /// 打点上报：设置相关操作次数
        /// </summary>
        public void SetMessageQueueManage()
        {
            // Posts a fixed event code to MessageQueueManage. Most formatting commands call this
            // after applying a change; the size and colour commands call it only when the
            // requested value differs from the selection's current one.
            MessageQueueManage.MessageQueue("DXSZ-BC001");
        }
        /// <summary>
        /// 富文本的选中列表
        /// </summary>
        public List<System.Windows.Controls.Grid> rtbSelectedLst { get; set; }
        /// <summary>
        /// 检验最后一个inline的属性
        /// </summary>
        protected void CheckLastInlineProperty()
        {
            // With no box bound nothing is seeded, so lastInlineProperty keeps whatever Run it
            // already had, or stays null.
            if (richTextBox != null)
            {
                // Only the block returned by RichTextBoxUtils.GetSelectBlock is inspected; when it
                // returns null the Run is left untouched and isCheckProperty stays as it was.
                Block block = RichTextBoxUtils.GetSelectBlock(richTextBox);
                if (block != null)
                {
                    BasicRichTextBox basicTextBox = richTextBox as BasicRichTextBox;
                    // isCheckProperty works as a latch. The first call seeds the Run and sets the
                    // flag, and later calls skip seeding. Successive toggles made with the caret
                    // in place therefore build on the same Run instead of being overwritten from
                    // the document each time.
                    if (basicTextBox != null && basicTextBox.isCheckProperty == false)
                    {
                        //若更改过设置继续更改，直到文本改变重设run 的样式，将文本的字体样式设置为最后一个inline的样式。
                        //如果没有返回，则更改为下一个inline的样式。
                        basicTextBox.isCheckProperty = true;
                        // Created on demand so the property writes in SetLastInlineProperty never
                        // target a null Run.
                        if (basicTextBox.lastInlineProperty == null)
                        {
                            basicTextBox.lastInlineProperty = new Run();
                        }
                        // A paragraph that has inlines seeds the Run from its last inline. An
                        // empty paragraph falls through to the final branch and is seeded from
                        // FontModelValueModel.
                        if (block is Paragraph && (block as Paragraph).Inlines.LastInline != null)
                        {
                            Paragraph para = block as Paragraph;
                            SetLastInlineProperty(basicTextBox, para);
                        }
                        else if (block is System.Windows.Documents.List)
                        {
                            // For a list, the style is taken from the first list item's first
                            // block, and only when that block is a paragraph with inlines. Any
                            // other shape, including a list with no items, falls back to
                            // FontModelValueModel.
                            if ((block as System.Windows.Documents.List).ListItems.Count > 0 && (block as System.Windows.Documents.List).ListItems.FirstListItem != null)
                            {
                                Paragraph para = (block as System.Windows.Documents.List).ListItems.FirstListItem.Blocks.FirstBlock as Paragraph;
                                if (para != null && para.Inlines.LastInline != null)
                                {
                                    SetLastInlineProperty(basicTextBox, para);
                                }
                                else
                                {
                                    SetLastInlineProperty(basicTextBox);
                                }
                            }
                            else
                            {
                                SetLastInlineProperty(basicTextBox);
                            }
                        }
                        else
                        {
                            SetLastInlineProperty(basicTextBox);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 绑定相关属性值到最后一个inline属性
        /// </summary>
        /// <param name="basicRichTextBox"></param>
        /// <param name="para"></param>
        private void SetLastInlineProperty(BasicRichTextBox basicRichTextBox, Paragraph para = null)
        {
            // Copies six character properties from the paragraph's last inline. Foreground is not
            // among them, so a colour already stored on the Run is kept.
            if (para != null)
            {
                basicRichTextBox.lastInlineProperty.FontFamily = para.Inlines.LastInline.FontFamily;
                basicRichTextBox.lastInlineProperty.FontSize = para.Inlines.LastInline.FontSize;
                basicRichTextBox.lastInlineProperty.FontWeight = para.Inlines.LastInline.FontWeight;
                basicRichTextBox.lastInlineProperty.FontStyle = para.Inlines.LastInline.FontStyle;
                basicRichTextBox.lastInlineProperty.TextDecorations = para.Inlines.LastInline.TextDecorations;
                basicRichTextBox.lastInlineProperty.BaselineAlignment = para.Inlines.LastInline.BaselineAlignment;
            }
            else
            {
                // Without a source paragraph the Run takes the model's family, size, weight, style
                // and decorations. Its baseline is forced to Baseline, so any superscript or
                // subscript state on the Run is dropped.
                basicRichTextBox.lastInlineProperty.FontFamily = FontModelValueModel.FontFamily;
                basicRichTextBox.lastInlineProperty.FontSize = FontModelValueModel.FontSize;
                basicRichTextBox.lastInlineProperty.FontWeight = FontModelValueModel.FontWeight;
                basicRichTextBox.lastInlineProperty.FontStyle = FontModelValueModel.FontStyle;
                basicRichTextBox.lastInlineProperty.TextDecorations = FontModelValueModel.FontDecoration;
                basicRichTextBox.lastInlineProperty.BaselineAlignment = BaselineAlignment.Baseline;
            }
        }
        
        /// <summary>
        /// 构造方法
        /// </summary>
        public TextFontViewModel()
        {
            // Display names from RTBTextSymbleModel map to WPF marker styles. Title and None both
            // map to TextMarkerStyle.None, so choosing the title entry strips markers just as None
            // does. Dictionary.Add throws on a duplicate key, so the RTBTextSymbleModel values
            // used here must all differ.
            ListSymbles = new Dictionary<string, TextMarkerStyle>();
            ListSymbles.Add(RTBTextSymbleModel.Title, System.Windows.TextMarkerStyle.None);
            ListSymbles.Add(RTBTextSymbleModel.None, System.Windows.TextMarkerStyle.None);
            ListSymbles.Add(RTBTextSymbleModel.Box, System.Windows.TextMarkerStyle.Box);
            ListSymbles.Add(RTBTextSymbleModel.Square, System.Windows.TextMarkerStyle.Square);
            ListSymbles.Add(RTBTextSymbleModel.Disc, System.Windows.TextMarkerStyle.Disc);
            ListSymbles.Add(RTBTextSymbleModel.Decimal, System.Windows.TextMarkerStyle.Decimal);
            ListSymbles.Add(RTBTextSymbleModel.LowerRoman, System.Windows.TextMarkerStyle.LowerRoman);
            ListSymbles.Add(RTBTextSymbleModel.UpperRoman, System.Windows.TextMarkerStyle.UpperRoman);
            ListSymbles.Add(RTBTextSymbleModel.LowerLatin, System.Windows.TextMarkerStyle.LowerLatin);
            ListSymbles.Add(RTBTextSymbleModel.UpperLatin, System.Windows.TextMarkerStyle.UpperLatin);
            // These texts double as combo box values. SetLineHeightType finds the enum key by
            // matching the selected text against them, so each must be unique and match what the
            // combo box offers.
            ListHeightSet.Add(LineHeightType.LineHeightTitle, "默认");
            ListHeightSet.Add(LineHeightType.OnLineHeight, "1.0倍");
            ListHeightSet.Add(LineHeightType.OnPointLineHeight, "1.5倍");
            ListHeightSet.Add(LineHeightType.TwoLineHeight, "2.0倍");
            ListHeightSet.Add(LineHeightType.TwoPointLineHeight, "2.5倍");
            ListHeightSet.Add(LineHeightType.ThreeLineHeight, "3.0倍");
            // Multipliers read by SetLineHeightType. The 0 stored for LineHeightTitle is never
            // multiplied, because that entry is special-cased to a line height of 1.
            ListHeightValue.Add(LineHeightType.LineHeightTitle, 0d);
            ListHeightValue.Add(LineHeightType.OnLineHeight, 1);
            ListHeightValue.Add(LineHeightType.OnPointLineHeight, 1.5);
            ListHeightValue.Add(LineHeightType.TwoLineHeight, 2);
            ListHeightValue.Add(LineHeightType.TwoPointLineHeight, 2.5);
            ListHeightValue.Add(LineHeightType.ThreeLineHeight, 3);
            // SetParagraghHeightType turns these four entries into top-margin multipliers of 0, 0,
            // 1 and 2 line heights respectively.
            ParagraghHeightSet.Add(ParagraphType.ParagraphTitle, "默认");
            ParagraghHeightSet.Add(ParagraphType.OneLineHeight, "1倍行间距");
            ParagraghHeightSet.Add(ParagraphType.TwoLineHeight, "2倍行间距");
            ParagraghHeightSet.Add(ParagraphType.ThreeLineHeight, "3倍行间距");
            // Created before the commands are wired, so every command sees the same model instance
            // that the view binds to.
            FontModelValueModel = new FontModel();
            // AddFontFamilies returns null when enumerating fonts fails. The FontFamilyCollection
            // getter then replaces that null with an empty collection on first read.
            FontFamilyCollection = AddFontFamilies();

            // Each command passes its parameter object unchanged to the method named here. Those
            // methods cast or parse it themselves, so the view must pass the type each one
            // expects: a font name, a bool toggle state, text holding a whole-number size, or the
            // ComboBox itself.
            FontFamilyCommand = new DelegateCommand<Object>(SetFontFontFamily);
            FontFamilyImmediateCommand = new DelegateCommand<Object>(FontFamilyImmediate);
            FontFamilyImmediateLastCommand = new DelegateCommand<Object>(FontFamilyImmediateLast);
            FontWeightCommand = new DelegateCommand<object>(SetFontWeight);
            FontStyleCommand = new DelegateCommand<object>(SetFontStyle);
            FontDecorationCommand = new DelegateCommand<Object>(SetFontDecoration);
            SelectWavyCommand = new DelegateCommand<object>(SetWavyDecoration);

            TextSymbleCommand = new DelegateCommand<Object>(SetTextSymble);

            FontSizeCommand = new DelegateCommand<object>(FontSizeExcute);
            AlignLeftCommand = new DelegateCommand<Object>(SetAlignLeft);
            AlignCenterCommand = new DelegateCommand<Object>(SetAlignCenter);
            AlignRightCommand = new DelegateCommand<Object>(SetAlignRight);
            AlignJustifyCommand = new DelegateCommand<Object>(SetAlignJustify);  
            LineHeightTypeCommand = new DelegateCommand<Object>(SetLineHeightType);
            ParagraghHeightTypeCommand = new DelegateCommand<Object>(SetParagraghHeightType);

            SuperiorCommand = new DelegateCommand<object>(SetSuperior);
            SubscriptCommand = new DelegateCommand<object>(SetSubscript);

            // Built once, so SetWavyDecoration can recognise its own decoration by comparing
            // against this single shared instance.
            InitWavyTemplate();
        }
        /// <summary>
        /// 列表符号集合
        /// </summary>
        public Dictionary<string, TextMarkerStyle> ListSymbles
        {
            get { return _listSymbles; }
            // Bindings are notified only when the whole dictionary is replaced; adding entries to
            // the existing dictionary raises no notification.
            set { _listSymbles = value; this.Notify("ListSymbles"); }
        }
        /// <summary>
        /// 富文本框当前选中文本范围
        /// </summary>
        public TextRange SelectRange
        {
            get { return selectRange; }
            set
            {
                // No change notification is raised. The value is a working range that most
                // commands overwrite at their start through GetRichTextBox.
                selectRange = value;
            }
        }
        /// <summary>
        /// 字体属性数据模型
        /// </summary>
        ///
        public FontModel FontModelValueModel
        {
            get
            {
                // Created on first read, so the getter never returns null, even after null has
                // been assigned through the setter.
                if (_fontModel == null)
                {
                    _fontModel = new FontModel();
                }
                return _fontModel;
            }
            set
            {
                _fontModel = value;
                this.Notify("FontModelValueModel");
            }
        }
        /// <summary>
        /// 富文本框文档
        /// </summary>
        ///  
        public FlowDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
            }
        }
        /// <summary>
        /// 当前选中颜色
        /// </summary>
        public SolidColorBrush CurrentSelectedBrush
        {
            get
            {
                // A default SolidColorBrush is created on first read, so bindings always receive a
                // brush.
                if (_currentSelectedBrush == null)
                {
                    _currentSelectedBrush = new System.Windows.Media.SolidColorBrush();
                }
                return _currentSelectedBrush;
            }
            set
            {
                _currentSelectedBrush = value;
                // Assigning a brush immediately recolours the text through SelectTextColor, before
                // the change notification. The field is written first, so the getter already
                // returns the new brush during that call.
                SelectTextColor(value);
                this.Notify("CurrentSelectedBrush");
            }
        }
        /// <summary>
        /// 字体列表
        /// </summary>
        public ObservableCollection<string> FontFamilyCollection
        {
            get
            {
                if (_fontFamilyCollection == null)
                {
                    _fontFamilyCollection = new ObservableCollection<string>();
                }
                return _fontFamilyCollection;
            }
            set { _fontFamilyCollection = value; }
        }
        /// <summary>
        /// 段落间距集合
        /// </summary>
        public Dictionary<ParagraphType, string> ParagraghHeightSet
        {
            get { return _paragraghHeightSet; }
            set { _paragraghHeightSet = value; this.Notify("ParagraghHeightSet"); }
        }
        /// <summary>
        /// 字体间距集合
        /// </summary>
        public Dictionary<LineHeightType, string> ListHeightSet
        {
            get { return _listHeightSet; }
            set { _listHeightSet = value; this.Notify("ListHeightSet"); }
        }
        /// <summary>
        /// 字体间距
        /// </summary>
        public Dictionary<LineHeightType, double> ListHeightValue
        {
            get { return _listHeightValue; }
            set { _listHeightValue = value; this.Notify("ListHeightValue"); }
        }
        /// <summary>
        /// 是否显示段落和行距设置
        /// </summary>
        public bool ShowHeightSetPanel
        {
            get { return _showHeightSetPanel; }
            set { _showHeightSetPanel = value; this.Notify("ShowHeightSetPanel"); }
        }
        /// <summary>
        /// 添加字体
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<string> AddFontFamilies()
        {
            // A failure to enumerate fonts is logged by its message and turned into a null result
            // rather than rethrown, so constructing the view model does not fail because of it.
            try
            {
                return SystemFontsHelper.AddFontFamilies();
            }
            catch (Exception e)
            {
                Log.Error("AddFontFamilies:" + e.Message);
                return null;
            }
        }
        /// <summary>
        /// 字体选中即时应用
        /// </summary>
        public DelegateCommand<Object> FontFamilyImmediateCommand { get; set; }
        /// <summary>
        /// 字体选中即时应用仅应用于动态生成的字体列表的最后一项
        /// </summary>
        public DelegateCommand<Object> FontFamilyImmediateLastCommand { get; set; }
        /// <summary>
        /// 字体改变的命令
        /// </summary>
        public DelegateCommand<Object> FontFamilyCommand { get; set; }
        /// <summary>
        /// 加粗命令
        /// </summary>
        public DelegateCommand<Object> FontWeightCommand { get; set; }
        /// <summary>
        /// 斜体命令
        /// </summary>
        public DelegateCommand<Object> FontStyleCommand { get; set; }
        /// <summary>
        /// 下划线命令
        /// </summary>
        public DelegateCommand<Object> FontDecorationCommand { get; set; }
        /// <summary>
        /// 波浪下划线
        /// </summary>
        public DelegateCommand<Object> SelectWavyCommand { get; set; }
        /// <summary>
        /// 颜色选择
        /// </summary>
        public DelegateCommand<Object> SelectColorCommand { get; set; }

        /// <summary>
        /// 通用下拉框被选中的Command
        /// </summary>
        public DelegateCommand<Object> CommonSelectedCommand { get; set; }
        /// <summary>
        /// 字体列表文本符号
        /// </summary>
        public DelegateCommand<Object> TextSymbleCommand { get; set; }
        /// <summary>
        /// 字体大小被选中的命令
        /// </summary>
        public DelegateCommand<Object> FontSizeCommand { get; set; }
        /// <summary>
        /// 居左命令
        /// </summary>
        public DelegateCommand<Object> AlignLeftCommand { get; set; }
        /// <summary>
        /// 居中命令
        /// </summary>
        public DelegateCommand<Object> AlignCenterCommand { get; set; }
        /// <summary>
        /// 居右命令
        /// </summary>
        public DelegateCommand<Object> AlignRightCommand { get; set; }
        /// <summary>
        /// 左右对齐命令
        /// </summary>
        public DelegateCommand<Object> AlignJustifyCommand { get; set; }
        /// <summary>
        /// 样式加载命令
        /// </summary>
        public DelegateCommand<Object> StyleLoadCommand { get; set; }
        /// <summary>
        /// 行间距命令
        /// </summary>
        public DelegateCommand<Object> LineHeightTypeCommand { get; set; }
        /// <summary>
        /// 段落间距
        /// </summary>
        public DelegateCommand<Object> ParagraghHeightTypeCommand { get; set; }
        /// <summary>
        /// Bound in the constructor to SetSubscript and SetSuperior, which toggle the selection's
        /// baseline and halve or double its size.
        /// </summary>
        public DelegateCommand<Object> SubscriptCommand { get; set; }
        public DelegateCommand<Object> SuperiorCommand { get; set; }

        /// <summary>
        /// 字体点击两次的事件
        /// </summary>
        /// <param name="para"></param>
        public void FontFamilyImmediateLast(Object para)
        {
            // Compares the argument with the model's current family name. When they match nothing
            // happens; otherwise the model's current family, not the argument, is applied through
            // FontFamilyImmediate. Example: with model family X and argument Y, family X is
            // applied back to the text.
            string sparam = para as string;
            // FontModelValueModel.FontFamily must be non-null here, because ToString is called on
            // it.
            string sCurrentFont = FontModelValueModel.FontFamily.ToString();
            if (sCurrentFont.Equals(sparam))
            {
                return;
            }
            FontFamilyImmediate(sCurrentFont);
        }
        /// <summary>
        /// 选中即时应用字体
        /// </summary>
        /// <param name="para"></param>
        public void FontFamilyImmediate(Object para)
        {
            // Applies a family to the text without updating FontModelValueModel, resizing or
            // reporting usage. The model's family changes only through SetFontFontFamily.
            GetRichTextBox();
            if (!SelectRange.IsEmpty)
            {
                SelectRange.ApplyPropertyValue(RichTextBox.FontFamilyProperty, para.ToString());
            }
            else
            {
                // This threshold test is shared by most commands. currentPosition counts symbols
                // from the caret to the document end, and lastPosition is
                // RichTextBoxUtils.CheckLastPosition for the last block. Example: a caret 12
                // symbols from the end with a threshold of 4 gives 12 > 4, so the whole document
                // gets the family; at or under the threshold this method applies nothing.
                int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                if (currentPosition > lastPosition)
                {
                    // A range from ContentStart to ContentEnd covers every block, so the family
                    // reaches all runs.
                    SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    SelectRange.ApplyPropertyValue(RichTextBox.FontFamilyProperty, para.ToString());
                }
            }
        }

        /// <summary>
        /// 初始化错误模板
        /// </summary>
        public void InitWavyTemplate()
        {
            // Builds one TextDecoration drawn with a red pen of thickness 1 in the dotted dash
            // style, wrapped in a collection that SetWavyDecoration applies as a unit.
            wavyDecorationCollection = new TextDecorationCollection();
            System.Windows.TextDecoration myUnderline = new System.Windows.TextDecoration();
            Pen myUnderlineDecorationPen = new Pen();
            myUnderlineDecorationPen.Brush = new SolidColorBrush(Colors.Red);
            myUnderlineDecorationPen.Thickness = 1;
            myUnderlineDecorationPen.DashStyle = DashStyles.Dot;
            myUnderline.Pen = myUnderlineDecorationPen;
            wavyDecorationCollection.Add(myUnderline);
        }
        /// <summary>
        /// 整体改变字体
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetFontFontFamily(Object para)
        {
            // AutoChangeFamily gates the whole change and is reset to true at the end. Setting it
            // false beforehand therefore suppresses exactly one application, while resizing, list
            // refresh and usage reporting still run. A null argument also skips the change.
            GetRichTextBox();
            if (FontModelValueModel.AutoChangeFamily && para != null)
            {
                if (!SelectRange.IsEmpty)
                {
                    SelectRange.ApplyPropertyValue(RichTextBox.FontFamilyProperty, para.ToString());
                }
                else
                {
                    int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                    // When the item is not in editing mode the whole document is formatted
                    // wherever the caret is. Only an editing item with the caret within the
                    // threshold stores the family on lastInlineProperty instead.
                    if (currentPosition > lastPosition || !designerItem.IsEditing)
                    {
                        SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        SelectRange.ApplyPropertyValue(RichTextBox.FontFamilyProperty, para.ToString());
                    }
                    else
                    {
                        BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
                        if (basicRichTextBox != null)
                        {
                            // Seeding runs first, so the Run carries the surrounding style before
                            // its family is overwritten.
                            CheckLastInlineProperty();
                            if (basicRichTextBox.lastInlineProperty != null)
                            {
                                basicRichTextBox.lastInlineProperty.FontFamily = new System.Windows.Media.FontFamily(para.ToString());
                                basicRichTextBox.isInlineChangeProperty = true;
                            }
                            
                        }
                    }
                }
                // The model follows every applied family, in all three paths, so bound controls
                // show the new value.
                FontModelValueModel.FontFamily = new System.Windows.Media.FontFamily(para.ToString());
                
            }
            CalRichTextBox();
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            FontModelValueModel.AutoChangeFamily = true;
            SetMessageQueueManage();
            if (designerItem.IsEditing)
            {
                richTextBox.Focus();
            }
        }
        /// <summary>
        /// 设置字体加粗
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetFontWeight(Object para)
        {
            // Uses the same three-way split as the family command: format the selection, otherwise
            // the whole document, otherwise toggle the weight stored on lastInlineProperty.
            GetRichTextBox();
            if (!SelectRange.IsEmpty)
            {
                SetRangeFontWeight(para);
            }
            else
            {
                int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                if (currentPosition > lastPosition || !designerItem.IsEditing)
                {
                    SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    SetRangeFontWeight(para);
                }
                else
                {//处于选中时，触发选中状态
                    SetInlineFontWeight();
                }
            }
            CalRichTextBox();
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            SetMessageQueueManage();
            if (designerItem.IsEditing)
            {
                richTextBox.Focus();
            }
        }
        /// <summary>
        /// 范围内设置加粗
        /// </summary>
        /// <param name="para"></param>
        private void SetRangeFontWeight(object para)
        {
            // Reads the weight as text. A mixed selection reports DependencyProperty.UnsetValue,
            // and a bool argument then decides: false counts as currently Bold, so Normal is
            // applied, and true counts as currently Normal, so Bold is applied. Example: a
            // half-bold selection with argument true becomes all Bold and CanBold is set to true.
            string currentFontWeight = SelectRange.GetPropertyValue(RichTextBox.FontWeightProperty).ToString();
            if (currentFontWeight == DependencyProperty.UnsetValue.ToString() && para is bool)
            {
                currentFontWeight = (bool)para == false ? FontWeights.Bold.ToString() : FontWeights.Normal.ToString();
            }
            // A mixed selection with a non-bool argument still reads as UnsetValue and becomes
            // Bold. Any uniform weight other than Normal, such as Black, is switched to Normal.
            if (currentFontWeight == FontWeights.Normal.ToString() || currentFontWeight == DependencyProperty.UnsetValue.ToString())
            {
                SelectRange.ApplyPropertyValue(RichTextBox.FontWeightProperty, FontWeights.Bold);
                FontModelValueModel.CanBold = true;
            }
            else
            {
                SelectRange.ApplyPropertyValue(RichTextBox.FontWeightProperty, FontWeights.Normal);
                FontModelValueModel.CanBold = false;
            }
        }
        /// <summary>
        /// 处于选中状态，触发选中状态
        /// </summary>
        private void SetInlineFontWeight()
        {
            BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
            if (basicRichTextBox != null)
            {
                if (basicRichTextBox.lastInlineProperty == null)
                {
                    basicRichTextBox.lastInlineProperty = new Run();
                }
                // The current weight is read before CheckLastInlineProperty, which may reseed the
                // Run from the document on its first call, so the toggle is decided by the weight
                // the Run had before seeding. Example: a Run whose weight is Normal becomes Bold
                // and CanBold is set to true.
                FontWeight canBold = basicRichTextBox.lastInlineProperty.FontWeight;
                CheckLastInlineProperty();
                // Only exactly Normal counts as not bold; every other weight is switched to
                // Normal.
                if (canBold == FontWeights.Normal)
                {
                    basicRichTextBox.lastInlineProperty.FontWeight = FontWeights.Bold;
                    FontModelValueModel.CanBold = true;
                }
                else
                {
                    basicRichTextBox.lastInlineProperty.FontWeight = FontWeights.Normal;
                    FontModelValueModel.CanBold = false;
                }
                basicRichTextBox.isInlineChangeProperty = true;
            }
        }
        /// <summary>
        /// 设置斜体
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetFontStyle(Object para)
        {
            // Same three-way split as the weight command, toggling italics instead.
            GetRichTextBox();
            if (!SelectRange.IsEmpty)
            {
                SetRangeFontStyle(para);
            }
            else
            {
                int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                if (currentPosition > lastPosition || !designerItem.IsEditing)
                {
                    SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    SetRangeFontStyle(para);
                }
                else
                {
                    SetInlineFontStyle();
                }
            }
            CalRichTextBox();
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            SetMessageQueueManage();
            if (designerItem.IsEditing)
            {
                richTextBox.Focus();
            }
        }
        /// <summary>
        /// 范围内设置文字样式
        /// </summary>
        /// <param name="para"></param>
        private void SetRangeFontStyle(object para)
        {
            // Follows the same toggle rule as the weight. A mixed selection with a bool argument
            // resolves to Italic for true and Normal for false, and a uniform Oblique style is not
            // Normal, so it is switched to Normal.
            string currentFontStyle = SelectRange.GetPropertyValue(RichTextBox.FontStyleProperty).ToString();
            if (currentFontStyle == DependencyProperty.UnsetValue.ToString() && para is bool)
            {
                currentFontStyle = (bool)para == false ? FontStyles.Italic.ToString() : FontStyles.Normal.ToString();
            }
            if (currentFontStyle == FontStyles.Normal.ToString() || currentFontStyle == DependencyProperty.UnsetValue.ToString())
            {
                SelectRange.ApplyPropertyValue(RichTextBox.FontStyleProperty, FontStyles.Italic);
                FontModelValueModel.CanItalic = true;
            }
            else
            {
                SelectRange.ApplyPropertyValue(RichTextBox.FontStyleProperty, FontStyles.Normal);
                FontModelValueModel.CanItalic = false;
            }
        }
        /// <summary>
        /// 处于选中状态设置文字样式
        /// </summary>
        private void SetInlineFontStyle()
        {
            BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
            if (basicRichTextBox != null)
            {
                if (basicRichTextBox.lastInlineProperty == null)
                {
                    basicRichTextBox.lastInlineProperty = new Run();
                }
                // As with the weight toggle, the style is read before seeding and that earlier
                // value decides the toggle.
                FontStyle canBold = basicRichTextBox.lastInlineProperty.FontStyle;
                CheckLastInlineProperty();
                if (canBold == FontStyles.Normal)
                {
                    basicRichTextBox.lastInlineProperty.FontStyle = FontStyles.Italic;
                    FontModelValueModel.CanItalic = true;
                }
                else
                {
                    basicRichTextBox.lastInlineProperty.FontStyle = FontStyles.Normal;
                    FontModelValueModel.CanItalic = false;
                }
                basicRichTextBox.isInlineChangeProperty = true;
            }
        }
        /// <summary>
        /// 设置或取消下划线
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetFontDecoration(Object para)
        {
            // LinkHelper decides whether the selection involves a hyperlink. Link selections are
            // formatted range by range from linkHelper.GetSelectRange; ordinary selections use the
            // shared three-way split.
            LinkHelper linkHelper = new LinkHelper(this.richTextBox);
            //不触发超连接操作
            if (!linkHelper.IsSelectLink())
            {
                GetRichTextBox();
                if (!SelectRange.IsEmpty)//有选中
                {
                    SetRangeFontDecoration(para);
                }
                else//没有选中
                {
                    int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                    if (currentPosition > lastPosition || !designerItem.IsEditing)
                    {//处于未选中状态，整体有效
                        SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        SetRangeFontDecoration(para);
                    }
                    else
                    {//处于选中状态，触发选中状态
                        SetInlineFontDecoration();
                    }
                }
            }
            else//触发超连接操作
            {
                // In the link path, a collapsed caret within the threshold while editing also just
                // toggles lastInlineProperty. It then returns early, skipping resize, list
                // refresh, usage reporting and refocus.
                GetRichTextBox();
                if (SelectRange.IsEmpty)
                {
                    int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                    if (currentPosition <= lastPosition && designerItem.IsEditing)
                    {
                        SetInlineFontDecoration();
                        return;
                    }
                }
                // Here the argument is cast to bool without a check, so it must be a bool: true
                // underlines every non-empty range and false clears its decorations. SelectRange
                // is left as the last range returned.
                List<TextRange> ranges = linkHelper.GetSelectRange();
                foreach (TextRange range in ranges)
                {
                    SelectRange = range;
                    if (!SelectRange.IsEmpty)
                    {//有选中
                        if ((bool)para == true)
                        {
                            SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
                            FontModelValueModel.CanUnderLine = true;
                        }
                        else
                        {
                            SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                            FontModelValueModel.CanUnderLine = false;
                        }
                    }
                }
            }
            CalRichTextBox();
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            SetMessageQueueManage();
            if (designerItem.IsEditing)
            {
                richTextBox.Focus();
            }
        }

        /// <summary>
        /// 范围内设置文档下划线
        /// </summary>
        /// <param name="para"></param>
        private void SetRangeFontDecoration(object para)
        {
            // A uniform selection returns a TextDecorationCollection and is toggled by its first
            // decoration. An Underline first entry clears all decorations; anything else,
            // including an empty collection or a strikethrough, becomes Underline.
            if (SelectRange.GetPropertyValue(Inline.TextDecorationsProperty) is TextDecorationCollection)
            {
                TextDecorationCollection docon = (TextDecorationCollection)SelectRange.GetPropertyValue(Inline.TextDecorationsProperty);
                if (docon != null && docon.Count > 0 && docon[0].Location == System.Windows.TextDecorationLocation.Underline)
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                    FontModelValueModel.CanUnderLine = false;
                }
                else
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
                    FontModelValueModel.CanUnderLine = true;
                }
            }
            else
            {
                // A mixed selection returns UnsetValue rather than a collection. A bool argument
                // then sets the state directly, and any other argument underlines.
                if (para is bool)
                {
                    if ((bool)para == true)
                    {
                        SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
                        FontModelValueModel.CanUnderLine = true;
                    }
                    else
                    {
                        SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                        FontModelValueModel.CanUnderLine = false;
                    }
                }
                else
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
                    FontModelValueModel.CanUnderLine = true;
                }
            }
        }
        /// <summary>
        /// 处于选中时设置下划线
        /// </summary>
        private void SetInlineFontDecoration()
        {
            BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
            if (basicRichTextBox != null)
            {
                if (basicRichTextBox.lastInlineProperty == null)
                {
                    basicRichTextBox.lastInlineProperty = new Run();
                }
                // The value read before seeding decides the toggle, but the null test that follows
                // checks the Run after CheckLastInlineProperty; when that value is null the result
                // is always Underline.
                TextDecorationCollection canBold = basicRichTextBox.lastInlineProperty.TextDecorations;
                CheckLastInlineProperty();
                if (basicRichTextBox.lastInlineProperty.TextDecorations != null)
                {
                    if (canBold != null && canBold.Count > 0 && canBold[0].Location == System.Windows.TextDecorationLocation.Underline)
                    {
                        basicRichTextBox.lastInlineProperty.TextDecorations = new TextDecorationCollection();
                        FontModelValueModel.CanUnderLine = false;
                    }
                    else
                    {
                        basicRichTextBox.lastInlineProperty.TextDecorations = TextDecorations.Underline;
                        FontModelValueModel.CanUnderLine = true;
                    }
                }
                else
                {
                    basicRichTextBox.lastInlineProperty.TextDecorations = TextDecorations.Underline;
                    FontModelValueModel.CanUnderLine = true;
                }
                basicRichTextBox.isInlineChangeProperty = true;
            }
        }
        /// <summary>
        /// 设置列表符号
        /// </summary>
        /// <param name="control"></param>
        public virtual void SetTextSymble(Object control)
        {
            
            // Expects the ComboBox itself; any other argument is ignored. The selected text is
            // both stored on the model and used as the key into ListSymbles.
            ComboBox cboControl = control as ComboBox;
            if (cboControl != null)
            {
                string para = cboControl.SelectedValue.ToString();
                // A selected value equal to this fixed string is ignored, leaving the document and
                // combo box unchanged.
                if (para.ToString() != "项目符号")
                {
                    this.GetRichTextBox();
                    FontModelValueModel.TextSymble = para;
                    TextRange currentRange = new TextRange(this.richTextBox.Selection.Start, this.richTextBox.Selection.End);
                    int selectPosBegin = this.richTextBox.CaretPosition.GetOffsetToPosition(this.richTextBox.Document.ContentStart);
                    // With nothing selected, the caret moves to the end and the whole document is
                    // selected, so the marker style applies to every block.
                    if (currentRange == null || currentRange.Text == "")
                    {
                        this.richTextBox.CaretPosition = this.richTextBox.Document.ContentEnd;
                        this.richTextBox.Selection.Select(this.richTextBox.Document.ContentStart, this.richTextBox.CaretPosition);
                    }
                    // Start and end are measured as symbol offsets from ContentStart, so the
                    // blocks can be looked up again by offset after the first rewrite below.
                    int blockPosition = this.richTextBox.Document.ContentStart.GetOffsetToPosition(this.richTextBox.Selection.Start);
                    int endPosition = this.richTextBox.Document.ContentStart.GetOffsetToPosition(this.richTextBox.Selection.End);
                    BlockCollection allBlocks = this.richTextBox.Document.Blocks;
                    List<Block> selectBlock = new List<Block>();
                    List<Block> unSelectBlocks = new List<Block>();
                    bool bIsSelectListBlock = false;
                    // RichTextBoxUtils.GetSelectBlock splits the document's blocks into those
                    // inside the offsets and the rest, returned through unSelectBlocks.
                    selectBlock = RichTextBoxUtils.GetSelectBlock(this.richTextBox, allBlocks, blockPosition, endPosition, out unSelectBlocks);
                    if (selectBlock != null)
                    {
                        bIsSelectListBlock = RichTextBoxUtils.CheckListBlock(selectBlock);
                    } 
                    // If the selected blocks include a list, markers are first cleared using the
                    // style looked up for the literal key; getMarkertStyle returns the enum's
                    // default value when that key is missing.
                    if (bIsSelectListBlock)
                    {
                        RichTextBoxUtils.SetTextSymbleBase(this.richTextBox, selectBlock, this.getMarkertStyle("无"), 0);
                        if (unSelectBlocks != null && unSelectBlocks.Count > 0)
                        {
                            // The unselected blocks get StartIndex 1, 2, 3 and so on in order. The
                            // as-cast gives null for any block that is not a List, so each of them
                            // must be a List here.
                            for (int i = 0; i < unSelectBlocks.Count; i++)
                            {
                                (unSelectBlocks[i] as System.Windows.Documents.List).StartIndex = i + 1;
                            }
                        }
                        // Clearing the lists changes the offsets, so they are shifted before the
                        // second lookup: the start by 2 and the end by 4 per selected block.
                        // Example: start 10 and end 60 with 3 selected blocks become 8 and 48.
                        blockPosition = blockPosition - 2;
                        endPosition = endPosition - selectBlock.Count * 4;
                    }
                    // The blocks are looked up again with the adjusted offsets and given the
                    // chosen marker style.
                    selectBlock = RichTextBoxUtils.GetSelectBlock(this.richTextBox, allBlocks, blockPosition, endPosition, out unSelectBlocks);
                    RichTextBoxUtils.SetTextSymbleBase(this.richTextBox, selectBlock, getMarkertStyle(para.ToString()), 0);
                    this.CalRichTextBox();
                    // Resetting to the first entry means choosing the same style again still
                    // changes SelectedValue.
                    cboControl.SelectedIndex = 0;
                    // The caret is placed at the selection end, after the reformatted blocks.
                    this.richTextBox.CaretPosition = this.richTextBox.Selection.End;
                    this.SetMessageQueueManage();
                }
            }
        }

        /// <summary>
        /// 获取列表符号
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        protected System.Windows.TextMarkerStyle getMarkertStyle(string para)
        {
            // TryGetValue writes default(TextMarkerStyle) to the out value on a miss, so an
            // unknown name yields that default instead of throwing.
            System.Windows.TextMarkerStyle textMarker = System.Windows.TextMarkerStyle.None;
            ListSymbles.TryGetValue(para, out textMarker);
            return textMarker;
        }

        /// <summary>
        /// 设置错误提示
        /// </summary>
        /// <param name="para"></param>
        private void SetWavyDecoration(Object para)
        {
            // Toggles the shared dotted decoration. With a selection, a value equal to the shared
            // instance is cleared, and anything else, including mixed decorations, gets the shared
            // one. Without a selection the whole document is toggled, and the state is kept in
            // FontModelValueModel.FontDecoration.
            GetRichTextBox();
            if (!SelectRange.IsEmpty)
            {
                TextDecorationCollection value = SelectRange.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
                if (value == null || !value.Equals(wavyDecorationCollection))
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, wavyDecorationCollection);
                }
                else
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                }
            }
            else
            {
                SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                // Here the model field, not the text, decides the toggle, by reference comparison
                // against the shared collection.
                if (FontModelValueModel.FontDecoration == wavyDecorationCollection)
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                    FontModelValueModel.FontDecoration = new TextDecorationCollection();
                }
                else
                {
                    SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, wavyDecorationCollection);
                    FontModelValueModel.FontDecoration = wavyDecorationCollection;
                }
            }
            // Unlike the other text commands, this one neither refreshes the select list nor
            // returns focus to the box.
            CalRichTextBox();
            SetMessageQueueManage();
        }
        /// <summary>
        /// 修改文本大小
        /// </summary>
        /// <param name="para"></param>
        public virtual void FontSizeExcute(Object para)
        {
            // Returns early when no box is bound. The argument's text must parse as an int, for
            // example "18", because int.Parse is applied to it on every path that changes size and
            // when MaxFontSize is computed.
            if (richTextBox == null)
            {
                return;
            }
            GetRichTextBox();

            // Usage is reported only when the requested size text differs from the selection's
            // current size text.
            if (SelectRange.GetPropertyValue(RichTextBox.FontSizeProperty).ToString() != para.ToString())
            {
                SetMessageQueueManage();
            }
            // AutoChangeFontSize gates the text change the way AutoChangeFamily does for the
            // family, and it is set back to true at the end.
            if (FontModelValueModel.AutoChangeFontSize)
            {
                if (!SelectRange.IsEmpty)
                {
                    SelectRange.ApplyPropertyValue(RichTextBox.FontSizeProperty, para.ToString());

                    // Run baselines are adjusted for the new size by
                    // RichTextBoxUtils.ChangeRunBaseAlignment.
                    RichTextBoxUtils.ChangeRunBaseAlignment(richTextBox, SelectRange, int.Parse(para.ToString()));

                    // Width is recomputed only after a selection change and only while
                    // IsAutoCalInfo is true. The measured width is raised to at least MinWidth,
                    // padded by 70 and capped at the item width. Example: measured 200, MinWidth
                    // 50 and item width 240 give min(270, 240) = 240, which is also stored in
                    // RtbTextWriteWidth.
                    if (this.IsAutoCalInfo)
                    {
                        // SelectRange is replaced by the whole document here, so nothing after
                        // this point sees the user's original selection.
                        SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        double newwidth = RichTextBoxUtils.CalRichTextBoxWidth(richTextBox, designerItem.ActualWidth);
                        newwidth = Math.Max(richTextBox.MinWidth, newwidth);
                        richTextBox.Width = Math.Min((newwidth + 70), designerItem.Width);
                        designerItem.RtbTextWriteWidth = richTextBox.Width;
                    }
                }
                else
                {
                    int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);
                    if (currentPosition > lastPosition || !designerItem.IsEditing)
                    {
                        SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        SelectRange.ApplyPropertyValue(RichTextBox.FontSizeProperty, para.ToString());

                        RichTextBoxUtils.ChangeRunBaseAlignment(richTextBox, SelectRange, int.Parse(para.ToString()));
                    }
                    else
                    {
                        BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
                        if (basicRichTextBox != null)
                        {
                            CheckLastInlineProperty();
                            // The size goes onto the seeded Run and the flag is set; the document
                            // text itself is not changed on this path.
                            basicRichTextBox.lastInlineProperty.FontSize = int.Parse(para.ToString());
                            basicRichTextBox.isInlineChangeProperty = true;
                        }
                    }
                }
                // The model records the new size whichever of the three paths ran.
                FontModelValueModel.FontSize = int.Parse(para.ToString());
            }
            // MaxFontSize is recomputed from the document's serialized XAML and the requested
            // size, even when AutoChangeFontSize blocked the change. Line height and paragraph
            // spacing are later derived from it.
            FontModelValueModel.MaxFontSize = RichTextBoxUtils.CalMaxFontSize(XamlWriter.Save(richTextBox.Document), int.Parse(para.ToString()));

            CalRichTextBox();
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            FontModelValueModel.AutoChangeFontSize = true;

            if (designerItem.IsEditing)
            {
                richTextBox.Focus();
            }
        }
        /// <summary>
        /// 修改文本颜色
        /// </summary>
        /// <param name="color"></param>
        public virtual void SelectTextColor(SolidColorBrush color)
        {
            // The selection is captured before any formatting, so the comparison below sees the
            // old colour.
            GetRichTextBox();

            //剔除无用的打点
            if (SelectRange.GetPropertyValue(RichTextBox.ForegroundProperty).Equals(color) == false)
            {
                SetMessageQueueManage();
            }

            // Uses the same link split as underline: link selections are recoloured range by
            // range, and other selections go through the three-way split.
            LinkHelper linkHelper = new LinkHelper(this.richTextBox);
            //不触发超连接操作
            if (!linkHelper.IsSelectLink())
            {
                this.GetRichTextBox();
                if (!SelectRange.IsEmpty)
                {
                    SetRangeFontColor(color);
                }
                else
                {
                    int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                    if (currentPosition > lastPosition || !designerItem.IsEditing)
                    {//处于未选中状态，整体有效
                        SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        SetRangeFontColor(color);
                        // Only whole-document recolouring updates
                        // FontModelValueModel.FontForeground; changing a selection or the stored
                        // Run leaves the model colour as it was.
                        FontModelValueModel.FontForeground = color;
                    }
                    else
                    {//处于选中状态，触发选中状态
                        SetInlineFontColor(color);
                    }
                }
            }
            else//触发超连接操作
            {
                this.GetRichTextBox();
                if (SelectRange.IsEmpty)
                {
                    int lastPosition = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);

                    // A collapsed caret within the threshold while editing only recolours the
                    // stored Run. It returns before the resize, refresh and focus steps.
                    if (currentPosition <= lastPosition && designerItem.IsEditing)
                    {
                        SetInlineFontColor(color);
                        return;
                    }
                }
                List<TextRange> ranges = linkHelper.GetSelectRange();
                foreach (TextRange range in ranges)
                {
                    // Each link range becomes SelectRange in turn, so after the loop SelectRange
                    // holds the last one.
                    SelectRange = range;
                    if (!SelectRange.IsEmpty)
                    {//有选中
                        SetRangeFontColor(color);
                    }
                }
            }
            CalRichTextBox();
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            if (designerItem.IsEditing)
            {
                richTextBox.Focus();
            }
        }
        /// <summary>
        /// 设置范围内的颜色
        /// </summary>
        /// <param name="color"></param>
        private void SetRangeFontColor(SolidColorBrush color)
        {
            SelectRange.ApplyPropertyValue(RichTextBox.ForegroundProperty, color);
        }

        /// <summary>
        /// 处于选中状态设置颜色
        /// </summary>
        /// <param name="color"></param>
        private void SetInlineFontColor(SolidColorBrush color)
        {
            BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
            if (basicRichTextBox != null)
            {
                // CheckLastInlineProperty never writes Foreground, so the colour set next survives
                // even when seeding runs.
                CheckLastInlineProperty();
                basicRichTextBox.isInlineChangeProperty = true;
                basicRichTextBox.lastInlineProperty.Foreground = color;
            }
        }
        /// <summary>
        /// 居左
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetAlignLeft(Object para)
        {
            // Alignment is written to the model twice, as text in FontAligns and as a
            // TextAlignment in FontAlign. While the box has keyboard focus, a TextEditor item
            // aligns its whole document and other item types align only the selected paragraphs.
            // Without focus the whole document is aligned. No resize or list refresh follows.
            GetRichTextBox();
            FontModelValueModel.FontAligns = System.Windows.TextAlignment.Left.ToString();
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem.ChildTypeExtend == DesignerItemType.TextEditor)
                {
                    TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    range.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Left);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Left);
                }
            }
            else
            {
                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                textRange.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Left);
            }


            FontModelValueModel.FontAlign = System.Windows.TextAlignment.Left;
            // The box itself is also aligned within its container, which matters when it is
            // narrower than the space around it.
            richTextBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            SetMessageQueueManage();
        }
        /// <summary>
        /// 居中
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetAlignCenter(Object para)
        {
            // Follows the same focus and item-type rules as left alignment, with Center.
            GetRichTextBox();
            FontModelValueModel.FontAligns = System.Windows.TextAlignment.Center.ToString();

            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem.ChildTypeExtend == DesignerItemType.TextEditor)
                {
                    TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    range.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Center);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Center);
                }
            }
            else
            {
                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                textRange.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Center);
            }

            FontModelValueModel.FontAlign = System.Windows.TextAlignment.Center;
            richTextBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            SetMessageQueueManage();
        }
        /// <summary>
        /// 居右
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetAlignRight(Object para)
        {
            // Follows the same focus and item-type rules as left alignment, with Right.
            GetRichTextBox();
            FontModelValueModel.FontAligns = System.Windows.TextAlignment.Right.ToString();
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem.ChildTypeExtend == DesignerItemType.TextEditor)
                {
                    TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    range.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Right);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Right);
                }
            }
            else
            {
                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                textRange.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Right);
            }

            FontModelValueModel.FontAlign = System.Windows.TextAlignment.Right;
            richTextBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            SetMessageQueueManage();
        }
        /// <summary>
        /// 左右对齐
        /// </summary>
        /// <param name="para"></param>
        public virtual void SetAlignJustify(Object para)
        {
            // Follows the same focus and item-type rules as left alignment, with Justify.
            GetRichTextBox();
            FontModelValueModel.FontAligns = System.Windows.TextAlignment.Justify.ToString();
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem.ChildTypeExtend == DesignerItemType.TextEditor)
                {
                    TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    range.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Justify);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Justify);
                }
            }
            else
            {
                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                textRange.ApplyPropertyValue(Block.TextAlignmentProperty, System.Windows.TextAlignment.Justify);
            }

            FontModelValueModel.FontAlign = System.Windows.TextAlignment.Justify;
            // Justify has no matching HorizontalAlignment, so the box is stretched across its
            // container.
            richTextBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            SetMessageQueueManage();
        }
        /// <summary>
        /// 设置富文本框的大小
        /// </summary>
        private void SetRichTextBoxWidth()
        {
            // Makes the box exactly as wide as its item for TextEditor and CalendarControl items;
            // other item types are left alone.
            if (designerItem.ChildTypeExtend == DesignerItemType.TextEditor || designerItem.ChildTypeExtend == DesignerItemType.CalendarControl)
            {
                richTextBox.Width = designerItem.Width;
            }
        }        
        /// <summary>
        /// 修改元素大小
        /// </summary>
        protected void CalRichTextBox(bool IsAutoChange = false)
        {
            // A missing item makes this a no-op. For a TextEditor, the richTextBox field is
            // re-read from the item's content, and the box and item heights are both set to
            // RichTextBoxUtils.CalRichTextBoxHeight, so the item's height follows its text.
            // Calendar items are resized only when IsAutoChange is true and the content implements
            // ISizeChangedControl; no call in this class passes true.
            if (designerItem == null)
            {
                return;
            }
            switch (designerItem.ChildTypeExtend)
            {
                case DesignerItemType.TextEditor:
                    // The content must be a UserControl whose content is a Grid with a RichTextBox
                    // as its second child. Reassigning the field means later commands act on that
                    // box.
                    this.richTextBox = ((designerItem.Content as System.Windows.Controls.UserControl).Content as System.Windows.Controls.Grid).Children[1] as RichTextBox;
                    designerItem.Height=richTextBox.Height = RichTextBoxUtils.CalRichTextBoxHeight(richTextBox);
                    break;
                case DesignerItemType.CalendarControl:
                    if (IsAutoChange && designerItem.Content is ISizeChangedControl)
                    {
                        (designerItem.Content as ISizeChangedControl).ControlSizeChanged();
                    }
                    break;
            } 
        }
        /// <summary>
        /// 当前富文本框选中操作内容
        /// </summary>
        protected void GetRichTextBox()
        {
            // Without a box, the previous SelectRange is kept, which may be null or out of date.
            if (richTextBox == null)
            {
                return;
            }
            // A fresh TextRange is built from the selection's ends, so reassigning SelectRange
            // later does not change the live selection.
            SelectRange = new TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
        }
        /// <summary>
        /// 获取富文本框的选中范围内容
        /// </summary>
        private void GetRichTextBoxSelection()
        {
            // Used by the subscript and superscript toggles. If the caret is collapsed and its
            // distance to the end of its block is at least that block's CheckLastPosition
            // threshold, SelectRange expands to the whole block; otherwise the empty range stays.
            // Example: a caret 9 symbols from the block end with a threshold of 4 selects the
            // whole block.
            if (richTextBox.Selection == null)
            {
                return;
            }
            SelectRange = new TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
            if (SelectRange.Start.Equals(SelectRange.End))
            {
                Block block = RichTextBoxUtils.GetSelectBlock(richTextBox);
                if (block == null)
                {
                    return;
                }
                int lastPosition = RichTextBoxUtils.CheckLastPosition(block);
                int currentPosition = richTextBox.CaretPosition.GetOffsetToPosition(block.ContentEnd);
                if (currentPosition >= lastPosition)
                {
                    SelectRange = new TextRange(block.ContentStart, block.ContentEnd);
                    return;
                }
            }
        }
        /// <summary>
        ///  获取富文本框范围
        /// </summary>
        public void GetRichTextBoxRange()
        {
            // Used for line height. With an empty selection and the caret at most 2 symbols from
            // the document end, the whole document is selected. Otherwise the range runs from the
            // document start to the caret. Example: 2 from the end selects everything; 15 from the
            // end covers the start up to the caret.
            SelectRange = new TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
            if (SelectRange.IsEmpty)
            {
                //第一行
                int currtpartPosition = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);
                if (currtpartPosition <= 2)
                {
                    SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    return;
                }
                SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.CaretPosition);
            }
        }
        /// <summary>
        /// 设置行高
        /// </summary>
        /// <param name="para"></param>
        private void SetLineHeightType(Object para)
        {
            // Expects the ComboBox itself and acts only while AutoChangeLineHeight is true. The
            // resize at the end runs in every case.
            if (para is ComboBox)
            {
                ComboBox heightComboBox = (ComboBox)para;
                if (FontModelValueModel.AutoChangeLineHeight)
                {
                    FontModelValueModel.LineHeightType = heightComboBox.SelectedValue.ToString();
                    FontModelValueModel.AutoChangeLineHeight = true;
                    GetRichTextBoxRange();//取得范围
                    richTextBox.Focus();
                    double multipleValue = 1;
                    // A selected text missing from ListHeightSet gives FirstOrDefault's default
                    // pair, whose key is LineHeightTitle, the enum's first value.
                    LineHeightType lineHeightType = ListHeightSet.FirstOrDefault(x => x.Value == (heightComboBox.SelectedValue as string)).Key;
                    ListHeightValue.TryGetValue(lineHeightType, out multipleValue);
                    if (lineHeightType == LineHeightType.LineHeightTitle)
                    {
                        FontModelValueModel.LineHeight = 1;
                    }
                    else
                    {
                        // LineHeight is the maximum font size plus a fifth of it, times the
                        // multiplier, rounded. Example: MaxFontSize 20 with the 1.5 entry gives
                        // (20 + 4) × 1.5 = 36; the title entry gives 1 instead.
                        FontModelValueModel.LineHeight = (int)Math.Round((FontModelValueModel.MaxFontSize + FontModelValueModel.MaxFontSize / 5) * multipleValue);
                    }
                    // The value is passed as text to the range's ApplyPropertyValue and applies to
                    // every paragraph the range touches.
                    SelectRange.ApplyPropertyValue(Block.LineHeightProperty, FontModelValueModel.LineHeight.ToString());
                }
            }
            CalRichTextBox();
        }
        /// <summary>
        /// 设置段落间隔
        /// </summary>
        /// <param name="keyValue"></param>
        private void ParagraghHeightComm(int keyValue)
        {
            // Sets only a top margin; the left, right and bottom margins are 0. keyValue 0 clears
            // the margin and also sets LineHeight to 0. Otherwise MaxFontSize is recomputed from
            // the serialized document, LineHeight becomes round(max + max / 5), and the margin is
            // LineHeight × keyValue. Example: max 20 gives 24, and keyValue 2 gives a top margin
            // of 48.
            int topMagin;
            if (keyValue != 0)
            {
                FontModelValueModel.MaxFontSize = RichTextBoxUtils.CalMaxFontSize(XamlWriter.Save(richTextBox.Document), FontModelValueModel.MaxFontSize);
                FontModelValueModel.LineHeight = (int)Math.Round((double)((FontModelValueModel.MaxFontSize) + (FontModelValueModel.MaxFontSize / 5)));
                topMagin = FontModelValueModel.LineHeight * keyValue;
            }
            else
            {
                FontModelValueModel.LineHeight = 0;
                topMagin = FontModelValueModel.LineHeight;
            }
            Thickness margin = new Thickness(0, topMagin, 0, 0);
            // SelectRange must already hold the caller's range; the margin applies to each block
            // that range touches.
            SelectRange.ApplyPropertyValue(Block.MarginProperty, margin);
            FontModelValueModel.ParagraphHeight = margin;
            FontModelValueModel.ParagraphHeightText = topMagin;
            // Recomputes the item height so the added or removed margin is reflected in the item
            // size.
            CalRichTextBox();
        }
        /// <summary>
        /// 设置段落行距
        /// </summary>
        /// <param name="obj"></param>
        private void SetParagraghHeightType(Object obj)
        {
            if (obj is ComboBox)
            {
                ComboBox parograghComboBox = (ComboBox)obj;
                if (FontModelValueModel.AutoChangeLineHeight)
                {
                    FontModelValueModel.ParagraphHeightType = parograghComboBox.SelectedValue.ToString();
                    // The raw selection is used here, without the caret-based widening that the
                    // line-height command applies.
                    SelectRange = new TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
                    richTextBox.Focus();
                    // Unknown text maps to ParagraphTitle. The first two entries both clear the
                    // margin; the two-times entry adds one line height and the three-times entry
                    // adds two.
                    ParagraphType paraType = ParagraghHeightSet.FirstOrDefault(x => x.Value == (parograghComboBox.SelectedValue as string)).Key;
                    switch (paraType)
                    {
                        case ParagraphType.ParagraphTitle:
                            ParagraghHeightComm(0);
                            break;
                        case ParagraphType.OneLineHeight:
                            ParagraghHeightComm(0);
                            break;
                        case ParagraphType.TwoLineHeight:
                            ParagraghHeightComm(1);
                            break;
                        case ParagraphType.ThreeLineHeight:
                            ParagraghHeightComm(2);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 当前的光标状态
        /// </summary>
        private void IsInputState()
        {
            // Moves the caret to the document end when the range from the caret to the end is
            // empty.
            SelectRange = new TextRange(richTextBox.CaretPosition, richTextBox.Document.ContentEnd);
            if (SelectRange.IsEmpty)
            {
                richTextBox.CaretPosition = richTextBox.Document.ContentEnd;
            }
        }
        /// <summary>
        /// 或者选中范围内的最小的字体大小
        /// </summary>
        /// <param name="range"></param>
        /// <param name="startPointer"></param>
        /// <param name="endPointer"></param>
        /// <returns></returns>
        private int GetSelectionMinimumFontSize(TextRange range, TextPointer startPointer, TextPointer endPointer)
        {
            // Walks the range one insertion position at a time, selecting each step into range and
            // reading its size, and keeps the smallest value. It returns 1000 when no step is
            // read, and at most Text.Length steps are taken. Example: sizes 18, 12 and 24 give 12.
            // Select moves the passed range, so both callers reselect their full range afterwards;
            // sizes must be whole numbers for int.Parse.
            TextPointer forwardPointer = startPointer.GetNextInsertionPosition(LogicalDirection.Forward);
            int length = range.Text.Length;
            int minFontSize = 1000;
            for (int i = 0; i < length; i++)
            {
                if (forwardPointer != null && forwardPointer != endPointer)
                {
                    range.Select(startPointer, forwardPointer);
                    int currentMinFontSize = int.Parse(range.GetPropertyValue(RichTextBox.FontSizeProperty).ToString());
                    if (currentMinFontSize < minFontSize)
                    {
                        minFontSize = currentMinFontSize;
                    }
                    startPointer = forwardPointer;
                    forwardPointer = forwardPointer.GetNextInsertionPosition(LogicalDirection.Forward);
                }
            }
            return minFontSize;
        }
        /// <summary>
        /// 获取选中范围内的firstChar的大小
        /// </summary>
        /// <param name="range"></param>
        /// <param name="startPointer"></param>
        /// <returns></returns>
        private int GetSelectionFirstFontSize(TextRange range, TextPointer startPointer)
        {
            // Reads the size of the first insertion step only, through a separate TextRange, so
            // the caller's range is not moved. It returns 0 when the start has no next insertion
            // position.
            TextPointer forwardPointer = startPointer.GetNextInsertionPosition(LogicalDirection.Forward);
            int minSize = 0;
            if (forwardPointer != null)
            {
                TextRange range2 = new TextRange(startPointer, forwardPointer);
                minSize = int.Parse(range2.GetPropertyValue(RichTextBox.FontSizeProperty).ToString());
            }
            return minSize;
        }
        /// <summary>
        ///上标下标冲突问题解决
        /// </summary>
        /// <param name="obj"></param>
        public void SetSubscript(Object obj)
        {
            // Toggles subscript, which uses the Bottom baseline at half size. The foreground read
            // up front is re-applied after each size change when it is uniform. Three cases
            // follow: mixed sizes, uniform size with mixed baselines, and uniform size and
            // baseline.
            GetRichTextBoxSelection();
            object oldSize = SelectRange.GetPropertyValue(RichTextBox.FontSizeProperty);
            object oldValue = SelectRange.GetPropertyValue(Inline.BaselineAlignmentProperty);
            object forworder = SelectRange.GetPropertyValue(TextElement.ForegroundProperty);
            object newValue = oldValue;
            // For mixed sizes the first character's size is used. If baselines are mixed too,
            // everything returns to Baseline at that size and CanSubscript is cleared. Otherwise
            // the range becomes Bottom at half that size. Example: a first size of 25 gives 12 by
            // integer division.
            if (oldSize == DependencyProperty.UnsetValue)
            {
                TextPointer startPointer = SelectRange.Start;
                TextPointer endPointer = SelectRange.End;
                int minFontSize = GetSelectionFirstFontSize(SelectRange, startPointer);
                if (oldValue == DependencyProperty.UnsetValue)
                {
                    newValue = BaselineAlignment.Baseline;
                    FontModelValueModel.CanSubscript = false;
                }
                else
                {
                    newValue = BaselineAlignment.Bottom;
                    int Result_set_size = minFontSize / 2;
                    // The halved value is already an int, so splitting its text on '.' and parsing
                    // it leaves it unchanged.
                    int.TryParse(Result_set_size.ToString().Split('.')[0], out minFontSize);
                    FontModelValueModel.CanSubscript = true;
                }
                oldSize = minFontSize.ToString();
                SelectRange.Select(startPointer, endPointer);
                SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, minFontSize.ToString());
                if (forworder != DependencyProperty.UnsetValue)
                {
                    SelectRange.ApplyPropertyValue(TextElement.ForegroundProperty, forworder);
                }
            }
            else if (oldValue == DependencyProperty.UnsetValue)
            {
                TextPointer startPointer = SelectRange.Start;
                TextPointer endPointer = SelectRange.End;
                int minFontSize = GetSelectionMinimumFontSize(SelectRange, startPointer, endPointer);
                oldSize = minFontSize.ToString();
                newValue = BaselineAlignment.Bottom;
                SelectRange.Select(startPointer, endPointer);
                SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, minFontSize.ToString());
                if (forworder != DependencyProperty.UnsetValue)
                {
                    SelectRange.ApplyPropertyValue(TextElement.ForegroundProperty, forworder);
                }
                FontModelValueModel.CanSubscript = true;
            }
            else
            {
                // With a uniform size and baseline: Baseline becomes Bottom at half size (24 to
                // 12), Bottom becomes Baseline at double size (12 to 24), and Top becomes Bottom
                // at the same size. Size text that does not parse is kept as it is, and alignments
                // other than these three match no case, so nothing is applied.
                string size = SelectRange.GetPropertyValue(RichTextBox.FontSizeProperty).ToString();
                int titalSize = 0;
                bool isOk = int.TryParse(size, out titalSize);
                switch (oldValue.ToString())
                {
                    case "Baseline":
                        oldSize = isOk ? (titalSize / 2).ToString() : size;
                        newValue = BaselineAlignment.Bottom;
                        this.richTextBox.Focus();//加上此行即可解决两个标签混合问题以及无偿失去焦点问题
                        SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                        SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, oldSize);
                        if (forworder != DependencyProperty.UnsetValue)
                        {
                            SelectRange.ApplyPropertyValue(TextElement.ForegroundProperty, forworder);
                        }
                        FontModelValueModel.CanSubscript = true;
                        FontModelValueModel.CanSuperior = false;
                        break;

                    case "Bottom":
                        oldSize = isOk ? (titalSize * 2).ToString() : size;
                        newValue = BaselineAlignment.Baseline;
                        SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                        SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, oldSize);
                        FontModelValueModel.CanSubscript = false;
                        break;

                    case "Top":
                        oldSize = size;
                        newValue = BaselineAlignment.Bottom;
                        SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                        SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, size);
                        if (forworder != DependencyProperty.UnsetValue)
                        {
                            SelectRange.ApplyPropertyValue(TextElement.ForegroundProperty, forworder);
                        }
                        FontModelValueModel.CanSubscript = true;
                        FontModelValueModel.CanSuperior = false;
                        break;
                }
            }
            // The seeded Run is given the final size and baseline; size text that does not parse
            // as an int gives 0.
            BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
            if (basicRichTextBox != null)
            {
                CheckLastInlineProperty();
                if (basicRichTextBox.lastInlineProperty != null)
                {
                    int modify = 0;
                    int.TryParse(oldSize.ToString(), out modify);
                    basicRichTextBox.lastInlineProperty.FontSize = modify;
                    basicRichTextBox.lastInlineProperty.BaselineAlignment = (BaselineAlignment)newValue;
                }
                basicRichTextBox.isInlineChangeProperty = true;
            }
            this.richTextBox.Focus();

        }
        /// <summary>
        ///上标下标冲突问题解决
        /// </summary>
        /// <param name="obj"></param>
        public void SetSuperior(Object obj)
        {
            // Mirrors SetSubscript with the Top baseline, except that the foreground is not
            // re-applied and sizes are parsed with int.Parse.
            GetRichTextBoxSelection();
            object oldSize = SelectRange.GetPropertyValue(RichTextBox.FontSizeProperty);
            object oldValue = SelectRange.GetPropertyValue(Inline.BaselineAlignmentProperty);
            object newValue = oldValue;
            // Mixed sizes follow the same rule as subscript, using the first character's size.
            // Mixed baselines return the range to Baseline; otherwise it becomes Top at half that
            // size. No reselect is needed, because GetSelectionFirstFontSize does not move
            // SelectRange.
            if (oldSize == DependencyProperty.UnsetValue)
            {
                TextPointer startPointer = SelectRange.Start;
                TextPointer endPointer = SelectRange.End;
                int minFontSize = GetSelectionFirstFontSize(SelectRange, startPointer);
                if (oldValue == DependencyProperty.UnsetValue)
                {
                    newValue = BaselineAlignment.Baseline;
                    FontModelValueModel.CanSuperior = false;
                }
                else
                {
                    newValue = BaselineAlignment.Top;
                    int Result_set_size = minFontSize / 2;
                    minFontSize = int.Parse(Result_set_size.ToString().Split('.')[0]);
                    FontModelValueModel.CanSuperior = true;
                }
                oldSize = minFontSize.ToString();
                SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, minFontSize.ToString());
            }
            else if (oldValue == DependencyProperty.UnsetValue)
            {
                TextPointer startPointer = SelectRange.Start;
                TextPointer endPointer = SelectRange.End;
                int minFontSize = GetSelectionMinimumFontSize(SelectRange, startPointer, endPointer);
                oldSize = minFontSize.ToString();
                newValue = BaselineAlignment.Top;
                SelectRange.Select(startPointer, endPointer);
                SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, minFontSize.ToString());
                FontModelValueModel.CanSuperior = true;
            }
            else
            {
                string size = SelectRange.GetPropertyValue(RichTextBox.FontSizeProperty).ToString();
                // Baseline becomes Top at half size (24 to 12), Bottom becomes Top at the same
                // size, and Top becomes Baseline at double size (12 to 24). CanSubscript is
                // cleared whenever the result is superscript.
                switch (oldValue.ToString())
                {
                    case "Baseline":
                        oldSize = (int.Parse(size) / 2).ToString();
                        newValue = BaselineAlignment.Top;
                        this.richTextBox.Focus();//加上此行即可解决两个标签混合问题以及无偿失去焦点问题
                        SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                        SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, oldSize);
                        FontModelValueModel.CanSuperior = true;
                        FontModelValueModel.CanSubscript = false;
                        break;

                    case "Bottom":
                        oldSize = size;
                        newValue = BaselineAlignment.Top;
                        SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                        SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, oldSize);
                        FontModelValueModel.CanSuperior = true;
                        FontModelValueModel.CanSubscript = false;
                        break;

                    case "Top":
                        oldSize = (int.Parse(size) * 2).ToString();
                        newValue = BaselineAlignment.Baseline;
                        SelectRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, newValue);
                        SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, oldSize);
                        FontModelValueModel.CanSuperior = false;
                        break;
                    default:
                        break;
                }
            }
            BasicRichTextBox basicRichTextBox = richTextBox as BasicRichTextBox;
            if (basicRichTextBox != null)
            {
                CheckLastInlineProperty();
                if (basicRichTextBox.lastInlineProperty != null)
                {
                    // oldSize must hold whole-number text here, because it is parsed with
                    // int.Parse.
                    basicRichTextBox.lastInlineProperty.FontSize = int.Parse(oldSize.ToString());
                    basicRichTextBox.lastInlineProperty.BaselineAlignment = (BaselineAlignment)newValue;
                }
                basicRichTextBox.isInlineChangeProperty = true;
            }
            // Focus goes back to the box whether or not the item is in editing mode.
            this.richTextBox.Focus();
        }
    }
}
