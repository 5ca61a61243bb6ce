/*
 * A WPF user control that hosts a RichTextBox inside a designer item on a designer canvas and
 * keeps the box, the control and the item sized to the text. Text and size events measure the
 * content through RichTextBoxUtils, clamp the result against the canvas height and the item width,
 * and write it back to the control, the box and the item. When the item belongs to a group, each
 * of these handlers also refreshes the group's items and scale list. Save writes the document as
 * XAML, plus the font and style models, the size and the alignment, into an "RTBTextProperty"
 * element wrapped in "RTBText". Load reads that element back into a new instance whose DataContext
 * holds the font and style models.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.Common;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using Utils = TeacherAssistant.CoursewareEditor.BasicElements.Common.Utils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.RichEditorBox.View
{
    /// <summary>
    /// 富文本编辑器
    /// </summary>
    public partial class RTBText : UserControl, IElementControl, IScaleControl, IParentControl, ISizeChangedControl, IFocusControl
    {
        /// <summary>
        /// Points to this instance itself, set first in the constructor; handlers use it to set the
        /// control's own Height together with the inner box's.
        /// </summary>
        public RTBText rtbText;
        System.Windows.Controls.RichTextBox textEditTextBox;
        /// <summary>
        /// The inner editor found by the constructor; it stays null if the root content is not a
        /// Grid whose second child is a RichTextBox, and most members use it without checking.
        /// </summary>
        public System.Windows.Controls.RichTextBox TextEditTextBox
        {
            get
            {
                return textEditTextBox;
            }
            set
            {
                textEditTextBox = value;
            }
        }

        /// <summary>
        /// Width and Height are applied to the inner box, not to the control; the minimums of 48
        /// high and 40 wide keep the box from collapsing when content measurement returns less. The
        /// box is looked up as Children[1] of the root Grid, and Load uses the same position.
        /// </summary>
        public RTBText(double Width, double Height, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            rtbText = this;
            InitializeComponent();

            Grid grid = this.Content as Grid;
            if (grid != null)
            {
                RichTextBox richTextBox = grid.Children[1] as RichTextBox;
                if (richTextBox != null)
                {
                    TextEditTextBox = richTextBox;
                    richTextBox.Height = Height;
                    richTextBox.MinHeight = 48;
                    richTextBox.Width = Width;
                    richTextBox.MinWidth = 40;
                    richTextBox.HorizontalAlignment = horizontalAlignment;
                }
            }
        }

        /// <summary>
        /// Recomputes the item's size from the content after every edit, then refreshes the marker
        /// style of the box; the marker refresh runs even when sizing is skipped.
        /// </summary>
        private void RichTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            RichTextBox richTextBox = sender as RichTextBox;

            DesignerItem item = this.ParentDesignerItem as DesignerItem;

            // Sizing is skipped while the control has no visual parent, so an editor not yet
            // placed on the canvas leaves its item untouched.
            if (VisualTreeHelper.GetParent(this.rtbText) != null)
            {
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);

                double heightCopy = RichTextBoxUtils.CalRichTextBoxHeight(richTextBox);
                // Negative canvas offsets count as 0, so the available height is measured from the
                // canvas top edge.
                double top = Math.Max(0, Canvas.GetTop(ParentDesignerItem));
                double left = Math.Max(0, Canvas.GetLeft(ParentDesignerItem));

                // Example with canvas height H and padding P: content 300 high at top 600 fits
                // when 900 + P < H, and the item and box both become 300. Otherwise the box is cut
                // to H − 600 − P, but at least 1, and the item is stretched to H − 600. The item
                // then ends exactly at the canvas bottom and is P taller than the box.
                if (heightCopy + top + GlobalConfig.ITMEPADDING < GlobalConfig.DESIGNERCANVASHEIGHT)
                {
                    ParentDesignerItem.Height = heightCopy;
                    rtbText.Height = richTextBox.Height = ParentDesignerItem.Height;
                }
                else
                {
                    rtbText.Height = richTextBox.Height = Math.Max(GlobalConfig.DESIGNERCANVASHEIGHT - top - GlobalConfig.ITMEPADDING, 1);
                    ParentDesignerItem.Height = GlobalConfig.DESIGNERCANVASHEIGHT - top;
                }

                // The width is the measured content width, at least the control's MinWidth, plus
                // the left padding, capped at the item's width. It is stored as RtbTextWriteWidth,
                // which ControlSizeChanged later uses as a lower bound.
                double width = RichTextBoxUtils.CalRichTextBoxWidth(richTextBox, this.ParentDesignerItem.ActualWidth);
                width = Math.Max(rtbText.MinWidth, width);
                richTextBox.Width = Math.Min((width + GlobalConfig.ITMEPADDINGLEFT), ParentDesignerItem.Width);

                (this.ParentDesignerItem as DesignerItem).RtbTextWriteWidth = richTextBox.Width;

                // The item counts as written only when the text left after ReplaceFirstStr with
                // "\r\n" is not empty.
                if (RichTextBoxUtils.ReplaceFirstStr(range.Text, "\r\n").Length > 0)
                {
                    (this.ParentDesignerItem as DesignerItem).IsTextEditorWrite = true;
                }
                else
                {
                    (this.ParentDesignerItem as DesignerItem).IsTextEditorWrite = false;
                }

                // Only grouped items, those with a non-empty ParentID and a RootItem, refresh
                // their group, so the group's bounds and scale list follow the resized child.
                DesignerCanvas designerCanvas = this.ParentDesignerCanvas as DesignerCanvas;
                if (item != null 
                    && item.ParentID != Guid.Empty
                    && item.RootItem != null
                    && designerCanvas != null)
                {
                    GroupService.RefreashGroupItem(item.RootItem, designerCanvas);
                    GroupService.RefreashGroupScaleList(item.RootItem, designerCanvas);
                }

            }

            (sender as BasicRichTextBox).RefreashMarkerStyle(sender as RichTextBox);
        }

        #region 添加文字框时大小的改变
        /// <summary>
        /// Writes the new width back as a fixed Width on the box. During a resize drag on the
        /// canvas, the height follows the content but never drops below the dragged size. Otherwise
        /// it snaps to the content height. Without a canvas, the drag rule applies.
        /// </summary>
        private void RichTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RichTextBox richTextBox = sender as RichTextBox;
            richTextBox.Width = e.NewSize.Width;


            DesignerCanvas designerCanvas = this.ParentDesignerCanvas as DesignerCanvas;

            double height = RichTextBoxUtils.CalRichTextBoxHeight(richTextBox);
            if (designerCanvas != null)
            {
                if (designerCanvas.mouseState == TeacherAssistant.CoursewareEditor.Core.Model.MouseState.SizeChanged)
                {
                    richTextBox.Height = rtbText.Height = Math.Max(height, e.NewSize.Height);
                }
                else
                {
                    richTextBox.Height = rtbText.Height = height;
                }
            }
            else
            {
                richTextBox.Height = rtbText.Height = Math.Max(height, e.NewSize.Height);
            }



            DesignerItem item = this.ParentDesignerItem as DesignerItem;
            if (item != null
                    && item.ParentID != Guid.Empty
                    && item.RootItem != null
                    && designerCanvas != null)
            {
                GroupService.RefreashGroupItem(item.RootItem, designerCanvas);
                GroupService.RefreashGroupScaleList(item.RootItem, designerCanvas);
            }
        }

        /// <summary>
        /// One-shot flag. Only the first size change of the control copies the box height to the
        /// parent item; later size changes leave the item's height alone.
        /// </summary>
        bool IsBanlanceHeight;
        /// <summary>
        /// Like the box handler, but during a resize drag, and when there is no canvas, the height
        /// is also kept at least as tall as the item. For example, content 80, new size 60 and item
        /// 120 give 120. ParentDesignerItem must already be set here.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RichTextBox richTextBox = this.textEditTextBox;



            DesignerCanvas designerCanvas = this.ParentDesignerCanvas as DesignerCanvas;
            double height = RichTextBoxUtils.CalRichTextBoxHeight(richTextBox);
            if (designerCanvas != null)
            {
                if (designerCanvas.mouseState == TeacherAssistant.CoursewareEditor.Core.Model.MouseState.SizeChanged)
                {
                    richTextBox.Height = rtbText.Height = Math.Max(Math.Max(height, e.NewSize.Height), ParentDesignerItem.Height);


                }
                else
                {
                    richTextBox.Height = rtbText.Height = height;
                }
            }
            else
            {
                richTextBox.Height = rtbText.Height = Math.Max(Math.Max(height, e.NewSize.Height), ParentDesignerItem.Height);
            }

            if (!IsBanlanceHeight)
            {
                this.ParentDesignerItem.Height = richTextBox.Height;
                IsBanlanceHeight = true;
            }
        }
        #endregion

        #region 添加SetLocation
        /// <summary>
        /// True only when a canvas is attached and it is in Play display mode; the drag handlers
        /// ignore input then.
        /// </summary>
        private bool isPlayMode
        {
            get
            {
                DesignerCanvas designerCanvas = this.ParentDesignerCanvas as DesignerCanvas;
                return (designerCanvas != null && designerCanvas.DisplayMode == CoursewareEditor.Core.Model.DisplayMode.Play);
            }
        }
        /// <summary>
        /// Moves the item while the thumb is dragged. Unlike the start and completion handlers,
        /// this gate reads the control's own AllowDrop rather than the item's.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem item = this.ParentDesignerItem as DesignerItem;
            if (item != null && this.AllowDrop && !isPlayMode)
            {
                item.SetControlLocation(item, e);
            }
        }

        private void SetLocation_Started(object sender, DragStartedEventArgs e)
        {
            DesignerItem item = this.ParentDesignerItem as DesignerItem;

            if (item != null && item.AllowDrop && !isPlayMode)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(item);
            }
        }

        private void SetLocation_Completed(object sender, DragCompletedEventArgs e)
        {
            DesignerItem item = this.ParentDesignerItem as DesignerItem;

            if (item != null && item.AllowDrop && !isPlayMode)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(item);
            }
        }
        #endregion
        /// <summary>
        /// A double-click on the drag thumb puts keyboard focus into the editor, so typing can
        /// start from the thumb.
        /// </summary>
        private void dragThumb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var rtb = this.textEditTextBox;
            if (rtb != null)
            {   
                rtb.Focus();
            }
        }

        #region 控件放大缩小

        /// <summary>
        /// 设置富文本比例
        /// </summary>
        public void SetRichTextBoxScale()
        {
            // 获取当前的缩放比
            DesignerCanvas designerCanvas = this.ParentDesignerCanvas as DesignerCanvas;
            // Applies the canvas's CurrentScale to the inner box. ParentDesignerCanvas must be a
            // DesignerCanvas here, as the value is used without a null check.
            RichTextBoxUtils.SetControlScale(textEditTextBox, designerCanvas.CurrentScale);
        }
        #endregion

        /// <summary>
        /// 富文本编辑器保存
        /// </summary>
        /// <param name="rawitem"></param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            // rawitem is not used. The result always holds exactly one child, the property
            // element, which Load reads back as the first node.
            XElement RTBTextModel = new XElement("RTBText");
            RTBTextModel.Add(SaveRTBText(this));
            return RTBTextModel;
        }

        /// <summary>
        /// 富文本载入
        /// </summary>
        /// <param name="item"></param>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Load expects the first node of item to be the element written by SaveRTBText. The
            // sizes are parsed with the invariant culture, which matches how XAttribute formats
            // the doubles on save.
            XElement rTBTextModel = item.FirstNode as XElement;
            double width = double.Parse(rTBTextModel.Attribute("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
            double height = double.Parse(rTBTextModel.Attribute("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
             
            // The alignment is stored as a XAML string; anything that does not load as a
            // HorizontalAlignment falls back to Left.
            HorizontalAlignment horizontalAlignment = XamlContentReader.Load(rTBTextModel.Attribute("RTBTextHorizontalAlignment").Value) as HorizontalAlignment? ?? HorizontalAlignment.Left;
            
            // A new instance is built and returned rather than filling this one, so the caller
            // still has to set its parent item and canvas.
            RTBText rTBText = new RTBText(width, height, horizontalAlignment);
            RTBTextDataModel textDataModel = new RTBTextDataModel();

            RichTextBox richTextBox = (rTBText.Content as Grid).Children[1] as RichTextBox;
            // A document that fails to parse to a FlowDocument is replaced by an empty one.
            richTextBox.Document = XamlContentReader.ParseFlowDocument(rTBTextModel.Element("Content").Value) ?? new FlowDocument();

            // Two layouts are accepted: a "FontModels" element read through Utils.LoadFontModel,
            // or a "FontModel" XAML string. The XAML form keeps the data model's default font
            // model if the string does not load as a FontModel.
            if (rTBTextModel.Element("FontModels") != null)
            {
                textDataModel.TextFontModel = Utils.LoadFontModel(rTBTextModel.Element("FontModels"));
            }
            else
            {
                textDataModel.TextFontModel = XamlContentReader.Load(rTBTextModel.Element("FontModel").Value) as FontModel ?? textDataModel.TextFontModel;
            }

            // Both auto-change flags are switched off on every loaded font model, whichever layout
            // it came from.
            textDataModel.TextFontModel.AutoChangeFamily = false;
            textDataModel.TextFontModel.AutoChangeFontSize = false;

            // The style model is read the same way as the font model, with the "StylesItemModels"
            // element tried first.
            if (rTBTextModel.Element("StylesItemModels") != null)
            {
                textDataModel.StylesItemModel = Utils.LoadStylesItemModel(rTBTextModel.Element("StylesItemModels"));
            }
            else
            {
                textDataModel.StylesItemModel = XamlContentReader.Load(rTBTextModel.Element("StylesItemModel").Value) as StylesItemModel ?? textDataModel.StylesItemModel;
            }
            // The data model becomes the DataContext, which SaveRTBText later reads the font and
            // style models from.
            rTBText.DataContext = textDataModel;

            return rTBText;
        }

        /// <summary>
        /// 保存的时候调用，进行序列化后保存到 XML元素中
        /// </summary>
        /// <param name="rtbText">富文本编辑器</param>
        /// <returns>XML元素</returns>
        public XElement SaveRTBText(RTBText rtbText)
        {
            // The parameter is not used; the inner box of this instance is serialized. DataContext
            // must be an RTBTextDataModel. The saved Width and Height belong to the box, and the
            // constructor applies them back to the box on Load.
            RichTextBox richTextBox = textEditTextBox;
            XElement RTBTextProperty = new XElement("RTBTextProperty");
            string content = XamlWriter.Save(richTextBox.Document);
            RTBTextDataModel textDataModel = DataContext as RTBTextDataModel;
            string RTBTextHorizontalAlignment = XamlWriter.Save(richTextBox.HorizontalAlignment);

            RTBTextProperty.Add(new XElement("Content", content));
            RTBTextProperty.Add(Utils.SaveFontModel(textDataModel.TextFontModel));
            RTBTextProperty.Add(Utils.SaveStyleModel(textDataModel.StylesItemModel));
            RTBTextProperty.SetAttributeValue("Width", richTextBox.Width);
            RTBTextProperty.SetAttributeValue("Height", richTextBox.Height);
            RTBTextProperty.SetAttributeValue("RTBTextHorizontalAlignment", RTBTextHorizontalAlignment);
            return RTBTextProperty;
        }

        public System.Windows.FrameworkElement ParentDesignerItem { get; set; }
        public System.Windows.FrameworkElement ParentDesignerCanvas { get; set; }

        #region 父item大小改变
        /// <summary>
        /// 通过判断父item是否为空来说，设置字体大小和限制长度
        /// </summary>
        public void ControlSizeChanged()
        {
            UserControl control = this;
            if (control != null)
            {
                RichTextBox richTextBox = textEditTextBox;
                if (richTextBox != null)
                {
                    new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                }

                if (ParentDesignerItem != null && ParentDesignerItem is DesignerItem)
                {

                    DesignerItem item = this.ParentDesignerItem as DesignerItem;
                    DesignerCanvas designerCanvas = this.ParentDesignerCanvas as DesignerCanvas;
                    // Example: content 150 wide, left padding 10, recorded write width 200 and
                    // item width 180. max(160, 200) = 200, then min(180, 200) = 180. The width
                    // never falls below the last width recorded by TextChanged or the box
                    // MinWidth, and never exceeds the item.
                    double width = RichTextBoxUtils.CalRichTextBoxWidth(richTextBox, item.ActualWidth);
                    width = Math.Max(width + GlobalConfig.ITMEPADDINGLEFT, item.RtbTextWriteWidth);
                    if (richTextBox != null)
                    {
                        width = Math.Max( richTextBox.MinWidth, width);
                        richTextBox.Width = Math.Min(item.Width, width);
                        
                        // The item's inner content control is stretched to the item's full width.
                        ContentControl content = item.Content as ContentControl;
                        if (content != null)
                        {
                            content.Width = item.Width;
                        }

                        // Height follows the same rule as the size handlers. A resize drag, or a
                        // missing canvas, keeps the box at least as tall as the item; otherwise it
                        // snaps to the content height.
                        double height = RichTextBoxUtils.CalRichTextBoxHeight(richTextBox);

                        if (designerCanvas != null)
                        {
                            if (designerCanvas.mouseState == TeacherAssistant.CoursewareEditor.Core.Model.MouseState.SizeChanged)
                            {
                                richTextBox.Height = control.Height = Math.Max(height, item.Height);
                            }
                            else
                            {
                                richTextBox.Height = control.Height = height;
                            }
                        }
                        else
                        {
                            richTextBox.Height = control.Height = Math.Max(height, item.Height);
                        }
                       
                        // The group holding this item is refreshed so it follows the new size.
                        if (item.ParentID != Guid.Empty
                        && item.RootItem != null
                        && ParentDesignerCanvas != null)
                        {
                            GroupService.RefreashGroupItem(item.RootItem, designerCanvas);
                            GroupService.RefreashGroupScaleList(item.RootItem, designerCanvas);
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Focuses the editor and records its caret position on a BasicRichTextBox, then returns
        /// the box, which may be null.
        /// </summary>
        public RichTextBox FocusControl()
        {
            RichTextBox textBox = textEditTextBox;
            if (textBox != null)
            {
                textBox.Focus();

                BasicRichTextBox basicRichTextBox = textBox as BasicRichTextBox;
                if ( basicRichTextBox != null)
                {
                    basicRichTextBox.TextCarePointer = textBox.CaretPosition;
                }
            }
            return textBox;
        }

        public void FocusableControl()
        {
        }

    }


}
