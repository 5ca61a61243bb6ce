/*
 * Drives the text formatting panel for rich text boxes. The constructor builds a bullet-style
 * table, loads the system font names and binds each command to a handler. Most handlers run one
 * loop: take FontModelValueModel.rtbSelectedLst (using the Grid hosting richTextBox when that list
 * is empty), make each Grid's first child the current box, select all of it when several boxes are
 * selected, compute SelectRange, then pass box, range, model and designerItem to a
 * TextFontViewModel that applies the change. FontFamilyImmediate and SetWavyDecoration edit the
 * text directly instead. Each step overwrites richTextBox, SelectRange and the model's current
 * box, so assignment order matters.
 */
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.BasicControlProperty;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Linq;
using System;
using System.Collections.ObjectModel;


using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// Property-grid view model whose commands format the text of one or more selected rich text
    /// boxes; the font, alignment and brush properties below are created lazily so bindings always
    /// read a value.
    /// </summary>
    public class FontViewModel : ObservableObject
    {
        private FontModel _fontModel;

        /// <summary>
        /// 字体属性model
        /// </summary>
        public FontModel FontModelValueModel
        {
            get
            {
                // Lazy creation: reading after a null assignment yields a fresh FontModel rather
                // than null, and this path raises no change notification.
                if (_fontModel == null)
                {
                    _fontModel = new FontModel();
                }
                return _fontModel;
            }
            set
            {
                _fontModel = value;
                // Every handler reads rtbSelectedLst and currentRichTextBox from this model, so
                // replacing the model changes which boxes the next command acts on.
                this.Notify("FontModelValueModel");
            }
        }

        private AlignmentModel _alignmentModel;

        /// <summary>
        /// 对齐属性model
        /// </summary>
        public AlignmentModel AlignmentModel
        {
            get
            {
                // Same lazy pattern as the font model: the getter never returns null.
                if (_alignmentModel == null)
                {
                    _alignmentModel = new AlignmentModel();
                }
                return _alignmentModel;
            }
            set
            {
                _alignmentModel = value;
                this.Notify("AlignmentModel");
            }
        }

        private SolidColorBrush _currentSelectedBrush;

        /// <summary>
        /// 画笔颜色
        /// </summary>
        public SolidColorBrush CurrentSelectedBrush
        {
            get
            {
                // The default brush is an empty SolidColorBrush, and creating it here does not
                // recolour any text.
                if (_currentSelectedBrush == null)
                {
                    _currentSelectedBrush = new SolidColorBrush();
                }
                return _currentSelectedBrush;
            }
            set
            {
                _currentSelectedBrush = value;
                // Setting a brush recolours the selected text at once through SelectTextColor,
                // before the change notification is raised.
                SelectTextColor(value);
                this.Notify("CurrentSelectedBrush");
            }
        }

        //为了课件评审能统计到富文本框里的字体样式，现用富文本框的获取方法记录,因绑定问题，不做修改            
        public RichTextBox richTextBox;
        /// <summary>
        /// Passed unchanged to every TextFontViewModel that the handlers create.
        /// </summary>
        public DesignerItem designerItem;
        /// <summary>
        /// Backing field of SelectRange; written by GetRichTextBoxRange, GetRichTextBox and the
        /// direct-edit handlers, and read right afterwards by the same handler.
        /// </summary>
        private System.Windows.Documents.TextRange selectRange;

        /// <summary>
        /// Maps bullet names from RTBTextSymbleModel to WPF marker styles; filled once in the
        /// constructor and read by getMarkertStyle.
        /// </summary>
        Dictionary<string, TextMarkerStyle> _listSymbles;
        public Dictionary<string, TextMarkerStyle> ListSymbles
        {
            get { return _listSymbles; }
            set
            {
                _listSymbles = value;
                this.Notify("ListSymbles");
            }
        }

        private ObservableCollection<string> _fontFamilyCollection;
        public ObservableCollection<string> FontFamilyCollection
        {
            get
            {
                // If AddFontFamilies failed and returned null, the first read replaces the null
                // with an empty collection, so the font list shows nothing instead of failing.
                if (_fontFamilyCollection == null)
                    _fontFamilyCollection = new ObservableCollection<string>();
                return _fontFamilyCollection;
            }
            set
            {
                _fontFamilyCollection = value;
            }
        }
        public DelegateCommand<object> FontWeightCommand { get; set; }
        public DelegateCommand<object> FontStyleCommand { get; set; }
        public DelegateCommand<object> FontDecorationCommand { get; set; }
        public DelegateCommand<object> SelectWavyCommand { get; set; }
        public DelegateCommand<object> FontFamilyImmediateCommand { get; set; }
        public DelegateCommand<object> FontFamilyImmediateLastCommand { get; set; }
        public DelegateCommand<object> FontFamilyCommand { get; set; }
        /// <summary>
        /// Built once by InitWavyTemplate and shared by every wavy toggle; SetWavyDecoration
        /// compares applied decorations against this exact instance.
        /// </summary>
        TextDecorationCollection wavyDecorationCollection;

        public DelegateCommand<object> AlignLeftCommand { get; set; }
        public DelegateCommand<object> AlignCenterCommand { get; set; }
        public DelegateCommand<object> AlignRightCommand { get; set; }
        public DelegateCommand<object> AlignJustifyCommand { get; set; }
        public string FontsizeSubscriptRecord { get; set; }
        public string FontsizeSuperiorRecord { get; set; }
        
        public DelegateCommand<object> TextSymbleCommand { get; set; }
        public DelegateCommand<object> FontSizeCommand { get; set; }
        public DelegateCommand<object> StyleLoadCommand { get; set; }

        public DelegateCommand<object> TableAlignTopCommand { get; set; }
        public DelegateCommand<object> TableAlignCenterCommand { get; set; }
        public DelegateCommand<object> TableAlignBottomCommand { get; set; }
        public DelegateCommand<object> SubscriptCommand { get; set; }
        public DelegateCommand<object> SuperiorCommand { get; set; }

        /// <summary>
        /// Builds the bullet table, the font model, the font name list, the wavy decoration and all
        /// command bindings; SelectWavyCommand relies on InitWavyTemplate having run here.
        /// </summary>
        public FontViewModel()
        {
            #region  如果不需要使用，请不要修改
            // Dictionary.Add throws on a repeated key, so the RTBTextSymbleModel names must all
            // differ; Title and None both map to TextMarkerStyle.None.
            ListSymbles = new Dictionary<string, TextMarkerStyle>();
            ListSymbles.Add(RTBTextSymbleModel.Title, TextMarkerStyle.None);
            ListSymbles.Add(RTBTextSymbleModel.None, TextMarkerStyle.None);
            ListSymbles.Add(RTBTextSymbleModel.Box, TextMarkerStyle.Box);
            ListSymbles.Add(RTBTextSymbleModel.Square, TextMarkerStyle.Square);
            ListSymbles.Add(RTBTextSymbleModel.Disc, TextMarkerStyle.Disc);
            ListSymbles.Add(RTBTextSymbleModel.Decimal, TextMarkerStyle.Decimal);
            ListSymbles.Add(RTBTextSymbleModel.LowerRoman, TextMarkerStyle.LowerRoman);
            ListSymbles.Add(RTBTextSymbleModel.UpperRoman, TextMarkerStyle.UpperRoman);
            ListSymbles.Add(RTBTextSymbleModel.LowerLatin, TextMarkerStyle.LowerLatin);
            ListSymbles.Add(RTBTextSymbleModel.UpperLatin, TextMarkerStyle.UpperLatin);
            #endregion
            // Assigning through the property raises a change notification for the new model.
            FontModelValueModel = new FontModel();

            // May be null when the font lookup throws; the FontFamilyCollection getter then
            // substitutes an empty collection.
            FontFamilyCollection = AddFontFamilies();
            FontFamilyCommand = new DelegateCommand<object>(SetFontFontFamily);
            FontFamilyImmediateCommand = new DelegateCommand<object>(FontFamilyImmediate);
            FontFamilyImmediateLastCommand = new DelegateCommand<object>(FontFamilyImmediateLast);
            FontWeightCommand = new DelegateCommand<object>(SetFontWeight);
            FontStyleCommand = new DelegateCommand<object>(SetFontStyle);
            FontDecorationCommand = new DelegateCommand<object>(SetFontDecoration);
            SelectWavyCommand = new DelegateCommand<object>(SetWavyDecoration);
            TextSymbleCommand = new DelegateCommand<object>(SetTextSymble);
            FontSizeCommand = new DelegateCommand<object>(FontSizeExcute);

            AlignLeftCommand = new DelegateCommand<object>(SetAlignLeft);
            AlignCenterCommand = new DelegateCommand<object>(SetAlignCenter);
            AlignRightCommand = new DelegateCommand<object>(SetAlignRight);
            AlignJustifyCommand = new DelegateCommand<object>(SetAlignJustify);
            InitWavyTemplate();

            TableAlignTopCommand = new DelegateCommand<object>(TableAlignTop);
            TableAlignCenterCommand = new DelegateCommand<object>(TableAlignCenter);
            TableAlignBottomCommand = new DelegateCommand<object>(TableAlignBottom);
            SuperiorCommand = new DelegateCommand<object>(SetSuperior);
            SubscriptCommand = new DelegateCommand<object>(SetSubscript);
        }

        /// <summary>
        /// 下标命令
        /// </summary>
        /// <param name="obj"></param>
        private void SetSubscript(object obj)
        {
            // A null list means no selection state exists yet, so the command does nothing.
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            // One TextFontViewModel is reused for every box; its fields are reassigned on each
            // pass before the call.
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                // With an empty list the Grid hosting richTextBox is added to the shared list and
                // stays there for later commands; this step needs richTextBox to be set.
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            // The loop runs over a copy, so changes made to rtbSelectedLst by the called code do
            // not disturb the iteration.
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                // Each Grid must hold the rich text box as its first child; otherwise the cast
                // gives null and GetRichTextBoxRange returns without updating SelectRange.
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                // With several boxes selected the whole content of each box is formatted, not just
                // its own selection; with one box the user's selection is kept.
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                // Sets richTextBox and SelectRange from the current box; it must follow the
                // SelectAll above so the range covers the whole box.
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                // Subscript and superscript receive the Grid, where the other delegating handlers
                // pass the command parameter.
                textFontViewModel.SetSubscript(grid);
            }
        }

        /// <summary>
        /// font大小
        /// </summary>
        /// <param name="para"></param>
        private void FontSizeExcute(object para)
        {
            // Ignores rtbSelectedLst and works only on the box currently stored in the model, so
            // with several boxes selected just that one box changes size.
            GetRichTextBoxRange();
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            // richTextBox was just set by GetRichTextBoxRange to the model's current box, which
            // may be null.
            textFontViewModel.richTextBox = richTextBox;
            textFontViewModel.SelectRange = this.SelectRange;
            textFontViewModel.FontModelValueModel = FontModelValueModel;
            textFontViewModel.designerItem = designerItem;
            textFontViewModel.FontSizeExcute(para);
        }

        /// <summary>
        /// 上标命令
        /// </summary>
        /// <param name="obj"></param>
        private void SetSuperior(object obj)
        {
            // Mirrors SetSubscript step for step and differs only in the final call, so a change
            // to one loop usually belongs in the other as well.
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetSuperior(grid);
            }
        }

        /// <summary>
        /// Restores the model's font: if the parameter names another font, or is not a string so
        /// targetfont is null, the model's font is applied again. For example, model font "Arial"
        /// with parameter "SimSun" applies "Arial"; parameter "Arial" does nothing.
        /// </summary>
        public void FontFamilyImmediateLast(object para)
        {
            string targetfont = para as string;
            // FontFamily.ToString gives the family name, which is compared exactly, so any
            // difference in case or spacing counts as a different font.
            string currentfont = FontModelValueModel.FontFamily.ToString();
            if (currentfont.Equals(targetfont))
                return;
            FontFamilyImmediate(currentfont);
        }

        /// <summary>
        /// Applies a font family straight to the text without TextFontViewModel; it loops over
        /// rtbSelectedLst itself rather than a copy and has no fallback to richTextBox, so an empty
        /// list changes nothing.
        /// </summary>
        public void FontFamilyImmediate(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            //按键切换所有的选中区域
            foreach (Grid grid in FontModelValueModel.rtbSelectedLst)
            {
                // Cast to plain RichTextBox, so any rich text box type in the first child slot is
                // accepted.
                RichTextBox rtb = grid.Children[0] as RichTextBox;
                FontModelValueModel.currentRichTextBox = rtb;
                //如果当前是选中了多个富文本框
                if (FontModelValueModel.rtbSelectedLst.Count > 1)
                {
                    //先全选当前的文本框
                    richTextBox = FontModelValueModel.currentRichTextBox;
                    rtb.SelectAll();
                    // The range is taken after SelectAll, so it spans the whole box.
                    SelectRange = new System.Windows.Documents.TextRange(rtb.Selection.Start, rtb.Selection.End);
                }
                else
                {
                    //获取esk文档的富文本内容
                    GetRichTextBox();
                }

                // para.ToString() requires a non-null parameter.
                if (!SelectRange.IsEmpty)
                {
                    SelectRange.ApplyPropertyValue(TextElement.FontFamilyProperty, para.ToString());
                }
                else
                {
                    // With nothing selected, the font goes to the whole document only when the
                    // caret is further from the end than the offset
                    // RichTextBoxUtils.CheckLastPosition reports for the last block. For example,
                    // 10 against 4 formats everything, while 3 against 4 changes nothing.
                    int moveOffSetValue = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);
                    int movebkupoffsetvalue = RichTextBoxUtils.CheckLastPosition(richTextBox.Document.Blocks.LastBlock);
                    //这里是处理如果是空行的情况,部署不考虑底线，底线下的空行删除
                    if (moveOffSetValue > movebkupoffsetvalue)
                    {
                        SelectRange = new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        SelectRange.ApplyPropertyValue(TextElement.FontFamilyProperty, para.ToString());
                    }
                }
            }

        }

        /// <summary>
        /// Same per-box loop as SetSubscript, ending in TextFontViewModel.SetFontFontFamily with
        /// the command parameter.
        /// </summary>
        private void SetFontFontFamily(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetFontFontFamily(para);
            }
        }
        /// <summary>
        /// Builds a one-entry decoration collection whose pen is red, one unit thick and dotted.
        /// Calling it again replaces the shared instance, and text carrying the old instance then
        /// no longer matches in SetWavyDecoration.
        /// </summary>
        public void InitWavyTemplate()
        {
            wavyDecorationCollection = new TextDecorationCollection();
            TextDecoration textDecoration = new TextDecoration();
            Pen newPen = new Pen();
            newPen.Brush = new SolidColorBrush(Colors.Red);
            newPen.Thickness = 1;
            newPen.DashStyle = DashStyles.Dot;
            textDecoration.Pen = newPen;
            wavyDecorationCollection.Add(textDecoration);
        }


        /// <summary>
        /// Called from the CurrentSelectedBrush setter; runs the same per-box loop and ends in
        /// TextFontViewModel.SelectTextColor with the brush.
        /// </summary>
        private void SelectTextColor(System.Windows.Media.SolidColorBrush color)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SelectTextColor(color);
            }
        }

        /// <summary>
        /// Returns the system font names from SystemFontsHelper; any exception is logged with its
        /// message and turned into null.
        /// </summary>
        private ObservableCollection<string> AddFontFamilies()
        {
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
        /// Runs the shared per-box loop; how the weight is chosen from para is decided in
        /// TextFontViewModel.SetFontWeight.
        /// </summary>
        private void SetFontWeight(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetFontWeight(para);
            }
        }

        /// <summary>
        /// Runs the shared per-box loop, then passes para to TextFontViewModel.SetFontStyle.
        /// </summary>
        private void SetFontStyle(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }

            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetFontStyle(para);
            }
        }

        /// <summary>
        /// Points richTextBox at the model's current box and sets SelectRange to its selection,
        /// widening an empty one. With no current box, richTextBox becomes null and SelectRange
        /// keeps the previous value.
        /// </summary>
        private void GetRichTextBoxRange()
        {
            richTextBox = FontModelValueModel.currentRichTextBox;
            if (FontModelValueModel.currentRichTextBox == null)
                return;
            SelectRange = new System.Windows.Documents.TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
            // An empty selection, or one holding only a line break, is replaced. If the caret is
            // at most 2 symbols from the document end, the whole document is used; otherwise the
            // range runs from the start to the caret. For example, offset 2 gives all content,
            // while offset 15 gives everything before the caret.
            if (SelectRange == null || SelectRange.Text == "" || SelectRange.Text == "\r\n")
            {
                int moveOffSetValue = richTextBox.CaretPosition.GetOffsetToPosition(richTextBox.Document.ContentEnd);
                //这里是处理如果是空行的情况,部署不考虑底线，底线下的空行删除
                if (moveOffSetValue <= 2)
                {
                    SelectRange = new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                }
                else
                {
                    SelectRange = new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart, richTextBox.CaretPosition);
                }
            }
        }

        /// <summary>
        /// Runs the shared per-box loop, then passes para to TextFontViewModel.SetFontDecoration.
        /// </summary>
        private void SetFontDecoration(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetFontDecoration(para);
            }
        }

        /// <summary>
        /// Finds the blocks touched by the selection, or by the whole document when the selection
        /// is collapsed, and restyles any List among them through SetListStyle.
        /// </summary>
        private void RefreashSelectList(RichTextBox richTextBox)
        {
            // Offsets are counted from ContentStart, so a collapsed selection becomes the range
            // from 0 to the document length.
            int start = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Selection.Start);
            int end = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Selection.End);
            if (start == end)
            {
                start = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Document.ContentStart);
                end = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Document.ContentEnd);
            }
            var Blocks = richTextBox.Document.Blocks;
            List<System.Windows.Documents.Block> selectList = new List<System.Windows.Documents.Block>();
            List<System.Windows.Documents.Block> allList = new List<System.Windows.Documents.Block>();
            // RichTextBoxUtils.GetSelectBlock picks the blocks that lie between the two offsets.
            selectList = RichTextBoxUtils.GetSelectBlock(richTextBox, Blocks, start, end, out allList);
            SetListStyle(selectList);
        }

        /// <summary>
        /// Gives each selected List the font size, family, weight, style and colour of the text at
        /// the start of its first item, so that its markers match that text.
        /// </summary>
        private void SetListStyle(List<System.Windows.Documents.Block> selectBlock)
        {
            List list = null;
            TextRange textRange = null;
            foreach (System.Windows.Documents.Block b in selectBlock)
            {
                if (b is List)
                {
                    // Each List must have at least one item whose first block yields a paragraph;
                    // ToList()[0] on an empty collection throws.
                    Paragraph p = (b as List).ListItems.ToList()[0].Blocks.ToList()[0].ContentStart.Paragraph;
                    Paragraph p1 = (b as List).ListItems.ToList()[0].Blocks.ToList()[0].ContentEnd.Paragraph;
                    list = ((ListItem)p.Parent).List;
                    // Samples a short range between offsets 1 and 3 from the paragraph's content
                    // start, which lies inside the item's first characters, to read their
                    // formatting.
                    textRange = new TextRange(
                    p.ContentStart.GetPositionAtOffset(1, LogicalDirection.Forward), p.ContentStart.GetPositionAtOffset(3, LogicalDirection.Forward));
                    if (textRange != null)
                    {
                        // GetPropertyValue returns DependencyProperty.UnsetValue when the sampled
                        // text mixes values, which makes these parses and casts fail, so the
                        // sample must carry a single format.
                        list.FontSize = double.Parse(textRange.GetPropertyValue(TextElement.FontSizeProperty).ToString());
                        list.FontFamily = (FontFamily)textRange.GetPropertyValue(TextElement.FontFamilyProperty);
                        list.FontWeight = (FontWeight)textRange.GetPropertyValue(TextElement.FontWeightProperty);
                        list.FontStyle = (FontStyle)textRange.GetPropertyValue(TextElement.FontStyleProperty);
                        list.Foreground = new SolidColorBrush(Utils.ToColor(textRange.GetPropertyValue(TextElement.ForegroundProperty).ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the red dotted decoration on the selected boxes directly, without
        /// TextFontViewModel, and then reports the action. When rtbSelectedLst is empty nothing is
        /// applied, but the report still goes out.
        /// </summary>
        private void SetWavyDecoration(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;

            //按键切换所有的选中区域
            foreach (Grid grid in FontModelValueModel.rtbSelectedLst)
            {
                RichTextBox rtb = grid.Children[0] as RichTextBox;
                FontModelValueModel.currentRichTextBox = rtb;
                //如果当前是选中了多个富文本框
                if (FontModelValueModel.rtbSelectedLst.Count > 1)
                {
                    //先全选当前的文本框
                    richTextBox = FontModelValueModel.currentRichTextBox;
                    // With several boxes each one is fully selected, so the toggle covers all of
                    // its text; with one box GetRichTextBox keeps the user's selection.
                    rtb.SelectAll();
                    SelectRange = new System.Windows.Documents.TextRange(rtb.Selection.Start, rtb.Selection.End);
                }
                else
                {
                    //获取esk文档的富文本内容
                    GetRichTextBox();
                }
                // With text selected, the toggle follows the text. A value that is not a
                // TextDecorationCollection, such as mixed values, becomes null through the
                // as-cast, and that or any other collection gets the wavy one; only a value equal
                // to the shared instance is cleared.
                if (SelectRange != null && SelectRange.Text != null && SelectRange.Text != "")
                {
                    TextDecorationCollection allTextDecoration = SelectRange.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
                    if (allTextDecoration == null || !allTextDecoration.Equals(wavyDecorationCollection))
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
                    // With no text selected, the toggle follows the model: the whole document gets
                    // the opposite of FontModelValueModel.FontDecoration, and the model is updated
                    // so the next press flips back.
                    SelectRange = new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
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
            }
            // Runs once per command, after all boxes are handled.
            SetMessageQueueManage();
        }

        /// <summary>
        /// Parses a colour name or hex string with ColorConverter; an unparseable string makes
        /// ConvertFromString throw.
        /// </summary>
        private SolidColorBrush ToSolidColorBrush(string colorName)
        {
            return new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorName));
        }

        /// <summary>
        /// Same per-box loop as the other delegating handlers, with a focus move after each box.
        /// </summary>
        private void SetAlignLeft(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetAlignLeft(para);
                // Moves keyboard focus out of the box after it is aligned; the centre, right,
                // justify and bullet handlers do the same.
                FontModelValueModel.currentRichTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
            }
        }

        /// <summary>
        /// 通知消息队列管理器[记录操作行为]
        /// </summary>
        public void SetMessageQueueManage()
        {
            // Reports the action under a fixed behaviour code; within this class only
            // SetWavyDecoration calls it.
            MessageQueueManage.MessageQueue("DXSZ-BC001");
        }

        private void GetRichTextBox()
        {
            // Unlike GetRichTextBoxRange, this keeps the selection exactly as it is, even when
            // empty, and needs a non-null current box.
            richTextBox = FontModelValueModel.currentRichTextBox;
            SelectRange = new System.Windows.Documents.TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
        }

        /// <summary>
        /// 选中的文本区间
        /// </summary>
        public TextRange SelectRange
        {
            // A plain property with no change notification, so bindings are not told when handlers
            // replace the range.
            get { return selectRange; }
            set { selectRange = value; }
        }


        /// <summary>
        /// Same per-box loop as SetAlignLeft, ending in TextFontViewModel.SetAlignCenter.
        /// </summary>
        private void SetAlignCenter(object para)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetAlignCenter(para);
                FontModelValueModel.currentRichTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
            }
        }

        //set Right
        private void SetAlignRight(object para)
        {
            // Same per-box loop as SetAlignLeft, ending in TextFontViewModel.SetAlignRight.
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetAlignRight(para);
                FontModelValueModel.currentRichTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
            }
        }

        //set  Justify
        private void SetAlignJustify(object para)
        {
            // Same per-box loop as SetAlignLeft, ending in TextFontViewModel.SetAlignJustify.
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetAlignJustify(para);
                FontModelValueModel.currentRichTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
            }
        }

        /// <summary>
        /// Applies a bullet or numbering style through TextFontViewModel.SetTextSymble in the
        /// shared per-box loop, then moves focus off each box as the alignment handlers do.
        /// </summary>
        private void SetTextSymble(object control)
        {
            if (FontModelValueModel.rtbSelectedLst == null)
                return;
            TextFontViewModel textFontViewModel = new TextFontViewModel();
            List<Grid> alllist = new List<Grid>();
            if (FontModelValueModel.rtbSelectedLst.Count == 0)
            {
                FontModelValueModel.rtbSelectedLst.Add(richTextBox.Parent as Grid);
            }
            FontModelValueModel.rtbSelectedLst.ForEach(alllist.Add);
            foreach (Grid grid in alllist)
            {
                FontModelValueModel.currentRichTextBox = grid.Children[0] as BasicRichTextBox;
                if (alllist.Count > 1)
                {
                    FontModelValueModel.currentRichTextBox.SelectAll();
                }
                GetRichTextBoxRange();
                textFontViewModel.richTextBox = FontModelValueModel.currentRichTextBox;
                textFontViewModel.SelectRange = this.SelectRange;
                textFontViewModel.FontModelValueModel = FontModelValueModel;
                textFontViewModel.designerItem = designerItem;
                textFontViewModel.SetTextSymble(control);
                FontModelValueModel.currentRichTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
            }
        }

        /// <summary>
        /// Looks up a bullet name. An unknown name leaves result as TextMarkerStyle.None, because
        /// TryGetValue sets the out value to its default on a miss; a null name makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        private TextMarkerStyle getMarkertStyle(String para)
        {
            TextMarkerStyle result = TextMarkerStyle.None;
            ListSymbles.TryGetValue(para, out result);
            return result;
        }

        /// <summary>
        /// Returns true as soon as any block is a WPF List, and false for an empty input.
        /// </summary>
        private bool CheckListBlock(List<System.Windows.Documents.Block> selectBlock)
        {
            bool result = false;
            foreach (System.Windows.Documents.Block b in selectBlock)
            {
                if (b is List)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private void TableAlignTop(object para)
        {
            // The three table alignment commands only set TextVerticalAlignment on the model and
            // touch no rich text box.
            FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Top;
        }

        private void TableAlignCenter(object para)
        {
            FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Center;
        }

        private void TableAlignBottom(object para)
        {
            FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Bottom;
        }
    }

}
