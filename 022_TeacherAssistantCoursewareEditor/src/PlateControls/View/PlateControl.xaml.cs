/*
 * Serializes a plate control to XML, rebuilds one from it, and keeps its host designer item sized
 * to its content. Save reads the PlateControlViewModel from DataContext and the inner control's
 * visual children, and writes a PlateControl element with a single PlateProperty child.
 * LoadPlateItem reads that child back into a fresh PlateControl with a new view model. It uses a
 * PlateTextControl for the three content types and a factory-made PlateFileControl for the four
 * file types. For text plates a second element in the same grid shows placeholder text, and
 * JudgeVisibilty picks which one is visible. ControlSizeChanged walks DesignerItem, then
 * PlateControl, then the inner control, and resizes them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.Common;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;
using Utils = TeacherAssistant.CoursewareEditor.BasicElements.Common.Utils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View
{
    /// <summary>
    /// PlateControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlateControl : UserControl, IElementControl, IParentControl, ISizeChangedControl
    {
        public PlateControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="rawitem"></param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            // The DataContext must be a PlateControlViewModel: the type and copy flag are read
            // from it before the try block, so a missing view model throws out of Save instead of
            // being logged.
            PlateControlViewModel plateControlViewModel = this.DataContext as PlateControlViewModel;
            XElement elementItem = new XElement("PlateControl");
            XElement xeProperty = new XElement("PlateProperty");
            #region 属性设置
            // The bool is written as lowercase "true" or "false", which is exactly the string
            // LoadPlateItem compares IsPlateControlCopy against.
            elementItem.SetAttributeValue("PlateControlType", plateControlViewModel.ControlExtendType);
            elementItem.SetAttributeValue("IsPlateControlCopy", plateControlViewModel.PlateControlModel.IsPlateControlCopy);
            try
            {
                // Only the seven listed types write properties; any other type leaves
                // PlateProperty empty, and LoadPlateItem would then fail on the missing Width and
                // log the error.
                switch (plateControlViewModel.ControlExtendType)
                {
                    case PlateControlType.Content:
                    case PlateControlType.NoSeqContent:
                    case PlateControlType.SeqContent:
                        // Text plates hold a PlateTextControl whose content is a Grid with the
                        // placeholder at child 0 and the editable RichTextBox at child 1; this
                        // code depends on that child order.
                        Grid textContent = (this.Content as PlateTextControl).Content as Grid;
                        TextBlock textBlock = textContent.Children[0] as TextBlock;
                        RichTextBox richTextBox = textContent.Children[1] as RichTextBox;
                        // The whole FlowDocument is stored as XAML text in the Content element, so
                        // formatting and lists round-trip through
                        // XamlContentReader.ParseFlowDocument on load.
                        string text = System.Windows.Markup.XamlWriter.Save(richTextBox.Document);
                        xeProperty.Add(new XElement("Content", text));
                        xeProperty.Add(Utils.SaveFontModel(plateControlViewModel.PlateControlModel.TextFontModel));
                        xeProperty.Add(Utils.SaveStyleModel(plateControlViewModel.PlateControlModel.StylesItemModel));
                        // Sizes come from the RichTextBox, not from this control; XAttribute
                        // writes doubles in invariant form (12.5 becomes "12.5"), matching the
                        // InvariantCulture parsing in LoadPlateItem.
                        xeProperty.SetAttributeValue("Width", richTextBox.Width);
                        xeProperty.SetAttributeValue("Height", richTextBox.Height);
                        xeProperty.SetAttributeValue("MinHeight", richTextBox.MinHeight);
                        xeProperty.SetAttributeValue("RecVisibility", plateControlViewModel.RecVisibility);
                        xeProperty.SetAttributeValue("HorizontalAlignment", richTextBox.HorizontalAlignment);
                        // The saved VerticalAlignment is the box's VerticalContentAlignment, and
                        // LoadPlateItem restores it to that same property.
                        xeProperty.SetAttributeValue("VerticalAlignment", richTextBox.VerticalContentAlignment);
                        xeProperty.SetAttributeValue("TextHorizontalAlignment", plateControlViewModel.PlateControlModel.TextFontModel.FontAlign);
                        break;
                    case PlateControlType.IamgeContent:
                    case PlateControlType.PlayBackContent:
                    case PlateControlType.Image:
                    case PlateControlType.Media:
                        // File plates store this control's own size, the inner UserControl's
                        // alignment and the font model, but no content or style.
                        xeProperty.SetAttributeValue("Width", this.Width);
                        xeProperty.SetAttributeValue("Height", this.Height);
                        xeProperty.SetAttributeValue("HorizontalAlignment", (this.Content as UserControl).HorizontalAlignment);
                        xeProperty.SetAttributeValue("VerticalAlignment", (this.Content as UserControl).VerticalAlignment);
                        xeProperty.Add(Utils.SaveFontModel(plateControlViewModel.PlateControlModel.TextFontModel));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown: PlateProperty is still appended below with
                // whatever attributes were set before the failure.
                Log.Error("Save PlateControl Property Info Error[{0}].", ex.Message);
            }
            elementItem.Add(xeProperty);
            #endregion
            return elementItem;

        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            XElement xeProperty = item.FirstNode as XElement;
            // The attribute must name a PlateControlType member exactly; a missing attribute or
            // unknown name throws here, outside LoadPlateItem's error handling.
            PlateControlType plateType = (PlateControlType)Enum.Parse(typeof(PlateControlType), item.Attribute("PlateControlType").Value);
            // The result is a new PlateControl, not this instance.
            return LoadPlateItem(plateType, item);
        }
        /// <summary>
        /// 根据属性值生成form
        /// </summary>
        /// <param name="elementItem"></param>
        /// <returns></returns>
        public PlateControl LoadPlateItem(PlateControlType plateControlType, XElement item)
        {
            // A new view model and control are built on every call. The returned control gets this
            // view model as DataContext even if parsing fails midway, in which case its Content
            // may be unset.
            PlateControlViewModel plateControlViewModel = new PlateControlViewModel();
            PlateControlText plateControlText = new PlateControlText();
            PlateControl testItem = new PlateControl();
            #region 属性设置
            try
            {
                // Width, Height and both alignments are required for every plate type; a missing
                // attribute raises an exception that the catch logs, skipping the rest of the
                // setup.
                XElement xeProperty = (item.FirstNode as XElement);
                double width = double.Parse(xeProperty.Attribute("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
                double height = double.Parse(xeProperty.Attribute("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
                HorizontalAlignment horizontalAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), xeProperty.Attribute("HorizontalAlignment").Value);
                VerticalAlignment verticalAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), xeProperty.Attribute("VerticalAlignment").Value);
                switch (plateControlType)
                {
                    case PlateControlType.Content:
                    case PlateControlType.NoSeqContent:
                    case PlateControlType.SeqContent:
                        // MinHeight is read for text plates only; PlateTextControl's TextChanged
                        // handler auto-resizes only when it is non-zero.
                        double minHeight = double.Parse(xeProperty.Attribute("MinHeight").Value, System.Globalization.CultureInfo.InvariantCulture);
                        plateControlViewModel.ControlExtendType = plateControlType;
                        // Only the exact string "Hidden" changes RecVisibility; any other value
                        // keeps the view model's default.
                        if (xeProperty.Attribute("RecVisibility").Value == "Hidden")
                        {
                            plateControlViewModel.RecVisibility = Visibility.Hidden;
                        }
                        TextAlignment textHorizontalAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), xeProperty.Attribute("TextHorizontalAlignment").Value);
                        //设置textContent
                        PlateTextControl plateTextControl = new PlateTextControl();
                        // Child 1 of the new control's grid is the editable box that receives the
                        // saved size, alignment and document.
                        RichTextBox richTextBox = (plateTextControl.Content as Grid).Children[1] as RichTextBox;
                        richTextBox.Width = width;
                        richTextBox.Height = height;
                        richTextBox.MinHeight = minHeight;
                        richTextBox.HorizontalAlignment = horizontalAlignment;
                        richTextBox.VerticalContentAlignment = verticalAlignment;
                        richTextBox.SetValue(Block.TextAlignmentProperty, textHorizontalAlignment);
                        // When the saved XAML yields no document, an empty FlowDocument is used so
                        // the box always has one.
                        richTextBox.Document = XamlContentReader.ParseFlowDocument(xeProperty.Element("Content").Value) ?? new FlowDocument();
                        // A FontModels element is loaded through Utils.LoadFontModel. Otherwise
                        // the FontModel element's text is read as XAML, and a result that is not a
                        // FontModel keeps the current model. If neither element exists, the Value
                        // access throws and the catch logs it.
                        if (xeProperty.Element("FontModels") != null)
                        {
                            plateControlViewModel.PlateControlModel.TextFontModel = Utils.LoadFontModel(xeProperty.Element("FontModels"));
                        }
                        else
                        {
                            plateControlViewModel.PlateControlModel.TextFontModel = XamlContentReader.Load(xeProperty.Element("FontModel").Value) as FontModel ?? plateControlViewModel.PlateControlModel.TextFontModel;
                        }
                        // Styles use the same two-element fallback as the font model.
                        if (xeProperty.Element("StylesItemModels") != null)
                        {
                            plateControlViewModel.PlateControlModel.StylesItemModel = Utils.LoadStylesItemModel(xeProperty.Element("StylesItemModels"));
                        }
                        else
                        {
                            plateControlViewModel.PlateControlModel.StylesItemModel = XamlContentReader.Load(xeProperty.Element("StylesItemModel").Value) as StylesItemModel ?? plateControlViewModel.PlateControlModel.StylesItemModel;
                        }
                        // The placeholder path runs only for an original plate (IsPlateControlCopy
                        // "false") whose IsPresent attribute exists and is "false". Every other
                        // combination, including a missing IsPresent, marks the plate as a copy
                        // and shows the editor directly.
                        if (item.Attribute("IsPlateControlCopy").Value == "false" && item.Attribute("IsPresent") != null && item.Attribute("IsPresent").Value == "false")
                        {
                            // Child 0 becomes a read-only placeholder showing the type's default
                            // text from controlTextList, aligned like the editor.
                            RichTextBox richTextBox1 = (plateTextControl.Content as Grid).Children[0] as RichTextBox;
                            richTextBox1.AppendText(plateControlText.controlTextList[plateControlType]);
                            richTextBox1.HorizontalAlignment = horizontalAlignment;
                            richTextBox1.VerticalContentAlignment = verticalAlignment;
                            TextRange textRange = new TextRange(richTextBox1.Document.ContentStart, richTextBox1.Document.ContentEnd);
                            // The colour comes from the font model loaded above, so font loading
                            // must happen before this step.
                            textRange.ApplyPropertyValue(TextElement.ForegroundProperty, plateControlViewModel.PlateControlModel.TextFontModel.FontForeground);
                            richTextBox1.SetValue(Block.TextAlignmentProperty, textHorizontalAlignment);
                            if (plateControlType == PlateControlType.SeqContent)
                            {
                                // Sequence plates get a bullet list in the placeholder, matching
                                // the list format of the editor.
                                EditingCommands.ToggleBullets.Execute(null, richTextBox1);
                            }
                            // Shows the editor if it already holds real text, otherwise shows the
                            // placeholder according to the display mode. The mode is read from
                            // this instance's ParentDesignerCanvas, not the new control's.
                            JudgeVisibilty(richTextBox, richTextBox1, plateControlType);
                            richTextBox1.IsReadOnly = true;
                        }
                        else
                        {
                            plateControlViewModel.PlateControlModel.IsPlateControlCopy = true;
                            richTextBox.Visibility = Visibility.Visible;
                        }
                        // 加载有序列表时列表项符号错误bug(输入 【1. 】 等类似的)
                        // 加载列表项被删除，不显示bug
                        if (plateControlType == PlateControlType.SeqContent)
                        {
                            // The caret's paragraph is captured first so that its parent list can
                            // be adjusted below.
                            Paragraph currentParagraph = richTextBox.Selection.Start.Paragraph;
                            string curText = RichTextBoxUtils.ReplaceFirstStr(
                                new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd).Text, "\t\r\n");
                            // A document whose only text is a lone bullet counts as an empty list.
                            // With IsPresent "true" its blocks are removed so no stray marker
                            // shows; otherwise the caret's list marker is reset to Disc.
                            if (curText == "•")
                            {
                                if (item.Attribute("IsPresent") != null
                                    && item.Attribute("IsPresent").Value == "true")
                                {
                                    FlowDocument curDocument = richTextBox.Document;
                                    curDocument.Blocks.Clear();
                                }
                                else if (currentParagraph.Parent is ListItem)
                                {
                                    ((ListItem)currentParagraph.Parent).List.MarkerStyle = TextMarkerStyle.Disc;
                                }
                            }

                        }
                        testItem.Content = plateTextControl;
                        break;
                    case PlateControlType.IamgeContent:
                    case PlateControlType.PlayBackContent:
                    case PlateControlType.Image:
                    case PlateControlType.Media:
                        // File plates build their content only when the item element has no
                        // Content attribute; otherwise Content stays unset.
                        if (item.Attribute("Content") == null)
                        {
                            plateControlViewModel.ControlExtendType = plateControlType;
                            // The factory receives the enum name as a string (plateControlType +
                            // "" gives "Image" for Image) together with the type's default text.
                            PlateFileControl plateFileControl = PlateControlFactory.CreatePlateFileControl(plateControlType + "", plateControlText.controlTextList[plateControlType]);
                            if (xeProperty.Element("FontModels") != null)
                            {
                                plateControlViewModel.PlateControlModel.TextFontModel = Utils.LoadFontModel(xeProperty.Element("FontModels"));
                            }
                            else
                            {
                                plateControlViewModel.PlateControlModel.TextFontModel = XamlContentReader.Load(xeProperty.Element("FontModel").Value) as FontModel ?? plateControlViewModel.PlateControlModel.TextFontModel;
                            }
                            testItem.Content = plateFileControl;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Laod PlateControl Property Info Error[{0}].", ex.Message);
            }
            #endregion
            testItem.DataContext = plateControlViewModel;
            return testItem;
        }
        /// <summary>
        /// 判断空心圆框框的显示与否
        /// </summary>
        private void JudgeVisibilty(RichTextBox richTextBox, RichTextBox textBlock, PlateControlType plateControlType)
        {
            // For Content and NoSeqContent, any text left after ReplaceFirstStr with "\r\n"
            // counts. SeqContent also rejects text that reduces to a lone "•" under "\t\r\n", so
            // an empty bullet item counts as empty. Other types leave hasText false.
            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            bool hasText = false;
            switch (plateControlType)
            {
                case PlateControlType.Content:
                case PlateControlType.NoSeqContent:
                    if (textRange != null && RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\r\n") != "")
                    {
                        hasText = true;
                    }
                    break;
                case PlateControlType.SeqContent:
                    if (textRange != null && RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\t\r\n") != "•"
                        && RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\r\n") != "")
                    {
                        hasText = true;
                    }
                    break;
            }
            if (hasText)
            {
                richTextBox.Visibility = Visibility.Visible;
                textBlock.Visibility = Visibility.Hidden;
            }
            else
            {
                richTextBox.Visibility = Visibility.Hidden;
                // With no text, the placeholder shows only in Edit mode. ParentDesignerCanvas must
                // be a DesignerCanvas here; otherwise the cast yields null and the DisplayMode
                // access throws.
                if ((ParentDesignerCanvas as DesignerCanvas).DisplayMode == DisplayMode.Edit)
                {
                    // 编辑环境下显示空心圆框框
                    textBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    // 非编辑环境下不显示空心圆框框
                    textBlock.Visibility = Visibility.Hidden;
                }
            }
        }

        #region IElementControl 成员

        /// <summary>
        /// ControlSizeChanged expects this to be a DesignerItem whose Content is a UserControl
        /// wrapping the inner text or file control.
        /// </summary>
        public FrameworkElement ParentDesignerItem
        {
            get;
            set;
        }

        /// <summary>
        /// Expected to be a DesignerCanvas: JudgeVisibilty reads its DisplayMode and
        /// ControlSizeChanged caps heights by its ActualHeight.
        /// </summary>
        public FrameworkElement ParentDesignerCanvas
        {
            get;
            set;
        }

        #endregion

        #region ISizeChangedControl 成员

        /// <summary>
        /// Each link of the item, plate and inner-control chain is null-checked, so a missing or
        /// differently typed level makes the call a no-op.
        /// </summary>
        public void ControlSizeChanged()
        {
            if (this.ParentDesignerItem != null)
            {
                DesignerItem designerItem = this.ParentDesignerItem as DesignerItem;
                if (designerItem != null)
                {
                    UserControl testItem = designerItem.Content as UserControl;
                    if (testItem != null)
                    {
                        UserControl solutionItem = testItem.Content as UserControl;
                        if (solutionItem != null)
                        {
                            if (designerItem.ChildTypeExtend == DesignerItemType.PlateWithContent)//数据内容
                            {
                                if (solutionItem.Content is Grid)
                                {
                                    Grid grid = solutionItem.Content as Grid;
                                    RichTextBox richTextBox = grid.Children[1] as RichTextBox;
                                    // The measured text height is raised to the item's current
                                    // inner height, so the item does not shrink unless the canvas
                                    // cap applies. With ITMEPADDING 10, an item 100 high that
                                    // measures 60 gets max(90, 60) = 90 and stays 100; measuring
                                    // 150 makes it 160.
                                    double height = RichTextBoxUtils.CalRichTextBoxHeight(richTextBox);
                                    // 最小高度检测
                                    height = Math.Max(designerItem.Height - GlobalConfig.ITMEPADDING, height);
                                    // 设计视图高度检测
                                    if (ParentDesignerCanvas.ActualHeight != 0 && ParentDesignerCanvas.ActualHeight != 10)
                                    {
                                        // When the canvas ActualHeight is neither 0 nor 10, the
                                        // content height is capped to fit inside it. A 500-high
                                        // canvas with DESIGNERCANVASPADDING 20 and ITMEPADDING 10
                                        // caps it at 470.
                                        height = Math.Min(
                                        ParentDesignerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING - GlobalConfig.ITMEPADDING, height);
                                    }
                                    // The outer item gets the padding back on top of the content
                                    // height.
                                    designerItem.Height = height + GlobalConfig.ITMEPADDING;
                                    // The width is the item width less horizontal padding and
                                    // ITMEPADDING, never below the PlateControl's MinWidth, and is
                                    // set on all three layers at once.
                                    testItem.Width = solutionItem.Width = richTextBox.Width = Math.Max(designerItem.Width - (designerItem.Padding.Left + designerItem.Padding.Right) - GlobalConfig.ITMEPADDING, testItem.MinWidth);
                                    testItem.Height = solutionItem.Height = richTextBox.Height = height;
                                    designerItem.MinHeight = height;
                                }
                            }
                            else if (designerItem.ChildTypeExtend == DesignerItemType.PlateWithImage
                                || designerItem.ChildTypeExtend == DesignerItemType.PlateWithPlayBack)
                            {
                                // Image and playback plates fill the item's padded area, bounded
                                // below by the PlateControl's MinWidth and MinHeight; other item
                                // types are left unchanged.
                                UserControl plateFileControl = testItem.Content as UserControl;

                                testItem.Width = plateFileControl.Width = Math.Max(designerItem.Width - (designerItem.Padding.Left + designerItem.Padding.Right) - GlobalConfig.ITMEPADDING, testItem.MinWidth);
                                testItem.Height = plateFileControl.Height = Math.Max(designerItem.Height - (designerItem.Padding.Top + designerItem.Padding.Bottom) - GlobalConfig.ITMEPADDING, testItem.MinHeight);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
