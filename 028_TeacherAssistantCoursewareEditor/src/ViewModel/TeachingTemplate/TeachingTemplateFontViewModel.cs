/*
 * Formats the text of a teaching-template rich text box: horizontal alignment, font family, size,
 * weight, italic, underline, colour, list markers and vertical alignment. Most inherited setters
 * are overridden to return early when richTextBox is null before handing over to the base class or
 * running their own logic. A parallel set of ForMulti methods serves a multi-selection panel. They
 * always format the whole document rather than the selection. Several take their on/off state from
 * FontModelValueModel instead of their argument, and several leave model updates to the caller.
 * The three vertical-alignment commands built in the constructor write the model first and then
 * copy that value to the control.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate
{
    /// <summary>
    /// Adds null guards, whole-document ForMulti variants and vertical-alignment commands on top of
    /// TextFontViewModel.
    /// </summary>
    public class TeachingTemplateFontViewModel : TextFontViewModel
    {
        #region Properties
        /// <summary>
        /// 顶部对齐
        /// </summary>
        /// <value>The table message align top command.</value>
        public DelegateCommand<object> TableAlignTopCommand { get; set; }

        /// <summary>
        /// 居中对齐
        /// </summary>
        /// <value>The command of align center.</value>
        public DelegateCommand<object> TableAlignCenterCommand { get; set; }

        /// <summary>
        /// The table message align bottom.
        /// </summary>
        public DelegateCommand<object> TableAlignBottomCommand { get; set; }
        #endregion

        //构造函数
        public TeachingTemplateFontViewModel()
        {
            // Each handler ignores its command parameter, because the alignment is fixed by which
            // handler is bound.
            TableAlignTopCommand = new DelegateCommand<object>(AlignTopExecute);
            TableAlignCenterCommand = new DelegateCommand<object>(AlignCenterExecute);
            TableAlignBottomCommand = new DelegateCommand<object>(AlignBottomExecute);
        }

        #region 文字对齐  OnlyOne
        /// <summary>
        /// Sets the align center.
        /// </summary>
        /// <param name="para">The para.</param>
        public override void SetAlignCenter(object para)
        {
            // Without a rich text box nothing is formatted and no model value changes. The return
            // comes before GetRichTextBox, so that call never runs in this case.
            if (this.richTextBox == null) {
                return;
            }
            GetRichTextBox();
            FontModelValueModel.FontAligns = TextAlignment.Center.ToString();
            // There are three cases. A focused box whose designer item is a TextBlock gets its
            // whole document aligned. A focused box of any other item type gets only its current
            // selection aligned. An unfocused box gets its whole document aligned.
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem != null &&
                  designerItem.ChildTypeExtend == DesignerItemType.TextBlock)
                {
                    TextRange trange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    trange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Center);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Center);
                }
            }
            else
            {
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                range.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Center);
            }
            // FontAligns (string) is written before the document changes and FontAlign (enum)
            // after it, so both end as Center. SetMessageQueueManage then runs once the formatting
            // is in place.
            FontModelValueModel.FontAlign = TextAlignment.Center;
            SetMessageQueueManage();
        }

        /// <summary>
        /// 文本框中的文字对齐,无需指定：为了适应属性界面
        /// </summary>
        /// <param name="para">The para.</param>
        public void SetAlignCenterForMulti(object para)
        {
            // Expects richTextBox to be set. It always aligns the whole document, ignores para and
            // writes no model value, because the multi-selection caller sets FontAlign and
            // FontAligns before calling.
            SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            SelectRange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Center);
            SetMessageQueueManage();
        }

        /// <summary>
        /// 设置文字左侧对齐
        /// </summary>
        /// <param name="para"></param>
        public override void SetAlignLeft(object para)
        {
            if (this.richTextBox == null) {
                return;
            }
            // Follows the same null check and three-case flow as SetAlignCenter, with Left.
            GetRichTextBox();
            FontModelValueModel.FontAligns = TextAlignment.Left.ToString();
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem != null &&
                  designerItem.ChildTypeExtend == DesignerItemType.TextBlock)
                {
                    TextRange trange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    trange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Left);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Left);
                }
            }
            else
            {
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                range.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Left);
            }

            FontModelValueModel.FontAlign = TextAlignment.Left;
            SetMessageQueueManage();
        }

        /// <summary>
        /// 文本框中的文字左对齐方式,无参：为了适应属性界面
        /// </summary>
        /// <param name="para"></param>
        public void SetAlignLeftForMulti(object para)
        {
            // Aligns the whole document to the left for the multi-selection panel; the caller has
            // already written the model values.
            SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            SelectRange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Left);
            SetMessageQueueManage();
        }

        public override void SetAlignRight(object para)
        {
            // Follows the same flow as SetAlignCenter, with Right.
            if (this.richTextBox == null)
            {
                return;
            }
            GetRichTextBox();
            FontModelValueModel.FontAligns = TextAlignment.Right.ToString();
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem != null &&
                  designerItem.ChildTypeExtend == DesignerItemType.TextBlock)
                {
                    TextRange trange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    trange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Right);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Right);
                }
            }
            else
            {
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                range.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Right);
            }
            FontModelValueModel.FontAlign = TextAlignment.Right;
            SetMessageQueueManage();
        }

        /// <summary>
        /// 右文本右对齐方式，无参：为了适应属性界面
        /// </summary>
        public void SetAlignRightForMulti(object para)
        {
            // Aligns the whole document to the right; FontAlign and FontAligns are written by the
            // caller.
            SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            SelectRange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Right);
            SetMessageQueueManage();
        }

        /// <summary>
        /// 两端对齐
        /// </summary>
        /// <param name="para"></param>
        public override void SetAlignJustify(object para)
        {
            // Follows the same flow as SetAlignCenter, with Justify.
            if (this.richTextBox == null)
            {
                return;
            }
            GetRichTextBox();
            FontModelValueModel.FontAligns = TextAlignment.Justify.ToString();
            if (richTextBox.IsKeyboardFocused)
            {
                if (designerItem != null &&
                  designerItem.ChildTypeExtend == DesignerItemType.TextBlock)
                {
                    TextRange trange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    trange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Justify);
                }
                else
                {
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Justify);
                }
            }
            else
            {
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                range.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Justify);
            }

            FontModelValueModel.FontAlign = TextAlignment.Justify;
            SetMessageQueueManage();
        }

        /// <summary>
        /// 文字两端对齐方式
        /// 无参，为了适应属性界面
        /// </summary>
        /// <param name="para"></param>
        public void SetAlignJustifyForMulti(object para)
        {
            // Justifies the whole document; the model values come from the caller.
            SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            SelectRange.ApplyPropertyValue(Block.TextAlignmentProperty, TextAlignment.Justify);
            SetMessageQueueManage();
        }
        #endregion

        #region 文字字体样式
        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="para"></param>
        public void SetFontFontFamilyForMulti(object para)
        {
            // GetSelectRange spans the whole document (or the fallback Document), not the user's
            // selection, so every run in the text gets the new family.
            GetSelectRange();
            // 如果字体字段不为空
            if (para != null)
            {
                // The text receives the family as a string, and the model receives a FontFamily
                // built from the same string.
                SelectRange.ApplyPropertyValue(TextElement.FontFamilyProperty, para.ToString());                
                FontModelValueModel.FontFamily = new System.Windows.Media.FontFamily(para.ToString());
            }
            // These two calls run even when para is null and nothing was applied.
            RichTextBoxUtils.RefreashSelectList(richTextBox);
            SetMessageQueueManage();
        }

        public override void SetFontFontFamily(object para)
        {
            if (this.richTextBox == null) {
                return;
            }
            // Hands over to the base class only when a rich text box exists.
            base.SetFontFontFamily(para);
        }

        public override void FontSizeExcute(object para)
        {
            // para must be an integer string, since int.Parse throws on anything else. For
            // example, "12" goes on to the base, while "0" or "-3" return here with nothing
            // changed.
            if (int.Parse(para.ToString()) <= 0) {
                return;
            }
            base.FontSizeExcute(para);
        }

        /// <summary>
        /// /设置字体大小
        /// </summary>
        /// <param name="para"></param>
        public void FontSizeExcuteForMulti(object para)
        {
            // Uses a whole-document range like the other ForMulti methods. Unlike the font-family
            // variant, no SetMessageQueueManage call follows.
            GetSelectRange();
            //有参数
            if (para != null)
            {
                // A value of 0 or less is neither applied to the text nor stored in the model. For
                // example, "0" leaves the text and the previous model size unchanged.
                if (int.Parse(para.ToString()) > 0)
                {
                    // The text receives the string form and the model receives the parsed int; for
                    // example, "18" gives FontSize 18.
                    SelectRange.ApplyPropertyValue(TextElement.FontSizeProperty, para.ToString());
                    FontModelValueModel.FontSize = int.Parse(para.ToString());
                }
            } 
            RichTextBoxUtils.RefreashSelectList(richTextBox);
        }

        public override void SetFontWeight(object para)
        {
            if (this.richTextBox == null) {
                return;
            }
            base.SetFontWeight(para);
        }

        /// <summary>
        /// 设置加粗
        /// 为了适应属性界面
        /// </summary>
        /// <param name="para"></param>
        public void SetFontWeightForMulti(object para)
        {
            // para is not read. The state comes from FontModelValueModel.CanBold, which the
            // multi-selection view model's CanBold setter writes, so that flag must be set before
            // this runs. True makes the whole document Bold, false makes it Normal.
            GetSelectRange();
            //修改为可以加粗
            if (FontModelValueModel.CanBold)
            {
                SelectRange.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Bold);
            }
            //修改为无加粗 Normal
            else
            {
                SelectRange.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Normal);
            }
            RichTextBoxUtils.RefreashSelectList(richTextBox);
        }

        public override void SetFontStyle(object para)
        {
            if (this.richTextBox == null) {
                return;
            }
            base.SetFontStyle(para);
        }

        /// <summary>
        /// 设置倾斜 无参数 适应属性界面
        /// </summary>
        /// <param name="para">The para.</param>
        public void SetFontStyleForMulti(object para)
        {
            // Like the bold variant, this is driven by FontModelValueModel.CanItalic rather than
            // by para.
            GetSelectRange();
            //修改为倾斜
            if (FontModelValueModel.CanItalic)
            {
                SelectRange.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Italic);
            }
            //修改为正常 非倾斜
            else
            {
                SelectRange.ApplyPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
            }
            RichTextBoxUtils.RefreashSelectList(richTextBox);
        }

        public override void SetFontDecoration(object para)
        {
            if (this.richTextBox == null) {
                return;
            }
            base.SetFontDecoration(para);
        }

        /// <summary>
        /// 设置下划线
        /// </summary>
        /// <param name="para"></param>
        public void SetFontDecorationForMulti(object para)
        {
            // Driven by FontModelValueModel.CanUnderLine. Clearing applies an empty
            // TextDecorationCollection, so every decoration on the range is removed, not only the
            // underline.
            GetSelectRange();
            //加下划线
            if (FontModelValueModel.CanUnderLine)
            {
                SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
            }
            //去掉下划线
            else
            {
                SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
            }
            RichTextBoxUtils.RefreashSelectList(richTextBox);
        }

        /// <summary>
        /// 获取文本框中用户选择的文字，放入SelectRange中
        /// </summary>
        private void GetSelectRange()
        {//没有选中文字，这里需要注意性能
            // Cleared first so that a range from an earlier call is not kept when neither source
            // exists. In both branches the range spans a whole document, whatever the user has
            // selected.
            SelectRange = null;
            if (richTextBox == null)
            {
                if (Document != null)
                {//只有单行或只有文档存在
                    SelectRange = new TextRange(Document.ContentStart, Document.ContentEnd);
                }

            }
            else
            {
                // 记录选择字段
                SelectRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            }

            // This step only logs; the calling methods go on to use SelectRange as it stands.
            if (SelectRange == null)
            {
                CoursewareEditor.CommonUtils.Logger.Log.Error("Document和richTextBox都为空，无法修改字体信息");
            }
        }

        /// <summary>
        /// 设置选中颜色到文本框
        /// </summary>
        /// <param name="color"></param>
        public override void SelectTextColor(SolidColorBrush color)
        {
            // Hands over to the base class only when a rich text box exists.
            if (this.richTextBox == null) {
                return;
            }
            base.SelectTextColor(color);
        }

        /// <summary>
        /// 设置选中颜色到文本框
        /// 无参，为了适应属性界面
        /// </summary>
        /// <param name="color"></param>
        public void SelectTextColorForMulti(SolidColorBrush color)
        {
            // Recolours the whole document. The model's FontForeground is written by the caller
            // before this runs.
            GetSelectRange();
            SelectRange.ApplyPropertyValue(TextElement.ForegroundProperty, color);
            RichTextBoxUtils.RefreashSelectList(richTextBox);
        }
        #endregion

        #region 文字符号和编号
        public override void SetTextSymble(object control)
        {
            if (this.richTextBox == null) {
                return;
            }
            base.SetTextSymble(control);
        }

        /// <summary>
        /// 设置文件符合和编号
        /// </summary>
        /// <param name="control"></param>
        public void SetTextSymbleForMulti(object control)
        {
            // control must be the ComboBox whose SelectedValue is the chosen marker name. A
            // non-ComboBox argument makes this method do nothing.
            System.Windows.Controls.ComboBox comBox = control as System.Windows.Controls.ComboBox;
            if (comBox != null)
            {
                // This string is the key passed to getMarkertStyle. A value of 项目符号 leaves both
                // the document and the model unchanged.
                string selectValue = comBox.SelectedValue.ToString();
                //非标题

                if (selectValue.ToString() != "项目符号")
                {
                    //改变Model
                    FontModelValueModel.TextSymble = selectValue;

                    // The caret moves to the end and the whole document becomes the selection, so
                    // the marker applies to every block and the user's previous selection is
                    // replaced.
                    richTextBox.CaretPosition = richTextBox.Document.ContentEnd;
                    richTextBox.Selection.Select(richTextBox.Document.ContentStart, richTextBox.CaretPosition);

                    // These are the selection ends measured as offsets from ContentStart.
                    // GetSelectBlock turns them into the selected blocks and returns a second
                    // block list through listBlocks.
                    int startIndex = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Selection.Start);
                    int endIndex = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Selection.End);
                    BlockCollection blocks = richTextBox.Document.Blocks;
                    var blockList = new List<Block>();
                    List<Block> listBlocks = new List<Block>();
                    bool isNone = false;
                    //获取所有选中的blockList
                    blockList = RichTextBoxUtils.GetSelectBlock(this.richTextBox, blocks, startIndex, endIndex, out listBlocks);
                    if (blockList != null)
                    {
                        //检查选中块是否都是列表，都是列表就设为“无”
                        isNone = RichTextBoxUtils.CheckListBlock(blockList);
                    }
                    if (isNone)
                    {
                        RichTextBoxUtils.SetTextSymbleBase(this.richTextBox, blockList, getMarkertStyle("无"), 0);//无
                        if (listBlocks != null && listBlocks.Count > 0)
                        {
                            // Each block in listBlocks is numbered from 1 in order; for example,
                            // three blocks get StartIndex 1, 2 and 3.
                            for (int i = 0; i < listBlocks.Count; i++)
                            {
                                //仅仅针对：列表后面列表的情况
                                (listBlocks[i] as System.Windows.Documents.List).StartIndex = i + 1;

                            }
                        }
                        //如果 无 后面加两个空格，因为设为“无”后面会去掉"·"
                        startIndex -= 2;
                        // Removing the markers shortens the document, so the offsets are moved
                        // back: the start by 2 and the end by 4 per block. For example, with 3
                        // blocks an endIndex of 100 becomes 88.
                        endIndex -= (blockList.Count * 4);
                    }

                    //重新计算选中块，上面过程会有变动
                    blockList = RichTextBoxUtils.GetSelectBlock(this.richTextBox, blocks, startIndex, endIndex, out listBlocks);
                    // Blocks are collected again from the adjusted offsets and then receive the
                    // chosen marker style; the caret then moves to the selection end.
                    RichTextBoxUtils.SetTextSymbleBase(this.richTextBox, blockList, getMarkertStyle(selectValue.ToString()), 0);
                    richTextBox.CaretPosition = richTextBox.Selection.End;

                    //保存撤销
                    SetMessageQueueManage();
                }
            }
        }
        #endregion

        #region 文字垂直方向对齐方式

        /// <summary>
        /// 上对齐其，垂直方向的对齐方式
        /// </summary>
        /// <param name="para">The para.</param>
        private void AlignTopExecute(object para)
        {
            if (this.richTextBox == null)
            {
                return;
            }
            // The model is written first and the control reads the value back from it, so both
            // hold Top.
            FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Top;
            richTextBox.VerticalContentAlignment = FontModelValueModel.TextVerticalAlignment;
        }

        /// <summary>
        /// 中对齐方式，垂直方向的对齐方式
        /// </summary>
        /// <param name="para">The para.</param>
        private void AlignCenterExecute(object para)
        {
            if (this.richTextBox == null)
            {
                return;
            }
            // Sets the model to Center and copies that value to the control.
            FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Center;
            richTextBox.VerticalContentAlignment = FontModelValueModel.TextVerticalAlignment;
        }

        /// <summary>
        /// 下对齐，垂直方向的对齐方式
        /// </summary>
        /// <param name="para">The para.</param>
        private void AlignBottomExecute(object para)
        {
            if (this.richTextBox == null)
            {
                return;
            }
            // Sets the model to Bottom and copies that value to the control.
            FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Bottom;
            richTextBox.VerticalContentAlignment = FontModelValueModel.TextVerticalAlignment;
        }

        /// <summary>
        /// 文本框中的文字垂直方向对齐
        /// </summary>
        /// <param name="verticalValue">The vertical alignment.</param>
        public void SetVerticalAlignForMulti(VerticalAlignment verticalValue)
        {
            // Sets only the control and expects richTextBox to be set. The multi-selection view
            // model's vertical setters write TextVerticalAlignment before calling this.
            richTextBox.VerticalContentAlignment = verticalValue;
        }
        #endregion
    }
}
