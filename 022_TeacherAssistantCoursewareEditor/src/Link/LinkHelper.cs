/*
 * Adds, removes and queries hyperlinks in a WPF RichTextBox by storing a serialized LinkInfo
 * string in the Tag of each Run that carries a link, with the URL as its tooltip. InsertLink and
 * CancelLink first fix a target range in the shared SelectRange field, then wrap its edges in
 * temporary spans so the edges fall between inlines. They then walk every paragraph to tag or
 * untag the Runs that overlap the range, and finally remove the spans. The query methods only read
 * Tags, and OpenBrowser launches the registered http handler for a URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Link
{
    public class LinkHelper
    {
        /// <summary>
        /// Placeholder text put into the temporary edge spans; removing the spans removes it again.
        /// </summary>
        public const string SpanString = "|";
        /// <summary>
        /// Field separator written by LinkInfo.ToString; ConvertLink splits on a literal "|", so
        /// the two must stay equal for tags to parse back.
        /// </summary>
        public const string SepString = "|";
        RichTextBox Rich;
        /// <summary>
        /// Set by InsertLink or GetRichTextBox and read by AddUrl and ClearLink, so it must be
        /// assigned before those helpers run; it keeps its value between calls.
        /// </summary>
        TextRange SelectRange;
        public LinkHelper(RichTextBox rich)
        {
            Rich = rich;
        }

        /// <summary>
        /// Parses a Tag string of the form kind|color|underline|url. The split stops at four
        /// fields, so a URL containing "|" comes back whole: "url|#FF0000FF|True|a|b" gives IsPage
        /// false, a blue brush, Underline true and Url "a|b". An empty tag gives a page link with
        /// no URL.
        /// </summary>
        public static LinkInfo ConvertLink(string tag)
        {
            LinkInfo result = new LinkInfo();
            if (string.IsNullOrEmpty(tag))
            {
                result.IsPage = true;
                return result;
            }
            string[] strvs = tag.Split(new string[] { "|" }, 4, StringSplitOptions.None);
            result.IsPage = strvs[0] == "page";
            // Lowercased because LinkInfo writes the bool as "True" or "False".
            result.Underline = strvs[2].ToLower() == "true";
            result.Url = strvs[3];
            if (!string.IsNullOrEmpty(strvs[1]))
            {
                Color color = (Color)ColorConverter.ConvertFromString(strvs[1]);
                result.FontBursh = new SolidColorBrush(color);
            }
            else
            {
                result.FontBursh = new SolidColorBrush();
            }

            return result;
        }

        /// <summary>
        /// 插入/取消链接
        /// </summary>
        /// <param name="link"></param>
        /// <param name="pageName"></param>
        public void InsertLink(string link, string pageName)
        {
            // link is a serialized LinkInfo string; an empty one removes the link instead of
            // setting one.
            if (string.IsNullOrEmpty(link))
            {
                CancelLink();
                return;
            }
            // With no selection the target is the link under the caret, else the caret's
            // paragraph, else the empty selection; with a selection, CancelLink first clears old
            // links in it and leaves the selection in SelectRange.
            if (Rich.Selection.IsEmpty)
            {
                //未选择文本则认为修改当前链接
                SelectRange = GetCurrentLinkRange();
                if (SelectRange == null)
                {
                    if(Rich.Selection.Start.Paragraph!=null)
                        SelectRange = new TextRange(Rich.Selection.Start.Paragraph.ContentStart, Rich.Selection.Start.Paragraph.ContentEnd);
                    else
                        SelectRange = Rich.Selection;
                }
            }
            else
            {
                CancelLink();
            }
            // Edits made while this is false, including the temporary spans, are not recorded for
            // undo; it is switched back on at the end.
            Rich.IsUndoEnabled = false;
            //转换为紧密包含的样式
            TextPointer spanStart = SelectRange.Start;
            TextPointer spanEnd = SelectRange.End;
            Span spanBeginning = null;
            // A zero-width span is made at an edge only when there is text on that side; it splits
            // the Run there, so the range later covers whole Runs.
            TextRange beginning = new TextRange(spanStart, spanStart.Paragraph.ElementEnd);
            if (!string.IsNullOrEmpty(beginning.Text))
            {
                //假设没有做扩充操作则需要建立span填充锚点。
                spanBeginning = new Span(spanStart, spanStart);
            }
            Span spanEnding = null;
            if (spanEnd.Paragraph != null)
            {
                TextRange ending = new TextRange(spanEnd.Paragraph.ElementStart, spanEnd);
                if (!string.IsNullOrEmpty(ending.Text))
                {
                    spanEnding = new Span(spanEnd, spanEnd);
                }
            }

            LinkInfo url = ConvertLink(link);
            // An empty range gets new text, the page name for page links or else the URL, and the
            // range is stretched over that new Run.
            if (SelectRange.IsEmpty)
            {
                string urlText = url.IsPage ? pageName : url.Url;
                Run run = new Run(urlText, spanStart);
                SelectRange = new TextRange(spanStart, spanEnding != null ? spanEnding.ElementStart : run.ContentEnd);
                Rich.ScrollToEnd();
            }
            else
            {
                // Each edge span gets placeholder text and the range is narrowed to lie between
                // the two spans.
                if (spanBeginning != null)
                {
                    spanBeginning.Inlines.Add(SpanString);
                    spanStart = spanBeginning.ElementEnd;
                }
                if (spanEnding != null)
                {
                    spanEnding.Inlines.Add(SpanString);
                    spanEnd = spanEnding.ElementStart;
                }
                SelectRange = new TextRange(spanStart, spanEnd);
            }

            // AddUrl runs after this styling, so the brush it copies into each Tag is the blue
            // just applied.
            SelectRange.ApplyPropertyValue(Inline.TextDecorationsProperty, System.Windows.TextDecorations.Underline);
            SelectRange.ApplyPropertyValue(Inline.ForegroundProperty, new SolidColorBrush(Colors.Blue));
            // Only paragraphs that are top-level blocks or sit directly in a top-level List's
            // items are visited; any other block is skipped by the null check in AddUrl.
            for (int i = 0; i < Rich.Document.Blocks.Count; i++)
            {
                Block blockLineTmp = Rich.Document.Blocks.ToList()[i];
                if (blockLineTmp is List)
                {
                    List list = blockLineTmp as List;
                    foreach (ListItem listItem in list.ListItems)
                    {
                        foreach (Block blockTmp in listItem.Blocks)
                        {
                            Paragraph paragraph = blockTmp as Paragraph;
                            if (paragraph != null)
                            {
                                // LinkInfo is a struct, so the brush and underline AddUrl copies
                                // from runs do not flow back into url here; each paragraph starts
                                // from the parsed values.
                                AddUrl(paragraph, url);
                            }
                        }
                    }
                }
                else
                {
                    Paragraph paragraph = blockLineTmp as Paragraph;
                    AddUrl(paragraph, url);
                }
            }
            if (spanBeginning != null)
            {
                spanStart.Paragraph.Inlines.Remove(spanBeginning);
            }
            if (spanEnding != null)
            {
                spanEnd.Paragraph.Inlines.Remove(spanEnding);
            }
            Rich.IsUndoEnabled = true;
        }

        /// <summary>
        /// Tags each Run directly in the paragraph that overlaps SelectRange: it overlaps when the
        /// range starts before its end and ends after its start. For a Run from offset 5 to 9 and a
        /// range from 7 to 12, the whole Run is tagged, which is why callers split Runs at the
        /// range edges first. The scan stops at the first inline that starts at or after the range
        /// end, and Runs nested in a Span are not visited.
        /// </summary>
        private void AddUrl(Paragraph paragraph, LinkInfo url)
        {
            if (paragraph == null)
            {
                return;
            }
            TextPointer start = SelectRange.Start;  //选择结果的起始位
            TextPointer end = SelectRange.End;  //选择结果的结束位

            foreach (Inline inline in paragraph.Inlines)
            {
                if (start.CompareTo(inline.ContentEnd) < 0)
                {
                    if (end.CompareTo(inline.ContentStart) <= 0)
                    {
                        break;
                    }
                    if (inline is Run)
                    {
                        // The Tag records this Run's current brush and underline; underline is
                        // only switched on here, never off.
                        url.FontBursh = inline.Foreground;
                        TextDecorationCollection decollection = inline.TextDecorations;
                        if (decollection != null && decollection.Count > 0 && decollection[0].Location == TextDecorationLocation.Underline)
                        {
                            url.Underline = true;
                        }
                        inline.Tag = url.ToString();
                        inline.ToolTip = url.Url;
                    }
                }
            }
        }

        /// <summary>
        /// Removes link tags and styling from the selection, or from the whole link under the caret
        /// when nothing is selected; with neither it just returns. It uses the same edge spans as
        /// InsertLink but always fills them.
        /// </summary>
        public void CancelLink()
        {
            Rich.IsUndoEnabled = false;
            this.GetRichTextBox();
            if (SelectRange == null)
            {
                Rich.IsUndoEnabled = true;
                return;
            }
            TextPointer spanStart = SelectRange.Start;
            TextPointer spanEnd = SelectRange.End;
            Span spanBeginning = null;
            TextRange beginning = new TextRange(spanStart, spanStart.Paragraph.ElementEnd);
            if (!string.IsNullOrEmpty(beginning.Text))
            {
                spanBeginning = new Span(spanStart, spanStart);
            }
            Span spanEnding = null;
            if (spanEnd.Paragraph != null)
            {
                TextRange ending = new TextRange(spanEnd.Paragraph.ElementStart, spanEnd);
                if (!string.IsNullOrEmpty(ending.Text))
                {
                    spanEnding = new Span(spanEnd, spanEnd);
                }
            }
            if (spanBeginning != null)
            {
                spanBeginning.Inlines.Add(SpanString);
                spanStart = spanBeginning.ElementEnd;
            }
            if (spanEnding != null)
            {
                spanEnding.Inlines.Add(SpanString);
                spanEnd = spanEnding.ElementStart;
            }
            SelectRange = new TextRange(spanStart, spanEnd);


            for (int i = 0; i < Rich.Document.Blocks.Count; i++)
            {
                Block blockLineTmp = Rich.Document.Blocks.ToList()[i];
                if (blockLineTmp is List)
                {
                    List list = blockLineTmp as List;
                    foreach (ListItem listItem in list.ListItems.ToArray())
                    {
                        foreach (Block blockTmp in listItem.Blocks.ToArray())
                        {
                            Paragraph paragraph = blockTmp as Paragraph;
                            ClearLink(paragraph);
                        }
                    }
                }
                else
                {
                    Paragraph paragraph = blockLineTmp as Paragraph;
                    ClearLink(paragraph);
                }
            }
            if (spanBeginning != null)
            {
                spanStart.Paragraph.Inlines.Remove(spanBeginning);
            }
            if (spanEnding != null)
            {
                spanEnd.Paragraph.Inlines.Remove(spanEnding);
            }
            Rich.IsUndoEnabled = true;
        }
        /// <summary>
        /// For each tagged Run overlapping SelectRange, it removes decorations and sets black text
        /// on the overlapping part, then clears Tag and ToolTip. After each change the scan
        /// restarts from the first inline, because formatting can change paragraph.Inlines while it
        /// is being enumerated. The loop ends after a full pass finds no tagged Run in range.
        /// </summary>
        private void ClearLink(Paragraph paragraph)
        {
            if (paragraph == null)
            {
                return;
            }
            TextPointer start = SelectRange.Start;
            TextPointer end = SelectRange.End;
            bool isContinue = true;
            while (isContinue)
            {
                isContinue = false;
                foreach (Inline inline in paragraph.Inlines)
                {
                    if (start.CompareTo(inline.ContentEnd) < 0)
                    {
                        if (end.CompareTo(inline.ContentStart) <= 0)
                        {
                            break;
                        }
                        Run run = inline as Run;
                        if (run != null)
                        {
                            // ls and le clip the Run to the range: for a Run from 5 to 9 and a
                            // range from 7 to 12 they become 7 and 9, so only that part loses its
                            // styling while the whole Run loses its Tag.
                            TextPointer ls = run.ContentStart;
                            if (start.CompareTo(inline.ContentStart) > 0)
                            {
                                ls = start;
                            }
                            TextPointer le = run.ContentEnd;
                            if (end.CompareTo(inline.ContentEnd) <= 0)
                            {
                                le = end;
                            }
                            if (run.Tag != null)
                            {
                                LinkInfo link = LinkHelper.ConvertLink(run.Tag.ToString());
                                TextRange txts = new TextRange(ls, le);
                                txts.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                                txts.ApplyPropertyValue(Inline.ForegroundProperty, new SolidColorBrush(Colors.Black));
                                run.Tag = null;
                                run.ToolTip = null;
                                isContinue = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With an empty selection, SelectRange becomes the link under the caret and can be null;
        /// with no RichTextBox it keeps its old value.
        /// </summary>
        protected void GetRichTextBox()
        {
            if (Rich == null)
            {
                return;
            }
            if (Rich.Selection.IsEmpty)
            {
                this.SelectRange = GetCurrentLinkRange();
                return;
            }
            this.SelectRange = new TextRange(Rich.Selection.Start, Rich.Selection.End);
        }

        /// <summary>
        /// 获取选择的链接文本
        /// </summary>
        /// <returns></returns>
        public List<string> GetSelectLinkText()
        {
            // Collects the Tag of each Run directly in a paragraph that overlaps the selection, in
            // document order; a link made of several Runs adds one entry per Run, so duplicates
            // stay. An empty selection gives an empty list.
            List<string> links = new List<string>();
            if (Rich.Selection.IsEmpty)
            {
                return links;
            }
            for (int i = 0; i < Rich.Document.Blocks.Count; i++)
            {
                Block blockLineTmp = Rich.Document.Blocks.ToList()[i];
                if (blockLineTmp is List)
                {
                    List list = blockLineTmp as List;
                    foreach (ListItem listItem in list.ListItems)
                    {
                        foreach (Block blockTmp in listItem.Blocks)
                        {
                            Paragraph paragraph = blockTmp as Paragraph;
                            this.GetSelectLinkText(paragraph, links);
                        }
                    }
                }
                else
                {
                    Paragraph paragraph = blockLineTmp as Paragraph;
                    this.GetSelectLinkText(paragraph, links);
                }
            }

            return links;
        }

        private void GetSelectLinkText(Paragraph paragraph, List<string> links)
        {
            if (paragraph == null)
            {
                return;
            }
            TextPointer start = Rich.Selection.Start;  //选择结果的起始位
            TextPointer end = Rich.Selection.End;  //选择结果的结束位

            foreach (Inline inline in paragraph.Inlines)
            {
                if (start.CompareTo(inline.ContentEnd) < 0)
                {
                    if (end.CompareTo(inline.ContentStart) <= 0)
                    {
                        break;
                    }
                    Run run = inline as Run;
                    if (run != null)
                    {
                        TextPointer ls = run.ContentStart;
                        if (start.CompareTo(inline.ContentStart) > 0)
                        {
                            ls = start;
                        }
                        TextPointer le = run.ContentEnd;
                        if (end.CompareTo(inline.ContentEnd) <= 0)
                        {
                            le = end;
                        }
                        if (run.Tag != null)
                        {
                            links.Add(run.Tag.ToString());
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 是否有链接
        /// </summary>
        /// <returns></returns>
        public bool IsSelectLink()
        {
            // With only a caret this checks the whole document, see CheckSelectLink.
            return this.IsSelectLink(Rich.Selection);
        }

        /// <summary>
        /// Returns true at the first paragraph reporting a tagged Run, so later blocks are not
        /// scanned.
        /// </summary>
        public bool IsSelectLink(TextRange selectRange)
        {
            List<string> links = new List<string>();
            for (int i = 0; i < Rich.Document.Blocks.Count; i++)
            {
                Block blockLineTmp = Rich.Document.Blocks.ToList()[i];
                if (blockLineTmp is List)
                {
                    List list = blockLineTmp as List;
                    foreach (ListItem listItem in list.ListItems)
                    {
                        foreach (Block blockTmp in listItem.Blocks)
                        {
                            Paragraph paragraph = blockTmp as Paragraph;
                            if (CheckSelectLink(paragraph, selectRange))
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    Paragraph paragraph = blockLineTmp as Paragraph;
                    if (CheckSelectLink(paragraph, selectRange))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool CheckSelectLink(Paragraph paragraph, TextRange selectRange)
        {
            if (paragraph == null)
            {
                return false;
            }
            TextPointer start = selectRange.Start;  //选择结果的起始位
            TextPointer end = selectRange.End;  //选择结果的结束位
            // An empty range is widened to the whole document, so a caret anywhere returns true if
            // this paragraph holds any tagged Run.
            if (selectRange.IsEmpty)
            {
                start = Rich.Document.ContentStart;
                end = Rich.Document.ContentEnd;
            }
            foreach (Inline inline in paragraph.Inlines)
            {
                if (start.CompareTo(inline.ContentEnd) < 0)
                {
                    if (end.CompareTo(inline.ContentStart) <= 0)
                    {
                        break;
                    }
                    Run run = inline as Run;
                    if (run != null)
                    {
                        TextPointer ls = run.ContentStart;
                        if (start.CompareTo(inline.ContentStart) > 0)
                        {
                            ls = start;
                        }
                        TextPointer le = run.ContentEnd;
                        if (end.CompareTo(inline.ContentEnd) <= 0)
                        {
                            le = end;
                        }
                        if (run.Tag != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取所有选择范围的链接
        /// </summary>
        /// <returns></returns>
        public List<TextRange> GetSelectRange()
        {
            // Collects, per paragraph, the stretches that are not covered by tagged Runs, limited
            // by the selection end, or by the document when nothing is selected.
            List<TextRange> links = new List<TextRange>();
            for (int i = 0; i < Rich.Document.Blocks.Count; i++)
            {
                Block blockLineTmp = Rich.Document.Blocks.ToList()[i];
                if (blockLineTmp is List)
                {
                    List list = blockLineTmp as List;
                    foreach (ListItem listItem in list.ListItems)
                    {
                        foreach (Block blockTmp in listItem.Blocks)
                        {
                            Paragraph paragraph = blockTmp as Paragraph;
                            this.GetSelectLinkRange(paragraph, links);
                        }
                    }
                }
                else
                {
                    Paragraph paragraph = blockLineTmp as Paragraph;
                    this.GetSelectLinkRange(paragraph, links);
                }
            }

            return links;
        }

        /// <summary>
        /// tx marks where the current untagged stretch began: first the paragraph start. A tagged
        /// Run closes the stretch at its start, and the next untagged inline reopens it at its own
        /// start. For an empty selection and Runs A (plain), B (link), C (plain), B closes
        /// [paragraph start, B start) and C reopens at C start. The end of the loop then adds [C
        /// start, paragraph end), so the text of A and of C is returned.
        /// </summary>
        private void GetSelectLinkRange(Paragraph paragraph, List<TextRange> links)
        {
            if (paragraph == null)
            {
                return;
            }
            TextPointer start = Rich.Selection.Start;  //选择结果的起始位
            TextPointer end = Rich.Selection.End;  //选择结果的结束位
            if (Rich.Selection.IsEmpty)
            {
                start = Rich.Document.ContentStart;
                end = Rich.Document.ContentEnd;
            }
            TextPointer tx = paragraph.ContentStart;
            foreach (Inline inline in paragraph.Inlines)
            {
                if (start.CompareTo(inline.ContentEnd) < 0)
                {
                    // This inline starts at or after the range end, so an open stretch ends at the
                    // range end and the scan stops.
                    if (end.CompareTo(inline.ContentStart) <= 0)
                    {
                        if (tx != null)
                        {
                            TextRange linkTmp = new TextRange(tx, end);
                            links.Add(linkTmp);
                            tx = null;
                        }
                        break;
                    }
                    Run run = inline as Run;
                    if (run != null)
                    {
                        TextPointer ls = run.ContentStart;
                        if (start.CompareTo(inline.ContentStart) > 0)
                        {
                            ls = start;
                        }
                        TextPointer le = run.ContentEnd;
                        if (end.CompareTo(inline.ContentEnd) <= 0)
                        {
                            le = end;
                        }
                        if (run.Tag != null)
                        {
                            if (tx != null)
                            {
                                TextRange linkTmp = new TextRange(tx, inline.ContentStart);
                                links.Add(linkTmp);
                            }
                            tx = null;
                            continue;
                        }
                    }
                    if (tx == null)
                    {
                        tx = inline.ElementStart;
                    }
                    if (tx != null)
                    {
                        if (end.CompareTo(inline.ContentEnd) <= 0)
                        {
                            TextRange linkTmp = new TextRange(tx, end);
                            links.Add(linkTmp);
                            tx = null;
                            break;
                        }
                    }
                }
            }
            if (tx != null)
            {
                TextRange linkTmp = new TextRange(tx, paragraph.ContentEnd);
                links.Add(linkTmp);
            }
        }

        /// <summary>
        /// 当前选择的位置获取链接文本范围
        /// </summary>
        /// <returns></returns>
        public TextRange GetCurrentLinkRange()
        {
            // Returns the link range at the caret, or null when the caret's paragraph is null or
            // the caret is not in a tagged Run.
            string url = "";
            Paragraph paragraph = Rich.Selection.Start.Paragraph;
            return GetCurrentLink(paragraph,ref url);
        }

        public string GetCurrentLinkUrl()
        {
            // Gives the Tag string of the link at the caret, or an empty string when there is
            // none.
            string url = "";
            Paragraph paragraph = Rich.Selection.Start.Paragraph;
            this.GetCurrentLink(paragraph, ref url);
            return url;
        }

        /// <summary>
        /// Checks Runs in the paragraph that end after the caret or have no content between their
        /// end and the caret, skipping empty Runs. The first tagged Run whose content contains the
        /// caret wins, and its range is widened over neighbouring Runs with the same Tag.
        /// Containment counts both ends, so a caret just after a link's last letter still finds it.
        /// </summary>
        private TextRange GetCurrentLink(Paragraph paragraph,ref string url)
        {
            TextRange range = null;
            if (paragraph == null)
            {
                return null;
            }
            TextPointer start = Rich.Selection.Start;  //选择结果的起始位
            TextPointer end = Rich.Selection.End;  //选择结果的结束位

            foreach (Inline inline in paragraph.Inlines)
            {
                if (start.CompareTo(inline.ContentEnd) < 0 || new TextRange(inline.ContentEnd, start).IsEmpty)
                {
                    Run run = inline as Run;
                    if (run != null)
                    {
                        if (string.IsNullOrEmpty(run.Text))
                        {
                            continue;
                        }
                        TextRange runRange = new TextRange(run.ContentStart, run.ContentEnd);
                        if (runRange.Contains(Rich.Selection.Start) && run.Tag != null)
                        {
                            url = run.Tag.ToString();
                            TextPointer linkStart = GetLinkTextPointer(run, false);     //往前寻找该文本一起的
                            TextPointer linkEnd = GetLinkTextPointer(run, true);    //往后寻找
                            range = new TextRange(linkStart, linkEnd);
                            break;
                        }
                    }
                }
            }
            return range;
        }

        /// <summary>
        /// Walks siblings forward (next true) or backward while they are Runs with the same Tag
        /// string as runOld, returning the outer edge of the last one. For Runs "ab" and "cd"
        /// tagged T followed by "ef" tagged U, walking forward from "ab" returns the end of "cd".
        /// </summary>
        private TextPointer GetLinkTextPointer(Run runOld, bool next)
        {
            TextPointer nextPoint = next ? runOld.ContentEnd : runOld.ContentStart;
            Run runPointer = runOld;
            while (true)
            {
                Run runTmp = (next ? runPointer.NextInline : runPointer.PreviousInline) as Run;
                if (runTmp != null && runTmp.Tag != null && runTmp.Tag.ToString() == runOld.Tag.ToString())
                {
                    nextPoint = next ? runTmp.ContentEnd : runTmp.ContentStart;
                    runPointer = runTmp;
                    continue;
                }
                break;
            }

            return nextPoint;
        }


        #region OpenBrowser

        /// <summary>
        /// 打开浏览器
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool OpenBrowser(string url)
        {
            // Reads the http command registered under HKEY_CLASSES_ROOT. A value starting with a
            // quote keeps the text up to the next quote, else the text before the first space:
            // "C:\b\b.exe" "%1" gives C:\b\b.exe.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command\\");
            string res = key.GetValue("").ToString();
            string filePath = null;
            if (res.StartsWith("\""))
            {
                filePath = res.Substring(1, res.IndexOf('"', 1) - 1);
            }
            else
            {
                filePath = res.Substring(0, res.IndexOf(" "));
            }
            // The URL becomes one quoted argument, with inner quotes written as %22 so they cannot
            // end it early; a null url passes no arguments.
            string arguments = url == null ? null : "\"" + url.Replace("\"", "%22") + "\"";
            // If the extracted path is not an existing file, iexplore.exe is started instead and
            // true is returned without checking the start.
            if (System.IO.File.Exists(filePath))
            {
                return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filePath, arguments) { UseShellExecute = false, CreateNoWindow = true }) != null;
            }
            else
            {
                System.Diagnostics.Process.Start("iexplore.exe", arguments);
                return true;
            }
        }

        #endregion

    }
}
