/*
 * A WPF RichTextBox subclass for the courseware editor that loads its content, carries formatting
 * into typed text, reports caret formatting and manages links. ContentDocument loads a
 * FlowDocument, or XAML text, into the box. While typing near the end of a block, OnTextInput
 * applies the formatting saved in lastInlineProperty from the pointer recorded in TextCarePointer.
 * The key-up, mouse-up and key-down overrides copy the caret's font into a FontModel taken from
 * the DataContext or the Tag, and record the caret. ShowWatermak follows focus and emptiness and
 * raises FocusEvent. On Loaded, a context menu with cut, copy, paste and link items is built;
 * SetMenuItemVisibility fills links when the menu opens, and the menu command reads links when
 * clicked.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.BasicControl
{
    using TeacherAssistant.CoursewareEditor.BasicElements;
    using TeacherAssistant.CoursewareEditor.BasicElements.Common;
    using Utils = TeacherAssistant.CoursewareEditor.BasicElements.Common.Utils;
    using TeacherAssistant.CoursewareEditor.BasicElements.Link;
    using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
    using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
    using TeacherAssistant.CoursewareEditor.Core;
    using TeacherAssistant.CoursewareEditor.CommonUtils;
    using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
    using TeacherAssistant.CoursewareEditor.Model;
    using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;

    /// <summary>
    /// The plain instance fields hold editing state shared by the key, mouse and text-input
    /// overrides; the dependency properties carry settings from bindings and XAML.
    /// </summary>
    public class BasicRichTextBox : System.Windows.Controls.RichTextBox
    {
        // Fields
        private System.Windows.Documents.TextPointer textCarePointer;
        /// <summary>
        /// 文本插入时的属性
        /// </summary>
        public System.Windows.Documents.Run lastInlineProperty;
        /// <summary>
        /// 文本更改属性(true:不更改最后插入的属性值,false:更改插入的文本对应的属性)
        /// </summary>
        public bool isInlineChangeProperty;
        /// <summary>
        /// Set on Back or Delete in OnPreviewKeyDown, handed to RefreashListMarkerStyle, and
        /// cleared after each refresh.
        /// </summary>
        private bool _isBackKey;
        /// <summary>
        /// List marker style captured by RichTextBoxUtils.GetCurrentBlock through ref just before a
        /// Back or Delete, so RefreashMarkerStyle can pass it on later.
        /// </summary>
        private System.Windows.TextMarkerStyle lastStyle;
        /// <summary>
        /// Filled together with lastStyle by RichTextBoxUtils.GetCurrentBlock and passed with it to
        /// RefreashListMarkerStyle.
        /// </summary>
        private int lastIndex;
        /// <summary>
        /// 共通控件属性判断
        /// </summary>
        public bool isCheckProperty;
        private bool _isPushStack = true;
        private string _courseID = string.Empty;
        /// <summary>
        /// True after a key down of Enter, Back, Delete, Ctrl+V or Ctrl+X and false after any other
        /// key; it gates RefreashMarkerStyle and is passed by ref, so RichTextBoxUtils may change
        /// it.
        /// </summary>
        private bool AutoRefreashMarkerStyle = true;

        /// <summary>
        /// Slots are add, edit and cancel link, in that order; they stay null until SetContextMenu
        /// builds the menu, which is why SetLinkMenuItems checks slot 0 first.
        /// </summary>
        private MenuItem[] LinkMenuItems = new MenuItem[3];
        public static readonly System.Windows.DependencyProperty RTBScaleProperty;
        public static readonly System.Windows.DependencyProperty ContentDocumentProperty;
        public static readonly System.Windows.DependencyProperty HandledMouseWheelProperty;
        /// <summary>
        /// Cache for the Course property, looked up on first use.
        /// </summary>
        private TeacherAssistant.CoursewareEditor.PageManager.Courseware course;
        public static readonly System.Windows.DependencyProperty ShowWatermakProperty;
        public static readonly System.Windows.DependencyProperty WaterMarkTextProperty;
        public static readonly System.Windows.DependencyProperty WaterMarkVerticalAlignmentProperty;
        public static readonly System.Windows.DependencyProperty WaterMarkHorizontalAlignmentProperty;
        public static readonly System.Windows.DependencyProperty WaterMarkMarginProperty;
        public static readonly System.Windows.DependencyProperty WaterMarkFontSizeProperty;
        public static readonly System.Windows.DependencyProperty HideContextMenuProperty;
        public static readonly System.Windows.DependencyProperty NoPasteStyleProperty;
        public static readonly System.Windows.DependencyProperty ShowLinkContextMenuProperty;

        /// <summary>
        /// 静态
        /// </summary>
        static BasicRichTextBox()
        {
            // ContentDocument is typed object so it can take either a FlowDocument or a XAML
            // string; ContentDocumentCallback handles both forms.
            ContentDocumentProperty = System.Windows.DependencyProperty.Register("ContentDocument", typeof(object), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback(BasicRichTextBox.ContentDocumentCallback)));
            // No default is given, so RTBScale reads 0.0 until it is set.
            RTBScaleProperty = System.Windows.DependencyProperty.Register("RTBScale", typeof(double), typeof(BasicRichTextBox));
            // Defaults to true, which makes OnMouseWheel consume the wheel inside the box.
            HandledMouseWheelProperty = System.Windows.DependencyProperty.Register("HandledMouseWheel", typeof(bool), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(true));
            // The watermark flag goes to the outside through the FocusEvent raised by the
            // ShowWatermak setter.
            ShowWatermakProperty = System.Windows.DependencyProperty.Register("ShowWatermak", typeof(bool), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback(BasicRichTextBox.TextPropertyChangedCallback)));
            WaterMarkTextProperty = System.Windows.DependencyProperty.Register("WaterMarkText", typeof(string), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(""));
            WaterMarkVerticalAlignmentProperty = System.Windows.DependencyProperty.Register("WaterMarkVerticalAlignment", typeof(System.Windows.VerticalAlignment), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(VerticalAlignment.Stretch));
            WaterMarkHorizontalAlignmentProperty = System.Windows.DependencyProperty.Register("WaterMarkHorizontalAlignment", typeof(System.Windows.HorizontalAlignment), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(HorizontalAlignment.Stretch));
            WaterMarkMarginProperty = System.Windows.DependencyProperty.Register("WaterMarkMargin", typeof(System.Windows.Thickness), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(new System.Windows.Thickness(0.0, 0.0, 0.0, 0.0)));
            // Watermark font size defaults to 20.
            WaterMarkFontSizeProperty = System.Windows.DependencyProperty.Register("WaterMarkFontSize", typeof(double), typeof(BasicRichTextBox), new System.Windows.PropertyMetadata(20.0));
            HideContextMenuProperty = System.Windows.DependencyProperty.Register("HideContextMenu", typeof(bool), typeof(BasicRichTextBox));
            NoPasteStyleProperty = System.Windows.DependencyProperty.Register("NoPasteStyle", typeof(bool), typeof(BasicRichTextBox));
            // Defaults to true, so link clicks and the link menu items are on unless turned off.
            ShowLinkContextMenuProperty = System.Windows.DependencyProperty.Register("ShowLinkContextMenu", typeof(bool), typeof(BasicRichTextBox), new PropertyMetadata(true));
        }

        /// <summary>
        /// Link URLs found at the last context-menu opening; the menu command reads this field when
        /// clicked, so it sees the value from the latest opening.
        /// </summary>
        private List<string> links;

        /// <summary>
        /// 构造方法
        /// </summary>
        public BasicRichTextBox()
        {
            // Bound on the control itself, so both Ctrl+V and the menu's Paste go through
            // Paste_Enabled, and through Paste_Executed where Paste_Enabled sets CanExecute.
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(                ApplicationCommands.Paste,                this.Paste_Executed,                this.Paste_Enabled                ));
            // Watermark and menu setup wait for Loaded, so values set from XAML, such as
            // ShowLinkContextMenu, and the loaded document are in place first.
            this.Loaded += BasicRichTextBox_Loaded;

        }

        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BasicRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Shown only when the box is not focused and holds no text.
            ShowWatermak = IsShowWatermak();
            SetContextMenu();
        }

        /// <summary>
        /// 粘贴文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Paste_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The clipboard is overwritten with its own plain text, so the Paste below inserts
            // unformatted text; the clipboard keeps that plain copy afterwards.
            if (NoPasteStyle)
            {
                string txt = Clipboard.GetText();
                Clipboard.SetDataObject(txt);
            }
            // Paste is called directly because this handler marks the command as handled for this
            // box.
            this.Paste();//原有粘贴
            isCheckProperty = false;
        }

        /// <summary>
        /// Decides whether Ctrl+V and the menu's Paste may run: with text on the clipboard and
        /// NoPasteStyle off, the event is left unhandled so the RichTextBox's own paste binding
        /// takes it; with no text it is marked handled and CanExecute stays false.
        /// </summary>
        private void Paste_Enabled(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (Clipboard.ContainsText())
            {
                if (NoPasteStyle)
                {
                    // Paste_Executed runs only when CanExecute is set; a read-only box stays
                    // without paste, as the built-in handler keeps it.
                    e.CanExecute = !IsReadOnly;
                }
                else
                {
                    // Leaving Handled false lets the routed CanExecute reach the built-in
                    // RichTextBox paste handling, which keeps formatted paste.
                    e.Handled = false;
                }
            }
            else
            {
                // CanExecute stays at its default false, so paste is disabled when the clipboard
                // has no text.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 字体等比变换比例
        /// </summary>
        public double RTBScale
        {
            // Read by OnPreviewMouseUp, which passes it to RichTextBoxUtils.SetControlScale.
            get
            {
                return (double)this.GetValue(RTBScaleProperty);
            }
            set
            {
                this.SetValue(RTBScaleProperty, value);
            }
        }

        /// <summary>
        /// Flow文档样式
        /// </summary>
        public object ContentDocument
        {
            // The getter casts to FlowDocument, so it returns null when a XAML string was set.
            get { return this.GetValue(ContentDocumentProperty) as FlowDocument; }
            set { this.SetValue(ContentDocumentProperty, value); }
        }

        /// <summary>
        /// Puts the new value into the box's Document; a FlowDocument can have only one parent,
        /// which the branch below handles.
        /// </summary>
        public static void ContentDocumentCallback(System.Windows.DependencyObject o, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BasicRichTextBox obj = o as BasicRichTextBox;
            if (e.NewValue is FlowDocument)
            {
                FlowDocument doc = e.NewValue as FlowDocument;
                // Case where the document still belongs to a control.
                if (doc.Parent != null)
                {
                    // When the owner is another BasicRichTextBox, that box gets a copy made
                    // through XAML, which detaches the original; e.g. a document owned by box A
                    // and bound to box B leaves A with a copy and B with the original. Any other
                    // kind of owner leaves this box's Document unchanged.
                    BasicRichTextBox parent = doc.Parent as BasicRichTextBox;
                    if (parent != null)
                    {
                        string xamlstr = XamlWriter.Save(doc);
                        if (!string.IsNullOrEmpty(xamlstr))
                            parent.Document = XamlReader.Parse(xamlstr) as FlowDocument;
                        // Assigned only once the copy has really detached the document from its
                        // previous owner.
                        if (doc.Parent == null)
                        {
                            obj.Document = doc;
                        }
                    }
                }
                else
                {
                    obj.Document = doc;
                }
            }
            else if (e.NewValue is string)
            {
                // An empty string leaves the current document in place; otherwise the text is
                // parsed as XAML, and the result is assigned through a FlowDocument cast.
                if (!string.IsNullOrEmpty(e.NewValue.ToString()))
                {
                    string name = obj.Name;
                    obj.Document = XamlReader.Parse(e.NewValue.ToString()) as FlowDocument;
                }
            }
            // Content changed, so the watermark is recomputed.
            obj.ShowWatermak = obj.IsShowWatermak();
        }

        /// <summary>
        /// Handles typing: with no selection and isInlineChangeProperty set, text typed near the
        /// end of the current block goes in as a Run and is restyled from lastInlineProperty; in
        /// every other case the base handler inserts it. After an insert near the block end, the
        /// caret is moved to the end of the block's last inline.
        /// </summary>
        protected override void OnTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            //如果文本里面插带有输入法的，前两个字符会有bug
            //1.插入
            TextRange t = new TextRange(Selection.Start, Selection.End);
            bool isInsert = false;
            //光标在最前面修改输入法不完全
            if (Document.Blocks.FirstBlock != null && Document.Blocks.FirstBlock.ContentStart.GetOffsetToPosition(CaretPosition) <= 1)
            {
                if (!isInlineChangeProperty)
                {
                    //该种情况强制手动清空缓存属性
                    lastInlineProperty = null;
                    // Rebuilds the cached formatting from the first paragraph's first inline, or
                    // from the control's font if that paragraph has no inlines.
                    CheckLastInlineProperty();
                }
            }
            Block lastBlock = RichTextBoxUtils.GetSelectBlock(this);
            // Reference length from RichTextBoxUtils; a caret whose distance to the block end is
            // below it counts as an insertion near the end of the block.
            int length = RichTextBoxUtils.CheckLastPosition(lastBlock);
            // This branch runs only for a collapsed selection in a known block.
            if (t.Start.Equals(t.End) && lastBlock != null)
            {
                if (isInlineChangeProperty)
                {
                    //插入
                    if (CaretPosition.GetOffsetToPosition(lastBlock.ContentEnd) < length)
                    {
                        isInsert = true;
                    }
                    if (isInsert)
                    {
                        isInsert = true;
                        // Nearest insertion position after the caret, where the new Run is placed.
                        TextPointer pointerLast = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                        // A Run is built only when the caret is still where it was last recorded;
                        // base.OnTextInput is not called in this branch, so the typed text enters
                        // the document only through that Run.
                        if (CaretPosition.Equals(TextCarePointer))
                        {
                            Run runCurr = new Run(e.Text, pointerLast);
  
                        }

                        if (TextCarePointer != null)
                        {
                            // Range from the recorded pointer to the block end, which takes the
                            // saved formatting.
                            TextRange lastTextRange = new TextRange(TextCarePointer, lastBlock.ContentEnd);
                            // Tries offsets -1 and then -2 from the recorded pointer, stopping as
                            // soon as the range holds text, so a pointer sitting at an element
                            // edge still reaches the typed characters.
                            for (int i = -1; i > -3; i--)
                            {
                                if (lastTextRange.Text == "")
                                {
                                    lastTextRange = new TextRange(TextCarePointer.GetPositionAtOffset(i), lastBlock.ContentEnd);
                                }
                                else
                                    break;
                            }
                            if (lastTextRange.Text != "" && lastInlineProperty != null)
                            {
                                // The font size is passed to ApplyPropertyValue as its string
                                // form.
                                String fonstSize = lastInlineProperty.FontSize.ToString();
                                FontFamily fontFamily = lastInlineProperty.FontFamily;
                                BaselineAlignment align = lastInlineProperty.BaselineAlignment;
                                FontWeight weight1 = lastInlineProperty.FontWeight;
                                FontStyle fontStyle = lastInlineProperty.FontStyle;
                                TextDecorationCollection textDeco = lastInlineProperty.TextDecorations;
                                Brush fore = lastInlineProperty.Foreground;
                                lastTextRange.ApplyPropertyValue(TextElement.FontSizeProperty, fonstSize);
                                lastTextRange.ApplyPropertyValue(TextElement.FontFamilyProperty, fontFamily);
                                lastTextRange.ApplyPropertyValue(Inline.BaselineAlignmentProperty, align);
                                lastTextRange.ApplyPropertyValue(TextElement.FontWeightProperty, weight1);
                                lastTextRange.ApplyPropertyValue(TextElement.FontStyleProperty, fontStyle);
                                // Only an underline is carried over, taken from the first
                                // decoration; any other decoration state clears the decorations on
                                // the range.
                                if (textDeco != null && textDeco.Count > 0 && textDeco[0].Location == TextDecorationLocation.Underline)
                                {
                                    lastTextRange.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Underline);
                                }
                                else
                                {
                                    lastTextRange.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                                }
                                lastTextRange.ApplyPropertyValue(TextElement.ForegroundProperty, fore);
                                // The saved formatting is applied once; later keystrokes skip this
                                // restyle until the flag is set again.
                                isInlineChangeProperty = false;
                            }
                        }
                    }
                    else
                    {
                        base.OnTextInput(e);
                    }
                    // Last inline of the block, used to move the caret behind text placed near the
                    // end.
                    var endInline = GetEndInline(lastBlock);
                    if (Selection.Start.Equals(Selection.End) && endInline != null)
                    {
                        if (isInsert)
                            CaretPosition = endInline.ElementEnd;
                        // Recorded so the caret check at the next keystroke can match and add the
                        // next Run at the same place.
                        TextCarePointer = CaretPosition;
                    }

                }
                else
                {
                    // Same near-end test as above, taken before the base handler changes the text.
                    if (lastBlock != null && CaretPosition.GetOffsetToPosition(lastBlock.ContentEnd) < length)
                    {
                        isInsert = true;
                    }
                    base.OnTextInput(e);
                    // With no restyle pending, the base handler inserts the text, and then the
                    // caret goes to the end of the last inline if the insert was near the block
                    // end.
                    var endInline = GetEndInline(lastBlock);
                    if (Selection.Start.Equals(Selection.End) && endInline != null)
                    {
                        if (isInsert)
                            CaretPosition = endInline.ElementEnd;
                    }
                }
            }
            else
            {
                // A non-empty selection, or no block found: the same near-end test, base insertion
                // and caret move as the branch above.
                if (lastBlock != null && CaretPosition.GetOffsetToPosition(lastBlock.ContentEnd) < length)
                {
                    isInsert = true;
                }
                base.OnTextInput(e);
                var endInline = GetEndInline(lastBlock);
                if (Selection.Start.Equals(Selection.End) && endInline != null)
                {
                    if (isInsert)
                        CaretPosition = endInline.ElementEnd;
                }
            }
            // Cleared after every text input, as in Paste_Executed.
            isCheckProperty = false;
        }

        /// <summary>
        /// In read-only mode with links allowed, a click on a Run whose Tag is set opens that link
        /// through LinkWindow and marks the event handled, so no caret is placed.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (IsReadOnly 
                && ShowLinkContextMenu
                && !DesignerItem.DisEnabledLink)
            {
                Run run = e.Source as Run;
                if (run != null && run.Tag != null)
                {
                    // The Tag string is turned into a LinkInfo by LinkHelper.ConvertLink, and the
                    // link is opened against this box's courseware.
                    LinkInfo info = LinkHelper.ConvertLink(run.Tag.ToString());
                    LinkWindow.OpenLink(this.Course, info);
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewMouseDown(e);
            // Set back to false after the base call so outer handlers still receive the mouse
            // down.
            e.Handled = false;
        }

        /// <summary>
        /// In read-only mode with links allowed, shows a hand cursor over Runs with a Tag and an
        /// arrow over other Runs.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsReadOnly) return;
            if (DesignerItem.DisEnabledLink) return;
            Run run = e.Source as Run;
            if (run != null)
            {
                if (run.Tag != null)
                {
                    run.Cursor = Cursors.Hand;
                }
                else
                {
                    run.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// After a click, the caret's font is pushed into the font model, the scale is applied
        /// again, the caret is recorded, the cached formatting is filled if missing, and any
        /// pending restyle is dropped. base.OnPreviewMouseUp is not called.
        /// </summary>
        protected override void OnPreviewMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            ChangeFontFamily(this);
            RichTextBoxUtils.SetControlScale(this, RTBScale);
            TextCarePointer = CaretPosition;
            CheckLastInlineProperty();
            isInlineChangeProperty = false;
        }

        /// <summary>
        /// When HandledMouseWheel is false the base handler is skipped and the event stays
        /// unhandled, so the wheel can scroll an outer container instead.
        /// </summary>
        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            if (HandledMouseWheel)
            {
                base.OnMouseWheel(e);
                // Marking it handled keeps the wheel from also scrolling a parent.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 滚动时候是否滚动图片还是滚动文本框
        /// </summary>
        public bool HandledMouseWheel
        {
            get
            {
                return (bool)this.GetValue(HandledMouseWheelProperty);
            }
            set
            {
                this.SetValue(HandledMouseWheelProperty, value);
            }
        }

        protected override void OnPreviewKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            // Back, the arrow keys, Ctrl, or any key released while Ctrl is held can move the
            // caret or change the text, so the font model is updated from the new caret position.
            if (e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                ChangeFontFamily(this);
                if (this.DataContext is RTBTextDataModel)
                {
                    // The height is recalculated only for RTBTextDataModel and only for Ctrl
                    // combinations, such as Ctrl+V or Ctrl+X, that can change a lot of content at
                    // once.
                    if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                    {
                        RichTextBoxUtils.CalRichTextBoxHeight(this);
                    }
                }
            }
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+V with no text on the clipboard is swallowed here.
            if (e.Key == Key.V && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                if (Clipboard.ContainsText())
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            // && binds tighter than ||, so this matches Enter, Back, Delete, Ctrl+V or Ctrl+X;
            // these are the keys that can change list structure and need a marker refresh.
            if (e.Key == Key.Return || e.Key == Key.Back || e.Key == Key.Delete || e.Key == System.Windows.Input.Key.V && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) || e.Key == System.Windows.Input.Key.X && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                AutoRefreashMarkerStyle = true;
                if (e.Key == System.Windows.Input.Key.Back || e.Key == System.Windows.Input.Key.Delete)
                {
                    // Captures the list marker style and index of the current block before the
                    // deletion changes it.
                    RichTextBoxUtils.GetCurrentBlock(this, ref lastStyle, ref lastIndex);
                    IsBackKey = true;
                }
                else
                {
                    IsBackKey = false;
                }
            }
            else
            {
                AutoRefreashMarkerStyle = false;
            }

            // The caret is recorded before the key is processed; OnTextInput later compares the
            // live caret with it.
            TextCarePointer = CaretPosition;
            CheckLastInlineProperty();
        }

        /// <summary>
        /// 获取末尾行内容元素
        /// </summary>
        /// <param name="curBlock"></param>
        /// <returns></returns>
        public System.Windows.Documents.Inline GetEndInline(System.Windows.Documents.Block curBlock)
        {
            System.Windows.Documents.Inline inline = null;
            if (curBlock != null)
            {
                if (curBlock is System.Windows.Documents.List)
                {
                    System.Windows.Documents.List list = curBlock as System.Windows.Documents.List;
                    if (list != null)
                    {
                        return inline = (list.ListItems.LastListItem.Blocks.LastBlock as Paragraph).Inlines.LastInline;
                    }
                }
                else
                {
                    Paragraph pg = curBlock as Paragraph;
                    if (pg != null)
                    {
                        inline = pg.Inlines.LastInline;
                    }
                }
            }
            return inline;
        }

        /// <summary>
        /// 检查文本对应属性值
        /// </summary>
        public void CheckLastInlineProperty()
        {
            // Runs only when nothing is cached, so formatting already saved is kept; on the
            // fallback path the control's own FontSize and FontFamily are used with baseline
            // alignment.
            if (lastInlineProperty == null)
            {
                lastInlineProperty = new Run();
                // Size, family and baseline come from the first inline of the first paragraph;
                // weight, style, decorations and foreground keep the detached Run's defaults, and
                // OnTextInput applies those too.
                Paragraph pg = Document.Blocks.FirstBlock as Paragraph;
                if (pg != null && pg.Inlines.Any())
                {
                    lastInlineProperty.FontSize = pg.Inlines.FirstInline.FontSize;
                    lastInlineProperty.FontFamily = pg.Inlines.FirstInline.FontFamily;
                    lastInlineProperty.BaselineAlignment = pg.Inlines.FirstInline.BaselineAlignment;
                }
                else
                {
                    lastInlineProperty.FontSize = this.FontSize;
                    lastInlineProperty.FontFamily = this.FontFamily;
                    lastInlineProperty.BaselineAlignment = BaselineAlignment.Baseline;
                }
            }
        }

        /// <summary>
        /// 字体设置设置
        /// </summary>
        /// <param name="smRichBox"></param>
        public void ChangeFontFamily(System.Windows.Controls.RichTextBox smRichBox)
        {
            try
            {
                FontModel fontModel = new FontModel();
                string changeType = string.Empty;
                if (this.DataContext is RTBTextDataModel)
                {
                    RTBTextDataModel textModel = this.DataContext as RTBTextDataModel;
                    fontModel = textModel.TextFontModel;
                }
                else if (this.DataContext is PlateControlViewModel)
                {
                    PlateControlViewModel viewModel = this.DataContext as PlateControlViewModel;
                    fontModel = viewModel.PlateControlModel.TextFontModel;
                }
                else if (this.DataContext is CommonShapeViewModel)
                {
                    CommonShapeViewModel viewModel = this.DataContext as CommonShapeViewModel;
                    fontModel = viewModel.ShapeModel.ShapeFont;
                }
                else if (this.DataContext is TeachingTemplateBaseViewModel
                    || this.DataContext is TimeAxisContentViewModel
                    || this.DataContext is ClassificationCtrlViewModel
                    || this.DataContext is ClassificationItemModel)
                {
                    fontModel = (smRichBox.Tag as TextStyleModel).TextFontModel;
                }
                else if (this.DataContext is ClozeTestViewModel)
                {
                    fontModel = smRichBox.Tag as FontModel;
                }
                else if (this.DataContext is SortQuestionCtrlViewModel || this.DataContext is SortQuestionItem)
                {
                    fontModel = (smRichBox.Tag as TextStyleModel).TextFontModel;
                }
                else
                {
                    // Fallback for other DataContexts: the Tag may be a TextStyleModel or a
                    // FontModel; if it is neither, the values go into a fresh FontModel that
                    // nothing else holds.
                    var styleModel = smRichBox.Tag as TextStyleModel;
                    if (styleModel != null)
                    {
                        fontModel = styleModel.TextFontModel;
                    }
                    else
                    {
                        var fontstyle = smRichBox.Tag as FontModel;
                        if (fontstyle != null)
                        {
                            fontModel = fontstyle;
                        }
                    }
                }

                TextRange textRange = null;
                // At the document start the range covers the first symbol after the caret.
                if (smRichBox.CaretPosition == smRichBox.Document.ContentStart)
                {
                    textRange = new TextRange(smRichBox.Document.ContentStart, smRichBox.Document.ContentStart.GetPositionAtOffset(1));
                }
                else if (smRichBox.Selection.Start == smRichBox.Selection.End)
                {
                    // A collapsed caret reads the symbol behind it; when the caret sits just after
                    // an element start, it steps back GlobalConfig.BACKBLOCK symbols instead, if
                    // that position exists.
                    var offset = smRichBox.CaretPosition.GetPointerContext(LogicalDirection.Backward);
                    int offsetNum = -1;
                    if (offset == TextPointerContext.ElementStart
                        && smRichBox.CaretPosition.GetPositionAtOffset(-TeacherAssistant.CoursewareEditor.CommonUtils.GlobalConfig.BACKBLOCK) != null)
                    {
                        offsetNum = -TeacherAssistant.CoursewareEditor.CommonUtils.GlobalConfig.BACKBLOCK;
                    }
                    TextPointer pointer = smRichBox.CaretPosition.GetPositionAtOffset(offsetNum);
                    // If no position behind the caret exists, an empty range at the caret is used.
                    if (pointer != null && Math.Abs(smRichBox.CaretPosition.GetOffsetToPosition(pointer)) > 0)
                    {
                        textRange = new TextRange(smRichBox.CaretPosition, pointer);
                    }
                    else
                    {
                        textRange = new TextRange(smRichBox.CaretPosition, smRichBox.CaretPosition);
                    }
                }
                else
                {
                    textRange = new TextRange(smRichBox.Selection.Start, smRichBox.Selection.End);
                }

                fontModel.AutoChangeFamily = false;
                fontModel.AutoChangeFontSize = false;

                // A pending restyle near the end of the last block reports the cached formatting,
                // because the text there does not carry it yet.
                if (isInlineChangeProperty && lastInlineProperty != null)
                {
                    Block lastBlock = Document.Blocks.LastBlock;
                    int length = RichTextBoxUtils.CheckLastPosition(Document.Blocks.LastBlock);
                    if (lastBlock != null && CaretPosition.GetOffsetToPosition(lastBlock.ContentEnd) < length)
                    {
                        fontModel.FontFamily = lastInlineProperty.FontFamily;
                        // Only the integer part is kept: a size of 14.5 becomes "14.5", then "14",
                        // then 14.
                        fontModel.FontSize = int.Parse(lastInlineProperty.FontSize.ToString().Split('.')[0]);
                        // MaxFontSize only grows, e.g. a max of 12 and a size of 18 gives 18.
                        fontModel.MaxFontSize = Math.Max(fontModel.MaxFontSize, fontModel.FontSize);
                    }
                    else
                    {
                        fontModel.FontFamily = new System.Windows.Media.FontFamily(textRange.GetPropertyValue(System.Windows.Documents.FlowDocument.FontFamilyProperty).ToString());
                        fontModel.FontSize = int.Parse(textRange.GetPropertyValue(System.Windows.Documents.FlowDocument.FontSizeProperty).ToString().Split('.')[0]);
                        fontModel.MaxFontSize = Math.Max(fontModel.MaxFontSize, fontModel.FontSize);
                    }
                }
                else
                {
                    // With mixed fonts in the range, GetPropertyValue returns
                    // DependencyProperty.UnsetValue, whose text does not parse as a number; the
                    // exception goes to the catch below.
                    fontModel.FontFamily = new System.Windows.Media.FontFamily(textRange.GetPropertyValue(System.Windows.Documents.FlowDocument.FontFamilyProperty).ToString());
                    fontModel.FontSize = int.Parse(textRange.GetPropertyValue(System.Windows.Documents.FlowDocument.FontSizeProperty).ToString().Split('.')[0]);
                    fontModel.MaxFontSize = Math.Max(fontModel.MaxFontSize, fontModel.FontSize);
                }
                // Handed to Utils.CheckProperyState together with the range and the cached
                // formatting.
                Utils.CheckProperyState(textRange, fontModel, lastInlineProperty);
            }
            catch (Exception ex)
            {
                Log.Error("Read " + this.DataContext?.GetType() + " TextRange Property Info Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// Called from outside after an edit; it acts only after an edit key, passes the marker
        /// state captured at key down, and clears IsBackKey so the next refresh does not treat it
        /// as a deletion.
        /// </summary>
        public void RefreashMarkerStyle(System.Windows.Controls.RichTextBox richTextBox)
        {
            if (AutoRefreashMarkerStyle)
            {
                RichTextBoxUtils.RefreashListMarkerStyle(richTextBox, ref AutoRefreashMarkerStyle, IsBackKey, lastStyle, lastIndex);
                IsBackKey = false;
            }
        }

        public bool IsPushStack
        {
            get { return _isPushStack; }
            set { _isPushStack = value; }
        }

        public string CourseID
        {
            get { return _courseID; }
            set { _courseID = value; }
        }

        /// <summary>
        /// 记录的文本指针
        /// </summary>
        public System.Windows.Documents.TextPointer TextCarePointer
        {
            get { return textCarePointer; }
            set { textCarePointer = value; }
        }

        /// <summary>
        /// 判断按键是否为back键
        /// </summary>
        public bool IsBackKey
        {
            get { return _isBackKey; }
            set { _isBackKey = value; }
        }

        /// <summary>
        /// The watermark is hidden whenever focus arrives and shown on focus loss only if the
        /// document is empty; logical and keyboard focus are both handled the same way.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            ShowWatermak = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            ShowWatermak = IsEmpty();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            ShowWatermak = false;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            ShowWatermak = IsEmpty();
        }

        /// <summary>
        /// 文档是否为空
        /// </summary>
        /// <returns></returns>
        private bool IsEmpty()
        {
            // A document with one empty paragraph has the text "\r\n", which counts as empty.
            TextRange textRange = new TextRange(this.Document.ContentStart, this.Document.ContentEnd);
            if (textRange.Text == "\r\n") return true;
            return textRange.IsEmpty;
        }

        /// <summary>
        /// 判断是否显示水印
        /// </summary>
        /// <returns></returns>
        private bool IsShowWatermak()
        {
            return !this.IsFocused && IsEmpty();
        }

        /// <summary>
        /// Every set, even one with the same value, is passed to FocusEvent listeners; those
        /// listeners are how the watermark flag reaches other code.
        /// </summary>
        public bool ShowWatermak
        {
            get { return (bool)this.GetValue(ShowWatermakProperty); }
            set
            {
                this.SetValue(ShowWatermakProperty, value);
                if (br != null)
                {
                    br(this, value);
                }
            }
        }
        /// <summary>
        /// Delegate list behind FocusEvent.
        /// </summary>
        private Action<RichTextBox, bool> br;

        /// <summary>
        /// Subscribe and unsubscribe loop with Interlocked.CompareExchange: the combined delegate
        /// is stored only if br is unchanged since it was read, and the loop retries if another
        /// thread changed it in between.
        /// </summary>
        public event Action<RichTextBox, bool> FocusEvent
        {
            add
            {
                Action<RichTextBox, bool> action = br;
                Action<RichTextBox, bool> action2;
                do
                {
                    action2 = action;
                    Action<RichTextBox, bool> value2 = (Action<RichTextBox, bool>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action<RichTextBox, bool>>(ref br, value2, action2);
                }
                while ((object)action != action2);
                return;
            }
            remove
            {
                Action<RichTextBox, bool> action = br;
                Action<RichTextBox, bool> action2;
                do
                {
                    action2 = action;
                    Action<RichTextBox, bool> value2 = (Action<RichTextBox, bool>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action<RichTextBox, bool>>(ref br, value2, action2);
                }
                while ((object)action != action2);
                return;
            }
        }

        /// <summary>
        /// HideContextMenu stops the menu from opening at all; otherwise the watermark is hidden
        /// and the link items are shown or hidden for the current caret and selection.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (HideContextMenu)
            {
                e.Handled = true;
                return;
            }
            base.OnContextMenuOpening(e);

            ShowWatermak = false;

            SetMenuItemVisibility();
        }

        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 水印：文本
        /// </summary>
        public string WaterMarkText
        {
            get { return (string)this.GetValue(WaterMarkTextProperty); }
            set { this.SetValue(WaterMarkTextProperty, value); }
        }

        /// <summary>
        /// 水印：垂直方向对齐方式
        /// </summary>
        public VerticalAlignment WaterMarkVerticalAlignment
        {
            get { return (VerticalAlignment)this.GetValue(WaterMarkVerticalAlignmentProperty); }
            set { this.SetValue(WaterMarkVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// 水印：水平方向对齐方式
        /// </summary>
        public HorizontalAlignment WaterMarkHorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(WaterMarkHorizontalAlignmentProperty); }
            set { this.SetValue(WaterMarkHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// 水印：边界
        /// </summary>
        public Thickness WaterMarkMargin
        {
            get { return (Thickness)this.GetValue(WaterMarkMarginProperty); }
            set { this.SetValue(WaterMarkMarginProperty, value); }
        }

        /// <summary>
        /// 水印：字号
        /// </summary>
        public double WaterMarkFontSize
        {
            get { return (double)this.GetValue(WaterMarkFontSizeProperty); }
            set { this.SetValue(WaterMarkFontSizeProperty, value); }
        }

        /// <summary>
        /// 隐藏右键菜单
        /// </summary>
        public bool HideContextMenu
        {
            get { return (bool)this.GetValue(HideContextMenuProperty); }
            set { this.SetValue(HideContextMenuProperty, value); }
        }

        /// <summary>
        /// 粘贴时只保留文本
        /// </summary>
        public bool NoPasteStyle
        {
            get { return (bool)this.GetValue(NoPasteStyleProperty); }
            set { this.SetValue(NoPasteStyleProperty, value); }
        }

        /// <summary>
        /// 是否显示链接右键菜单
        /// </summary>
        public bool ShowLinkContextMenu
        {
            get { return (bool)this.GetValue(ShowLinkContextMenuProperty); }
            set { this.SetValue(ShowLinkContextMenuProperty, value); }
        }

        /// <summary>
        /// Builds the menu only when links are enabled; otherwise the control's default context
        /// menu stays. Add and Edit both pass true and open the same link window; Cancel passes
        /// false and removes the link.
        /// </summary>
        private void SetContextMenu()
        {
            if(!ShowLinkContextMenu) return;
            if (DesignerItem.DisEnabledLink) return;
            ICommand cmd = new DelegateCommand<bool>((add) =>
            {
                // links is read at click time, so it holds the URLs found when the menu last
                // opened.
                ShowLinkWindow(add, links);
            });
            ContextMenu cm = new ContextMenu();
            cm.Items.Add(new MenuItem() { Header = "剪切", Command = ApplicationCommands.Cut });
            cm.Items.Add(new MenuItem() { Header = "复制", Command = ApplicationCommands.Copy });
            cm.Items.Add(new MenuItem() { Header = "粘贴", Command = ApplicationCommands.Paste });
            LinkMenuItems[0]
                = new MenuItem() { Header = "添加超链接", Command = cmd, CommandParameter = true };
            LinkMenuItems[1]
                = new MenuItem() { Header = "编辑超链接", Command = cmd, CommandParameter = true };
            LinkMenuItems[2]
                = new MenuItem() { Header = "取消超链接", Command = cmd, CommandParameter = false };
            cm.Items.Add(LinkMenuItems[0]);
            cm.Items.Add(LinkMenuItems[1]);
            cm.Items.Add(LinkMenuItems[2]);
            this.ContextMenu = cm;
        }

        /// <summary>
        /// Prefills the window only when exactly one URL is given; none or several start with an
        /// empty URL.
        /// </summary>
        public void ShowLinkWindow(bool add,List<string> list=null)
        {
            LinkHelper helper = new LinkHelper(this);
            if (add)
            {
                string url = "";
                if (list != null && list.Count == 1)
                {
                    url = list[0];
                }
                LinkWindow.ShowWindow(this, url, (link, pageName) =>
                {
                    helper.InsertLink(link, pageName);
                });
            }
            else
            {
                helper.CancelLink();
            }
        }
        /// <summary>
        /// Opens the link window prefilled with the link under the caret, or with the first link in
        /// the selection.
        /// </summary>
        public void AddLink()
        {
            string url="";
            LinkHelper helper = new LinkHelper(this);
            if (string.IsNullOrEmpty(Selection.Text))
            {
                url = helper.GetCurrentLinkUrl();
            }
            else
            {
                List<string> list = helper.GetSelectLinkText();
                if (list != null && list.Count > 0)
                {
                    url = list[0];
                }
            }
            Action<string, string> cb = (link, pageName) =>
            {
                helper.InsertLink(link, pageName);
                // After inserting a link, the watermark is recomputed; if text is now present, a
                // plate DataContext is told to hide its watermark too, and focus returns to the
                // box.
                this.ShowWatermak = this.IsEmpty();
                if (!this.ShowWatermak)
                {
                    if (this.DataContext is PlateControlViewModel)
                    {
                        (this.DataContext as PlateControlViewModel).HideWaterMark(this);
                    }
                }
                this.Focus();
            };
            LinkWindow.ShowWindow(this, url, cb);
        }

        /// <summary>
        /// Looked up on first use and cached; LinkWindow.OpenLink uses it in OnPreviewMouseDown.
        /// </summary>
        private Courseware Course
        {
            get
            {
                if (course == null)
                {
                    course = Courseware.GetCourseware(this);
                }
                return course;
            }
        }

        /// <summary>
        /// A read-only box hides all link items. A collapsed selection shows Add when no link is
        /// under the caret, or Edit and Cancel with that URL stored in links. A selection
        /// containing any link shows Edit and Cancel.
        /// </summary>
        private void SetMenuItemVisibility()
        {
            if (IsReadOnly)
            {
                SetLinkMenuItems(false, false);
                return;
            }
            // Reset first, so URLs from an earlier opening are not reused.
            links = null;
            LinkHelper helper = new LinkHelper(this);
            if (string.IsNullOrEmpty(Selection.Text))
            {
                string url = helper.GetCurrentLinkUrl();
                if (string.IsNullOrEmpty(url))
                {
                    SetLinkMenuItems(true, false);
                }
                else
                {
                    links = new List<string>();
                    links.Add(url);
                    SetLinkMenuItems(false, true);
                }
            }
            else
            {
                links = helper.GetSelectLinkText();
                if (links.Count > 0)
                {
                    SetLinkMenuItems(false, true);
                }
                else
                {
                    SetLinkMenuItems(true, false);
                }
            }
        }

        /// <summary>
        /// Edit and Cancel are always shown or hidden together; the guard covers a menu that was
        /// never built.
        /// </summary>
        private void SetLinkMenuItems(bool showAdd, bool showEdit)
        {
            if (LinkMenuItems[0] == null) return;
            LinkMenuItems[0].Visibility= showAdd ? Visibility.Visible : Visibility.Collapsed;
            LinkMenuItems[1].Visibility = showEdit ? Visibility.Visible : Visibility.Collapsed;
            LinkMenuItems[2].Visibility = showEdit ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
