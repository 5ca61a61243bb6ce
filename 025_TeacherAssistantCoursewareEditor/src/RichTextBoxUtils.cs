/*
 * Static helpers for a WPF RichTextBox that find blocks by caret or selection offsets, estimate
 * the laid-out content's height and width, and manage bulleted and numbered List blocks. Every
 * position becomes an integer offset from Document.ContentStart, and a top-level block matches
 * when that offset lies between the offsets of its ContentStart and ContentEnd, both ends
 * included. The GetSelectBlock and GetCurrentBlock lookups feed SetTextSymbleBase, SetTextSymble
 * and RefreashListMarkerStyle, which rewrite MarkerStyle and StartIndex so that consecutive Lists
 * of one style count up in order. SetTextSymble can run editing commands that act on the editor's
 * current selection, so SetTextSymbleBase selects each block before handing it over. The size
 * helpers read character rectangles from the laid-out document, and the font helpers read
 * attribute values back out of the XAML text that XamlWriter produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using Quanevel.Common.Utility;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Holds only static members and keeps no state of its own; every method works on the
    /// RichTextBox, document or text passed to it.
    /// </summary>
    public class RichTextBoxUtils
    {
        /// <summary>
        /// 获取选中文本块
        /// </summary>
        /// <param name="richTextBox">RichTextBox全文本</param>
        /// <returns>光标选中文本块</returns>
        public static Block GetSelectBlock(RichTextBox richTextBox)
        {
            Block findBlock = null;
            Block selectBlock = null;
            int blockStart = 0;
            int blockEnd = 0;
            int selectBlockStart = 0;
            BlockCollection blocks = richTextBox.Document.Blocks;
            // Top-level blocks are scanned in document order and the first whose offset range
            // holds the caret wins. The result is null when the document has no blocks or no range
            // holds the caret. Only top-level blocks are tested, so a caret inside a List returns
            // the whole List, not the paragraph inside it.
            for (int i = 0; i < blocks.Count; i++)
            {
                findBlock = blocks.ToList()[i];

                //段落块在全部文本中的开始和结束位置
                blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(findBlock.ContentStart);
                blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(findBlock.ContentEnd);
                //光标位置
                selectBlockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.CaretPosition);

                //光标位置落在段落的开始和结束位置中
                if (selectBlockStart >= blockStart && selectBlockStart <= blockEnd)
                {
                    selectBlock = findBlock;
                    break;
                }
            }
            return selectBlock;
        }

        /// <summary>
        /// 获取选中文本块
        /// </summary>
        /// <param name="richTextBox">RichTextBox全文本</param>
        /// <param name="selectStart">选中开始位置</param>
        /// <param name="selectEnd">选中结束位置</param>
        /// <returns>所有选中文本块</returns>
        public static List<Block> GetSelectBlock(RichTextBox richTextBox, BlockCollection blocks, int selectStart, int selectEnd, out List<Block> nextBlock)
        {
            Block findBlock = null;

            List<Block> selectBlock = new List<Block>();

            int blockStart = 0;
            int blockEnd = 0;
            nextBlock = new List<Block>();
            Block lastSelectItemBlock = null;
            int lastSelectItemIndex = 0;
            //遍历所有文本块，如果文本块的位置超出选中位置，则记录下文本块
            for (int i = 0; i < blocks.ToList().Count; i++)
            {
                findBlock = blocks.ToList()[i];

                //段落块在全部文本中的开始和结束位置
                blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(findBlock.ContentStart);
                blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(findBlock.ContentEnd);

                //如果文本块包含在选择内容中，则保存下文本块
                if (blockStart >= selectStart && blockEnd <= selectEnd)
                {
                    selectBlock.Add(findBlock);
                }
                else if (selectStart >= blockStart && selectStart <= blockEnd)//开始位置落在文本块中
                {
                    selectBlock.Add(findBlock);
                }
                else if (selectEnd >= blockStart && selectEnd <= blockEnd)//结束位置落在文本块中
                {
                    selectBlock.Add(findBlock);
                    // Only a block reached through this third branch becomes the anchor for the
                    // continuation scan below, that is, one crossing selectEnd without holding
                    // selectStart that is not the last block. A selection inside a single block is
                    // caught by the second branch and leaves nextBlock empty.
                    if (i + 1 < blocks.ToList().Count)
                    {
                        lastSelectItemBlock = findBlock;
                        lastSelectItemIndex = i + 1;
                    }
                }
            }

            // nextBlock collects the Lists right after the anchor that carry its numbering on:
            // each must be a List with the same MarkerStyle and a StartIndex one higher per step.
            // Example: an anchor with StartIndex 3 followed by Lists numbered 4, 5 and 7 puts the
            // 4 and 5 blocks in nextBlock, and the scan stops at 7.
            if (lastSelectItemBlock != null && lastSelectItemBlock is List)
            {
                for (int i = lastSelectItemIndex, startIndex = 1; i < blocks.ToList().Count; i++, startIndex++)
                {
                    findBlock = blocks.ToList()[i];
                    if (!(findBlock is List) ||
                        ((findBlock as List).MarkerStyle.ToString() != (lastSelectItemBlock as List).MarkerStyle.ToString()) ||
                        (findBlock as List).StartIndex != (lastSelectItemBlock as List).StartIndex + startIndex)
                    {
                        break;
                    }
                    nextBlock.Add(findBlock);
                }
            }
            return selectBlock;

        }

        /// <summary>
        /// 检查文本块中是否包含列表项
        /// 用于判断设置或取消项目符号和编号操作
        /// </summary>
        /// <param name="selectBlock">选中文本块</param>
        /// <returns>true 包含  false 不包含</returns>
        public static bool CheckListBlock(List<Block> selectBlock)
        {
            // Stops at the first List found; an empty selection list gives false.
            bool result = false;
            foreach (var item in selectBlock)
            {
                if (item is List)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 用于判断新增行与上一行是字号是否字体是否相同
        /// </summary>
        /// <param name="block">光标最后选中的块</param>
        /// <returns>光标所在位置的偏移位置</returns>
        public static int CheckLastPosition(Block block)
        {
            // Returns 4 when block is a List and 2 otherwise, including when block is null.
            int step = 2;
            if (block != null && block is List)
            {
                step = 4;
            }
            return step;
        }

      

        /// <summary>
        /// 检查改变的属性是否是基础属性
        /// </summary>
        /// <param name="richTextBox">RichTextBox全文本</param>
        /// <param name="PropertyName">字体属性</param>
        /// <param name="BaseValue">字体值</param>
        /// <returns>true为改变了 false为没改变</returns>
        public static bool IsChangeProperty(System.Windows.Controls.RichTextBox richTextBox, string PropertyName, string BaseValue)
        {
            TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            // The document is saved as XAML and split on the text PropertyName followed by =", so
            // each piece after the first starts with one attribute value. Piece 0 is the text
            // before the first match, which is why i starts at 1.
            string xaml = XamlWriter.Save(richTextBox.Document);
            string[] newAlign = xaml.Split(new string[] { PropertyName + "=\"" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i < newAlign.Count(); i++)
            {
                // Each value is cut at its closing quote and then at its first dot, so fractional
                // values compare by their whole part. Example: PropertyName FontSize, BaseValue 16
                // and values 16 and 18.5 compare 16, then 18, and the second returns true. With no
                // attribute of that name the loop never runs and the result is false.
                if (newAlign[i].Substring(0, newAlign[i].IndexOf('"')).Split('.')[0] != BaseValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 替换第一次所匹配到的字符
        /// </summary>
        /// <param name="oldStr">老数据</param>
        /// <param name="repStr">新数据</param>
        /// <returns>返回替换后的字符串</returns>
        public static string ReplaceFirstStr(string oldStr, string repStr)
        {
            // repStr is used as a regular expression pattern, not as literal text, and its first
            // match in oldStr is replaced with an empty string, that is, removed. Example: oldStr
            // a.b.c with repStr . removes the first character and gives .b.c, because an unescaped
            // dot matches any character.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(repStr);
            return regex.Replace(oldStr, "", 1);
        }

        /// <summary>
        /// 统计最大字体
        /// </summary>
        /// <param name="documentXml">XAML</param>
        /// <param name="fontSize">当前设置的最大字号</param>
        /// <returns>返回最大字号</returns>
        public static int CalMaxFontSize(string documentXml, int fontSize)
        {
            // The loop keeps the largest FontSize attribute found in the XAML. The fontSize
            // argument is returned only when no value parses. An empty attribute value is skipped
            // by the IndexOf check.
            string[] strSizes = documentXml.Split(new string[] { "FontSize=\"" }, StringSplitOptions.RemoveEmptyEntries);
            string strSize = string.Empty;
            int newFontSize = fontSize;
            if (strSizes.Count() > 1)
            {
                int parsedSize = 0;
                bool found = false;
                // Example: fontSize 14 with XAML holding FontSize="12" and then FontSize="20.5".
                // The first parsed value, 12, replaces 14 outright because found is still false;
                // then 20, the part before the dot, wins through Math.Max, so 20 is returned.
                for (int i = 1; i < strSizes.Count(); i++)
                {
                    strSize = strSizes[i];
                    if (strSize.IndexOf('"') != 0)
                    {
                        if (int.TryParse(strSize.Substring(0, strSize.IndexOf('"')).Split('.')[0], out parsedSize))
                        {
                            newFontSize = found ? Math.Max(newFontSize, parsedSize) : parsedSize;
                            found = true;
                        }
                    }
                }
            }
            return newFontSize;
        }

        /// <summary>
        /// 计算RichTextBox的高度
        /// </summary>
        /// <param name="richTextBox">RichTextBox</param>
        /// <returns>RichTextBox的高度</returns>
        public static double CalRichTextBoxHeight(System.Windows.Controls.RichTextBox richTextBox)
        {
            // topRect starts as the rectangle of the tallest character on the first line of the
            // first block, and bottomRect as the rectangle of the last character before the
            // document end. The height is the vertical distance between them, refined below.
            TextPointer textPointer = richTextBox.Document.ContentStart;
            Rect topRect = GetMaxFontSizeRect(richTextBox.Document.Blocks.FirstBlock, textPointer);
            Rect bottomRect = richTextBox.Document.ContentEnd.GetCharacterRect(LogicalDirection.Backward);
            // newRect serves as the scan cursor in both loops below.
            Rect newRect = topRect;
            double height = 0;
            //过滤列表中首字与第一行首字重合情况
            if (bottomRect.Y < topRect.Y)
            {
                height = topRect.Bottom - bottomRect.Top;
            }
            else
            {
                //过滤列表中首字与第一行首字重合情况
                Block firstBlock = richTextBox.Document.Blocks.FirstBlock;
                Block lastBlock = richTextBox.Document.Blocks.LastBlock;
                if (firstBlock != null)
                {
                    TextRange range = new TextRange(firstBlock.ElementStart, firstBlock.ElementEnd);
                    var result = range.GetPropertyValue(Inline.BaselineAlignmentProperty);
                    // TextRange.GetPropertyValue returns DependencyProperty.UnsetValue when the
                    // runs in the range disagree on BaselineAlignment. So the upward scan runs
                    // only for a first block that mixes baseline text with raised or lowered runs.
                    if (result.Equals(DependencyProperty.UnsetValue))
                    {
                        int richTextBoxLength = richTextBox.Document.ContentStart.GetOffsetToPosition(firstBlock.ElementEnd);
                        // Walks forward one offset at a time through the first block and keeps the
                        // highest character rectangle (smallest Y). It stops at the first
                        // character that sits lower than the highest one found so far.
                        for (int i = 1; i < richTextBoxLength; i++)
                        {
                            TextPointer secondPointer = richTextBox.Document.ContentStart.GetPositionAtOffset(i);
                            // An offset beyond the document end gives a null pointer, and that
                            // step is skipped.
                            if (secondPointer != null)
                            {
                                newRect = secondPointer.GetCharacterRect(LogicalDirection.Forward);
                                if (newRect.Y > topRect.Y)
                                {
                                    break;
                                }
                                if (newRect.Y < topRect.Y)
                                {
                                    topRect = newRect;
                                }
                            }
                        }
                    }
                }
                if (lastBlock != null)
                {
                    TextRange range = new TextRange(lastBlock.ElementStart, lastBlock.ElementEnd);
                    var result = range.GetPropertyValue(Inline.BaselineAlignmentProperty);
                    //过滤上下标
                    if (result.Equals(DependencyProperty.UnsetValue))
                    {
                        int blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(lastBlock.ElementStart);
                        int blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(lastBlock.ElementEnd);
                        // Walks backward from the last block's end. It stops once a character lies
                        // wholly above the current bottom line (its Bottom above bottomRect.Top),
                        // and it takes the first character whose bottom reaches lower.
                        for (int i = blockEnd; i > blockStart; i--)
                        {
                            TextPointer secondPointer = richTextBox.Document.ContentStart.GetPositionAtOffset(i);
                            if (secondPointer != null)
                            {
                                newRect = secondPointer.GetCharacterRect(LogicalDirection.Forward);
                                if (newRect.Bottom < bottomRect.Top)
                                {
                                    break;
                                }
                                // Bottoms are compared by the digits before the dot in their text
                                // form, so 30.2 and 30.9 count as equal. Only a larger
                                // whole-number bottom, which is lower on screen, replaces
                                // bottomRect.
                                if (int.Parse(newRect.Bottom.ToString().Split('.')[0]) > int.Parse(bottomRect.Bottom.ToString().Split('.')[0]))
                                {
                                    bottomRect = newRect;
                                    break;
                                }
                            }
                        }
                    }
                }
                height =  bottomRect.Bottom - topRect.Top;
            }

            // A zero or negative span falls back to the control's current Height.
            if (height <= 0)
            {
                return richTextBox.Height;
            }

            // Spans taller than GlobalConfig.DESIGNERCANVASHEIGHT are capped at that value and get
            // no padding.
            if (height > GlobalConfig.DESIGNERCANVASHEIGHT)
            {
                return GlobalConfig.DESIGNERCANVASHEIGHT;
            }

            // Half the last character's rectangle height is added as bottom padding. Example: a
            // span of 80 with a last rectangle 20 high gives paddedHeight 90.
            double bottomHeight = bottomRect.Height / 2;
            var paddedHeight= height + bottomHeight;
            if (paddedHeight<= 0)
            {
                return richTextBox.Height;
            }
            // lastLineSpacing starts as the text 2 and is replaced by the text of the last block's
            // LineHeight whenever a block exists.
            string lastLineSpacing = "2";
            if (richTextBox.Document.Blocks.LastOrDefault() != null)
            {
                lastLineSpacing = richTextBox.Document.Blocks.LastOrDefault()?.GetValue(Block.LineHeightProperty).ToString();
            }
            
            // The last block's LineHeight is scaled by 0.7 and at least 2 is added. For a paddedHeight of
            // 100 and a LineHeight of 20, this gives 100 + 14 = 114. A LineHeight of NaN is
            // treated as 0, so only the minimum of 2 is added.
            double lineSpacingValue = double.Parse(lastLineSpacing);
            if (double.IsNaN(lineSpacingValue))
            {
                lineSpacingValue = 0;
            }
            // The int cast truncates the sum, so 114.9 becomes 114.
            return (int)(paddedHeight + Math.Max(2, lineSpacingValue *0.7));

        }
        
        /// <summary>
        /// 获取当前Block中最大字体的矩形信息
        /// </summary>
        /// <param name="block">Block块</param>
        /// <param name="startPointer">文本块起始位置</param>
        /// <returns>Rect信息</returns>
        private static Rect GetMaxFontSizeRect(object block, TextPointer startPointer)
        {
            // Only the first Paragraph of a List's first ListItem, or a bare Paragraph, is
            // measured. Any other block, or null, returns the default Rect, which has zero
            // position and size.
            Rect newRect = new Rect();
            
            if (block is List)
            {
                var firstPragraph = (block as List).ListItems.FirstListItem.Blocks.FirstBlock;
                var para = firstPragraph as Paragraph;
                if (para != null)
                {
                    InlineCollection inlines = para.Inlines;
                    newRect = CalMaxFontSizeRect(inlines, startPointer);
                }
            }
            else
            {
                var para = block as Paragraph;
                if (para != null)
                {
                    InlineCollection inlines = para.Inlines;
                    newRect = CalMaxFontSizeRect(inlines, startPointer);
                }
            }
            return newRect;
        }

        /// <summary>
        /// 获取当前Block中最大字体的矩形信息
        /// </summary>
        /// <param name="inlines">行内集合</param>
        /// <param name="startPointer">行内起始位置</param>
        /// <returns>Rect信息</returns>
        private static Rect CalMaxFontSizeRect(InlineCollection inlines, TextPointer startPointer)
        {
            // The fallback is the rectangle at startPointer, returned when the paragraph has no
            // inlines or only one.
            Rect bottomRect = startPointer.GetCharacterRect(LogicalDirection.Forward);
            if (inlines.FirstInline != null)
            {
                Rect firstRect = new Rect();
                Rect newRect = new Rect();
                TextPointer firstPointer = startPointer;
                TextPointer secondPointer = startPointer;
                //第一个字符下标
                firstRect = inlines.FirstInline.ElementStart.GetCharacterRect(LogicalDirection.Forward);
                firstPointer = inlines.FirstInline.ElementStart;
                //第一个标记的开始下标
                int firstTagStart = startPointer.GetOffsetToPosition(inlines.FirstInline.ElementStart);
                //第一个标记的结束位置
                int firstTagEnd = startPointer.GetOffsetToPosition(inlines.FirstInline.ElementEnd);
                //最后一个标记的结束位置
                int lastTagEnd = startPointer.GetOffsetToPosition(inlines.LastInline.ElementEnd);


                // With a single inline the first and last element ends coincide, and the scan is
                // skipped.
                if (firstTagEnd != lastTagEnd)
                {
                    // Offsets are measured from startPointer but applied from the first inline's
                    // start. The walk stops when a character's X equals the first character's X.
                    for (int i = firstTagStart + 1; i < lastTagEnd; i++)
                    {
                        secondPointer = firstPointer.GetPositionAtOffset(i);
                        newRect = secondPointer.GetCharacterRect(LogicalDirection.Forward);
                        if (firstRect.X == newRect.X)
                        {
                            break;
                        }
                        // Heights are rounded to whole units and compared with the first
                        // character's height, not with the previous pick. So bottomRect ends as
                        // the last character in the scanned stretch that is taller than the first
                        // one.
                        if (Math.Round(firstRect.Height, 0) < Math.Round(newRect.Height, 0))
                        {
                            bottomRect = newRect;
                        }
                    }
                }
            }
            return bottomRect;
        }
        /// <summary>
        /// 计算RichTextBox的宽度
        /// </summary>
        /// <param name="richTextBox">RichTextBox</param>
        /// <returns>RichTextBox的宽度</returns>
        public static double CalRichTextBoxWidth(System.Windows.Controls.RichTextBox richTextBox, double itemWidth)
        {
            var blocks = richTextBox.Document.Blocks.ToList();
            double width = 0;
            double caculateWidth = 0;
            // Each top-level block is measured from the rectangles at its content start and end.
            // The widest block judged to sit on one line sets the result, and any block judged to
            // wrap makes the result itemWidth and ends the loop. An empty document returns 0.
            foreach (var block in richTextBox.Document.Blocks.ToList())
            {
                var startPosition = block.ContentStart.GetCharacterRect(LogicalDirection.Backward);
                var endPosition = block.ContentEnd.GetCharacterRect(LogicalDirection.Backward);
                // Heights equal within 0.1 and Y equal within 0.1 mean the start and end share one
                // line; equal heights with different Y count as wrapped text.
                if (Math.Abs(endPosition.Height - startPosition.Height) <= 0.1)//同一行
                {
                    if (Math.Abs(startPosition.Y - endPosition.Y) <= 0.1)//在同一列
                    {
                        // Example: a start X of 10 and an end X of 110 give 100, plus
                        // GlobalConfig.ITMEPADDINGLEFT when the block is a List.
                        caculateWidth = endPosition.X - startPosition.X;
                        if (block is List)
                        {
                            caculateWidth += GlobalConfig.ITMEPADDINGLEFT;
                        }
                        width = Math.Max(caculateWidth, width);
                    } 
                    else
                    {
                        width = itemWidth;
                        break;
                    }
                }
                else if (Math.Abs(Math.Round(startPosition.Y - endPosition.Y)) < Math.Round(startPosition.Height))//跨行但是，最后一行字符高度小于第一行,且所有的行Y坐标差不多
                {
                    caculateWidth = endPosition.X - startPosition.X;
                    if (block is List)
                    {
                        caculateWidth += GlobalConfig.ITMEPADDINGLEFT;
                    }
                    width = Math.Max(caculateWidth, width);
                }
                else  //跨行不在同一列，min为画布的坐标
                {
                    width = itemWidth;
                    break;
                }
            }
            return width;
        }

        /// <summary>
        /// 获取宽度
        /// </summary>
        /// <param name="text">文本内容</param>
        /// <param name="fontSize">字体大小</param>
        /// <param name="fontFamily">字体名称</param>
        /// <returns>宽度</returns>
        public static double MeasureTextWidth(string text, double fontSize, string fontFamily)
        {
            // The comparison catches the text that DependencyProperty.UnsetValue gives from
            // ToString and puts a fixed default font in its place.
            string fontName = fontFamily.ToString();
            if (fontName == "{DependencyProperty.UnsetValue}")
            {
                fontName = "宋体";
            }
            // Measured with invariant culture, left-to-right flow and a Typeface built from the
            // font name only. Trailing spaces are included, so ab followed by two spaces measures
            // wider than ab.
            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture,
                                                  System.Windows.FlowDirection.LeftToRight,
                                                  new Typeface(fontName),
                                                  fontSize, Brushes.Black);
            return formattedText.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// 设置光标大小
        /// </summary>
        /// <param name="rtb">富文本</param>
        /// <param name="scale">缩放比例</param>
        /// <returns>光标缩放</returns>
        public static bool SetControlScale(System.Windows.Controls.RichTextBox rtb, double scale)
        {
            // A zero scale returns false before any work, since 1 / scale would be infinite.
            if (scale == 0)
            {
                return false;
            }
            // The selection's non-public UpdateCaretAndHighlight method is invoked through
            // reflection before its CaretElement adorner and that adorner's _caretElement field
            // are read. A null adorner or caret returns false and leaves the caret untouched.
            rtb.Selection.GetType().GetMethod("System.Windows.Documents.ITextSelection.UpdateCaretAndHighlight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(rtb.Selection, null);
            var property = rtb.Selection.GetType().GetProperty("CaretElement", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var adorner = property.GetValue(rtb.Selection, null);
            if (adorner == null)
            {
                return false;
            }
            var field = adorner.GetType().GetField("_caretElement", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var caret = field.GetValue(adorner) as System.Windows.UIElement;
            if (caret == null)
            {
                return false;
            }
            // The caret is scaled horizontally by 1 / scale and left unchanged vertically; with
            // scale 2 it is drawn at half width.
            var angularEcholon = new ScaleTransform(1 / scale, 1);
            caret.RenderTransform = angularEcholon;
            return true;
        }


        /// <summary>
        /// 计算上下标Run的FontSize
        /// </summary>
        /// <param name="fontSize"></param>
        public static void ChangeRunBaseAlignment(RichTextBox richTextBox, TextRange range, int fontSize)
        {
            try
            {
                // The range is turned into document offsets once, before any run is resized.
                // Top-level Paragraphs are visited directly, and a List adds only the blocks of
                // its first ListItem.
                int rangeStart = richTextBox.Document.ContentStart.GetOffsetToPosition(range.Start);
                int rangeEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(range.End);
                foreach (Block block in richTextBox.Document.Blocks)
                {
                    if (block is List)
                    {
                        BlockCollection textItems = (block as List).ListItems.FirstListItem.Blocks;
                        foreach (var item in textItems)
                        {
                            ChangeRunBaseAlignmentValue(richTextBox, item, fontSize, rangeStart, rangeEnd);
                        }
                    }
                    else
                    {
                        ChangeRunBaseAlignmentValue(richTextBox, block, fontSize, rangeStart, rangeEnd);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failure part-way leaves the runs
                // already resized as they are.
                Logger.Log.Error("计算Run的FontSize报错" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// 计算上下标Run的FontSize
        /// </summary>
        /// <param name="richTextBox">富文本</param>
        /// <param name="block">段落</param>
        /// <param name="fontSize">默认字号</param>
        private static void ChangeRunBaseAlignmentValue(RichTextBox richTextBox, Block block , int fontSize,int rangeStart,int rangeEnd)
        {
            int blockStart = 0;
            int blockEnd = 0;
            BaselineAlignment defaultBaselineAlignment = BaselineAlignment.Baseline;
            Paragraph para = block as Paragraph;

            // Blocks that are not Paragraphs are ignored.
            if (para != null)
            {
                foreach (Inline item in para.Inlines)
                {
                    defaultBaselineAlignment = (BaselineAlignment)item.GetValue(Inline.BaselineAlignmentProperty);
                    // Only runs with an alignment other than Baseline, such as Superscript or
                    // Subscript, whose content lies wholly inside the range, are resized.
                    if (defaultBaselineAlignment != BaselineAlignment.Baseline)
                    {
                        blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(item.ContentStart);
                        blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(item.ContentEnd);
                        if (blockStart >= rangeStart && blockEnd <= rangeEnd)
                        {
                            // fontSize / 2 is integer division, so 15 gives 7 and 16 gives 8;
                            // splitting the integer's text on a dot leaves it unchanged.
                            item.FontSize = int.Parse((fontSize/2).ToString().Split('.')[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置文本块的项目符号和编号
        /// </summary>
        /// <param name="selectBlock">选中文本块</param>
        /// <param name="markerStyle">项目符号和编号类型</param>
        public static void SetTextSymbleBase(RichTextBox richTextBox, List<Block> selectBlock, TextMarkerStyle markerStyle, int baseIndex = 0)
        {
            // Each non-null block first becomes the editor's selection, because the editing
            // commands SetTextSymble may run act on the selection. The block is then numbered i +
            // baseIndex + 1; for example, baseIndex 2 gives the first block StartIndex 3 and the
            // second 4. The selection is left on the last block processed.
            for (int i = 0; i < selectBlock.Count; i++)
            {
                var block = selectBlock.ToList()[i];
                if (block != null)
                {
                    richTextBox.Selection.Select(selectBlock[i].ContentStart, selectBlock[i].ContentEnd);
                    SetTextSymble(block, markerStyle, i + baseIndex + 1);
                }
            }
        }

        /// <summary>
        /// 设置文本块的项目符号和编号
        /// </summary>
        /// <param name="block">文本块</param>
        /// <param name="markerStyle">项目符号和编号类型</param>
        /// <param name="index">起始顺序号</param>
        public static void SetTextSymble(Block block, TextMarkerStyle markerStyle, int index)
        {
            Paragraph startParagraph = null;
            Paragraph endParagraph = null;
            List<Block> blockItems = null;
            List list = null;
            TextRange textRange = null;
            // For a List, both paragraphs come from the first block of its first ListItem, so only
            // that item drives the restyling.
            if (block is List)
            {
                blockItems = (block as List).ListItems.ToList()[0].Blocks.ToList();
                startParagraph = blockItems[0].ContentStart.Paragraph;
                endParagraph = blockItems[0].ContentEnd.Paragraph;
            }
            else
            {
                startParagraph = block.ContentStart.Paragraph;
                endParagraph = block.ContentEnd.Paragraph;

                // A plain paragraph gets a bulleted list through ToggleBullets, raised on the
                // block. If the paragraph still has no ListItem parent afterwards, the checks
                // below leave everything unchanged.
                if (!(startParagraph.Parent is ListItem))
                {
                    EditingCommands.ToggleBullets.Execute(null, block);
                }
            }
            // Changes are made only when the start and end paragraphs sit in items of the same
            // List.
            if (startParagraph != null && endParagraph != null && startParagraph.Parent is ListItem && endParagraph.Parent is ListItem &&
                ReferenceEquals(((ListItem)startParagraph.Parent).List, ((ListItem)endParagraph.Parent).List))
            {
                if (markerStyle == TextMarkerStyle.None)
                {
                    // TextMarkerStyle.None removes the list marking instead of setting a style.
                    CleareTextSymble(startParagraph);
                }
                else
                {
                    list = ((ListItem)startParagraph.Parent).List;
                    list.MarkerStyle = markerStyle;
                    list.StartIndex = index;
                    // The formatting of the character between offsets 1 and 2 past the paragraph's
                    // content start is copied to the List, so the marker takes on the font size,
                    // family, weight and style of the paragraph's opening text.
                    textRange = new TextRange(startParagraph.ContentStart.GetPositionAtOffset(1, LogicalDirection.Forward), startParagraph.ContentStart.GetPositionAtOffset(2, LogicalDirection.Forward));
                    if (textRange != null)
                    {
                        list.FontSize = double.Parse(textRange.GetPropertyValue(TextElement.FontSizeProperty).ToString());
                        list.FontFamily = (FontFamily) textRange.GetPropertyValue(TextElement.FontFamilyProperty);
                        list.FontWeight = (FontWeight) textRange.GetPropertyValue(TextElement.FontWeightProperty);
                        list.FontStyle = (FontStyle) textRange.GetPropertyValue(TextElement.FontStyleProperty);
                        // Foreground is copied only when that range's text, split on a tab, has a
                        // non-empty second part; otherwise the List keeps its current Foreground.
                        var texts = textRange.Text.Split(Convert.ToChar("\t"));
                        if (texts.Count() > 1 && !string.IsNullOrEmpty(texts[1]))
                        {
                            list.Foreground = new SolidColorBrush(Utils.ToColor(textRange.GetPropertyValue(TextElement.ForegroundProperty).ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 去掉段落前面的项目符号和编号
        /// </summary>
        /// <param name="startParagraph">文本段</param>
        private static void CleareTextSymble(Paragraph startParagraph)
        {
            // FontSize is saved first and written back after the toggle. The toggle for the
            // current marker family runs on the paragraph: bullets for Disc, Circle, Square and
            // Box, numbering for the Roman, Latin and Decimal styles. None matches no case, so
            // nothing happens for it. Errors are logged, not rethrown.
            double fontSize = startParagraph.FontSize;
            switch (((ListItem)startParagraph.Parent).List.MarkerStyle)
            {
                case TextMarkerStyle.Disc:
                case TextMarkerStyle.Circle:
                case TextMarkerStyle.Square:
                case TextMarkerStyle.Box:
                    try
                    {
                        EditingCommands.ToggleBullets.Execute(null, startParagraph);
                        startParagraph.FontSize = fontSize;
                    }
                    catch (Exception e)
                    {
                        Logger.Log.Error("项目符号转换报错:" + e.Message.ToString());
                    }

                    break;
                case TextMarkerStyle.LowerRoman:
                case TextMarkerStyle.UpperRoman:
                case TextMarkerStyle.LowerLatin:
                case TextMarkerStyle.UpperLatin:
                case TextMarkerStyle.Decimal:
                    try
                    {
                        EditingCommands.ToggleNumbering.Execute(null, startParagraph);
                        startParagraph.FontSize = fontSize;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("项目符号转换报错:" + ex.Message.ToString());
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets every ref argument, then finds the top-level block whose offset range holds the
        /// caret. On a match, currentBlock is that block, selectBlock holds only it, and
        /// currentIndex is its zero-based position plus one, which is also the index of the block
        /// after it. blockStart and blockEnd end as the matched block's offsets, or as the last
        /// block's offsets when nothing matches; nextBlock is only emptied.
        /// </summary>
        public static void GetCurrentBlock(System.Windows.Controls.RichTextBox richTextBox, ref Block currentBlock, ref int currentIndex, ref List<Block> selectBlock, ref List<Block> nextBlock, ref int blockStart, ref int blockEnd)
        {
            blockStart = 0;
            blockEnd = 0;
            currentBlock = null;
            currentIndex = 0;
            nextBlock = new List<Block>();
            selectBlock = new List<Block>();
            Block orderedBlock = null;
            BlockCollection blocksItems = richTextBox.Document.Blocks;
            int caretStart = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.CaretPosition);
            //遍历所有文本块，如果文本块的位置超出选中位置，则记录下文本块
            for (var i = 0; i < blocksItems.ToList().Count; i++)
            {
                orderedBlock = blocksItems.ToList()[i];

                //段落块在全部文本中的开始和结束位置
                blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(orderedBlock.ContentStart);
                blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(orderedBlock.ContentEnd);

                if (caretStart >= blockStart && caretStart <= blockEnd)
                {
                    currentBlock = orderedBlock;
                    selectBlock.Add(currentBlock);
                    currentIndex = i + 1;
                    break;
                }
            }
        }
        /// <summary>
        /// 获取当前文本块
        /// </summary>
        /// <param name="richTextBox"></param>
        public static void GetCurrentBlock(System.Windows.Controls.RichTextBox richTextBox, ref Block currentBlock, ref int currentIndex, ref Block nextSingleBlock,int carposition = -1)
        {
            // Same caret search as the overload above, except that a carposition of 0 or more
            // replaces the caret offset. nextSingleBlock gets the block right after the match; it
            // stays null when the match is the last block or nothing matches.
            currentBlock = null;
            currentIndex = 0;
            nextSingleBlock = null;
            Block orderedBlock = null;
            BlockCollection blocksItems = richTextBox.Document.Blocks;
            if (carposition <= -1)
            {
                carposition = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.CaretPosition);
            }
            //遍历所有文本块，如果文本块的位置超出选中位置，则记录下文本块
            for (var i = 0; i < blocksItems.ToList().Count; i++)
            {
                orderedBlock = blocksItems.ToList()[i];

                //段落块在全部文本中的开始和结束位置
                int blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(orderedBlock.ContentStart);
                int blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(orderedBlock.ContentEnd);

                if (carposition >= blockStart && carposition <= blockEnd)
                {
                    currentBlock = orderedBlock;
                    currentIndex = i + 1;
                    if (i + 1 < blocksItems.ToList().Count)
                    {
                        nextSingleBlock = blocksItems.ToList()[i + 1];
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 获取当前文本块
        /// </summary>
        /// <param name="richTextBox"></param>
        public static void GetCurrentBlock(System.Windows.Controls.RichTextBox richTextBox,ref TextMarkerStyle lastStyle,ref int lastIndex)
        {
            // Reports the MarkerStyle and StartIndex of the block after the caret's block when
            // that block is a List. Otherwise, including when the caret is in the last block or in
            // no block, the results stay None and 0.
            lastStyle = TextMarkerStyle.None;
            lastIndex = 0;
            Block orderedBlock = null;
            BlockCollection blocksItems = richTextBox.Document.Blocks;
            int caretStart = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.CaretPosition);
            //遍历所有文本块，如果文本块的位置超出选中位置，则记录下文本块
            for (var i = 0; i < blocksItems.ToList().Count; i++)
            {
                orderedBlock = blocksItems.ToList()[i];

                //段落块在全部文本中的开始和结束位置
                int blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(orderedBlock.ContentStart);
                int blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(orderedBlock.ContentEnd);

                if (caretStart >= blockStart && caretStart <= blockEnd && 
                    i + 1 < blocksItems.ToList().Count)
                {
                    if (!(blocksItems.ToList()[i + 1] is List))
                    {
                        break;
                    }
                    lastStyle = (blocksItems.ToList()[i + 1] as List).MarkerStyle;
                    lastIndex = (blocksItems.ToList()[i + 1] as List).StartIndex;
                    break;
                }
            }
        }

        /// <summary>
        /// 刷新自动编号的block样式
        /// </summary>
        /// <returns>刷新号的block样式</returns>
        public static void RefreashListMarkerStyle(System.Windows.Controls.RichTextBox richTextBox, ref bool AutoRefreashMarkerStyle, bool IsBackKey = false,TextMarkerStyle lastStyle = TextMarkerStyle.None, int lastIndex = 0)
        {
            // AutoRefreashMarkerStyle is set to false on every call.
            AutoRefreashMarkerStyle = false;
            List<Block> selectBlock = new List<Block>();
            List<Block> nextBlock = new List<Block>();
            Block orderedBlock = null;

            int blockStart = 0;
            int blockEnd = 0;
            //全文本块        
            BlockCollection blocksItems = richTextBox.Document.Blocks;

            var blockMarkerStyle = TextMarkerStyle.None;
            Block currentBlock = null;
            Block nextSingleBlock = null;
            int currentIndex = 0;
            int orderStartIndex = 0;
            // The caret offset is saved before any List is changed, so the back-key path can look
            // up the block GlobalConfig.BACKBLOCK offsets earlier.
            int caretPosition = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.CaretPosition);
            GetCurrentBlock(richTextBox, ref currentBlock, ref currentIndex, ref selectBlock, ref nextBlock, ref blockStart, ref blockEnd);
            int startIndex = 1;
            if (currentBlock != null)
            {
                if (currentBlock is List)
                {
                    blockMarkerStyle = (currentBlock as List).MarkerStyle;
                    // A caret List with more than one ListItem has its marking removed and then
                    // reapplied block by block, counting from orderStartIndex. startIndex becomes
                    // the number of the List's last item; for example, StartIndex 3 with 2 items
                    // gives 4.
                    if ((currentBlock as List).ListItems.Count > 1)
                    {
                        orderStartIndex = (currentBlock as List).StartIndex;
                        startIndex = (currentBlock as List).StartIndex + (currentBlock as List).ListItems.Count - 1;
                        SetTextSymbleBase(richTextBox, selectBlock, TextMarkerStyle.None, 0);
                        if (IsBackKey)
                        {
                            // Back-key path: the block at the saved caret offset minus
                            // GlobalConfig.BACKBLOCK is numbered orderStartIndex, and the block
                            // after it orderStartIndex + 1, both in the saved style.
                            GetCurrentBlock(richTextBox, ref currentBlock, ref currentIndex, ref nextSingleBlock, caretPosition - GlobalConfig.BACKBLOCK);
                            selectBlock.Clear();
                            selectBlock.Add(currentBlock);
                            SetTextSymbleBase(richTextBox, selectBlock, blockMarkerStyle, orderStartIndex - 1);
                            selectBlock.Clear();
                            selectBlock.Add(nextSingleBlock);
                            SetTextSymbleBase(richTextBox, selectBlock, blockMarkerStyle, orderStartIndex);
                            // The caret block is then found again. When lastStyle is not None,
                            // lastIndex is not 0, and lastStyle differs from the saved style, the
                            // caret block takes lastStyle and lastIndex.
                            GetCurrentBlock(richTextBox, ref currentBlock, ref currentIndex, ref nextSingleBlock, -1);
                            if (currentBlock != null && lastStyle != TextMarkerStyle.None && lastIndex != 0)
                            {
                                if (lastStyle != blockMarkerStyle)
                                {
                                    (currentBlock as List).MarkerStyle = lastStyle;
                                    (currentBlock as List).StartIndex = lastIndex;
                                }
                            }
                        }
                        else
                        {
                            // Other path: the range end is pulled back by GlobalConfig.BACKBLOCK,
                            // the blocks in that range are numbered from orderStartIndex, and
                            // currentIndex moves one further, so the renumbering below starts one
                            // block later.
                            blockEnd = blockEnd - GlobalConfig.BACKBLOCK;
                            selectBlock = GetSelectBlock(richTextBox, blocksItems, blockStart, blockEnd, out nextBlock);
                            SetTextSymbleBase(richTextBox, selectBlock, blockMarkerStyle, orderStartIndex - 1);
                            blocksItems = richTextBox.Document.Blocks;
                            currentIndex = currentIndex + 1;   
                        }
                    }
                    else
                    {
                        startIndex = (currentBlock as List).StartIndex;
                    }
                    //循环遍历并设置索引类型编号格式与上一个相同
                    for (int i = currentIndex; i < blocksItems.ToList().Count; i++)
                    {
                        orderedBlock = blocksItems.ToList()[i];

                        if (orderedBlock is List && (orderedBlock as List).MarkerStyle.ToString() == blockMarkerStyle.ToString())
                        {
                            (orderedBlock as List).StartIndex = startIndex + 1;
                            startIndex = startIndex + 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Caret in a non-list block: the walk starts at the block after it, with
                    // startIndex 1. Example: a paragraph followed by three Decimal Lists numbers
                    // them 1, 2 and 3, with the middle one set twice to 2.
                    var selectMarkerStyle = TextMarkerStyle.None;
                    for (int i = currentIndex, iindex = 1; i < blocksItems.ToList().Count; i++, iindex++)
                    {
                        orderedBlock = blocksItems.ToList()[i];
                        // A List followed by a List of the same style numbers both and carries on.
                        // A List matching the style of the run so far takes startIndex and ends
                        // the walk. Any other List restarts at 1 and ends it. A List with no List
                        // after it takes startIndex and ends it.
                        if ((i + 1) < blocksItems.ToList().Count && blocksItems.ToList()[i+1] is List)
                        {
                            Block nextBlocks = blocksItems.ToList()[i + 1];
                            if (orderedBlock is List && (orderedBlock as List).MarkerStyle.ToString() == (nextBlocks as List).MarkerStyle.ToString())
                            {
                                (orderedBlock as List).StartIndex = startIndex;
                                (nextBlocks as List).StartIndex = startIndex + 1;
                                selectMarkerStyle = (orderedBlock as List).MarkerStyle;
                                startIndex = startIndex + 1;
                            }
                            else if (orderedBlock is List && (orderedBlock as List).MarkerStyle.ToString() == selectMarkerStyle.ToString())
                            {
                                (orderedBlock as List).StartIndex = startIndex;
                                break;
                            }
                            else if (orderedBlock is List)
                            {
                                (orderedBlock as List).StartIndex = 1;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (orderedBlock is List)
                            {
                            (orderedBlock as List).StartIndex = startIndex;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 刷新自动计算编号格式
        /// </summary>
        /// <param name="richTextBox"></param>
        public static void RefreashSelectList(RichTextBox richTextBox)
        {
            if (richTextBox == null)
            {
                return;
            }
            int blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Selection.Start);
            int blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Selection.End);

            //如果光标位置不变
            if (blockStart == blockEnd)
            {
                blockStart = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Document.ContentStart);
                blockEnd = richTextBox.Document.ContentStart.GetOffsetToPosition(richTextBox.Document.ContentEnd);
            }

            //全文本块        
            BlockCollection blocksItems = richTextBox.Document.Blocks;

            List<Block> selectBlock = new List<Block>();
            List<Block> nextBlock = new List<Block>();

            selectBlock = GetSelectBlock(richTextBox, blocksItems, blockStart, blockEnd, out nextBlock);

            SetListStyle(selectBlock);
        }

        private static void SetListStyle(List<Block> selectBlock)
        {
            List list = null;
            TextRange textRange = null;
            // For each List in the selection, the first paragraph of its first ListItem supplies
            // the font size, family, weight, style and foreground of its opening character, and
            // these are set on the List. Unlike SetTextSymble, Foreground is copied without the
            // tab check. Blocks that are not Lists are skipped.
            foreach (var item in selectBlock)
            {
                if (item is List)
                {
                    var blockItems = (item as List).ListItems.ToList()[0].Blocks.ToList();
                    var startParagraph = blockItems[0].ContentStart.Paragraph;
                    var endParagraph = blockItems[0].ContentEnd.Paragraph;
                    list = ((ListItem)startParagraph.Parent).List;

                    textRange = new TextRange(startParagraph.ContentStart.GetPositionAtOffset(1, LogicalDirection.Forward), startParagraph.ContentStart.GetPositionAtOffset(2, LogicalDirection.Forward));
                    if (textRange != null)
                    {
                        list.FontSize = double.Parse(textRange.GetPropertyValue(TextElement.FontSizeProperty).ToString());
                        list.FontFamily = (FontFamily)textRange.GetPropertyValue(TextElement.FontFamilyProperty);
                        list.FontWeight = (FontWeight)textRange.GetPropertyValue(TextElement.FontWeightProperty);
                        list.FontStyle = (FontStyle)textRange.GetPropertyValue(TextElement.FontStyleProperty);
                        list.Foreground = new SolidColorBrush(Utils.ToColor(textRange.GetPropertyValue(TextElement.ForegroundProperty).ToString()));
                    }
                }
            }
        }
    }
}
