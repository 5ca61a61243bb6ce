/*
 * Hosts a WPF shape whose rich-text label sits in an inset box sized by four fractional
 * coefficients, and turns the shape to and from XML. Resizing and typing both feed the same view
 * model: size changes set the text box's maximum size and margin, and edits set the width the text
 * needs; the shown width is the smaller of the two. Save writes the shape's properties under a
 * Shape/ShapeProperty pair of elements, and Load reads that layout back into a fresh instance. The
 * focus methods show the text box before editing and hide it again while it is empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Linq;
using System.Windows.Markup;
using System.IO;
using System.Xml;
using System.Globalization;

using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.Common;
using Utils = TeacherAssistant.CoursewareEditor.BasicElements.Common.Utils;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View
{
    /// <summary>
    /// CommonShape.xaml 的交互逻辑
    /// </summary>
    public partial class CommonShape : UserControl, IElementControl, IScaleControl, IParentControl, IFocusControl, IDeleteRelease
    {
        #region ViewModel 数据
        /// <summary>
        /// View model that is also the DataContext; Load swaps in a new one, so bindings follow it
        /// only after DataContext is set again.
        /// </summary>
        private CommonShapeViewModel Data;

        #endregion

        /// <summary>
        /// The font alignment is set after the view model is built so shape text starts centred.
        /// </summary>
        public CommonShape()
        {
            InitializeComponent();
            Data = new CommonShapeViewModel();
            this.DataContext = Data;
            Data.ShapeModel.ShapeFont.FontAlign = TextAlignment.Center;
        }

        /// <summary>
        /// Coefficients are fractions of the control's size. Example: width 200, LeftCoefficient
        /// 0.2, WidthCoefficient 0.6 gives TextMaxWidth 120, a left margin of 40 and a right margin
        /// of 200*(1-0.2-0.6)=40.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            Data.ShapeModel.TextMaxWidth = sizeInfo.NewSize.Width * Data.WidthCoefficient;
            Data.ShapeModel.TextMaxHeight = sizeInfo.NewSize.Height * Data.HeightCoefficient;
            Data.ShapeModel.TextMargn = new Thickness(
                sizeInfo.NewSize.Width * Data.LeftCoefficient,
                sizeInfo.NewSize.Height * Data.TopCoefficient,
                sizeInfo.NewSize.Width * (1 - Data.LeftCoefficient - Data.WidthCoefficient),
                sizeInfo.NewSize.Height * (1 - Data.TopCoefficient - Data.HeightCoefficient));
            // Re-clamps against the new maximum so text measured earlier never overflows a
            // shrunken shape.
            Data.ShapeModel.TextWidth = Math.Min(Data.ShapeModel.WritingWidth, Data.ShapeModel.TextMaxWidth);
        }

        #region 控件事件
        private void RichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            RichTextBox rtb = sender as RichTextBox;
            TextRange textRange = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            if (Data != null)
            {
                // Measures the text with line breaks removed, at the font's largest size, so the
                // width fits the widest run.
                Data.ShapeModel.WritingWidth = RichTextBoxUtils.MeasureTextWidth(textRange.Text.Replace("\r\n", ""),
                (this.DataContext as CommonShapeViewModel).ShapeModel.ShapeFont.MaxFontSize,
                textRange.GetPropertyValue(TextBlock.FontFamilyProperty).ToString());
                // Adds slack to the measured width: 50 becomes 50*1.4+10 = 80, then is capped by
                // TextMaxWidth.
                Data.ShapeModel.WritingWidth *= 1.4;
                Data.ShapeModel.WritingWidth += 10;
                Data.ShapeModel.TextWidth = Math.Min(Data.ShapeModel.WritingWidth, Data.ShapeModel.TextMaxWidth);
            }
            // A box with no visible text is hidden so an empty label does not show on the shape;
            // FocusControl shows it again.
            if (textRange.Text.Replace("\r\n", "").Length == 0)
            {
                rtb.Visibility = System.Windows.Visibility.Hidden;
            }
            //由BasicRichTextBox控件添加
            (sender as BasicRichTextBox).RefreashMarkerStyle(sender as RichTextBox);
        }
        #endregion

        #region XML 分析
        /// <summary>
        /// The rawitem argument is not read; the result is built only from the view model and the
        /// text box.
        /// </summary>
        public XElement Save(XElement rawitem)
        {
            XElement xroot = new XElement("Shape");
            XElement itemProperty = new XElement("ShapeProperty");

            // The grid's second child is the label's text box; Load, the focus methods and scaling
            // rely on the same index.
            RichTextBox richTextBox = ((this.Content as Grid).Children[1] as RichTextBox);
            string fontFamily = XamlWriter.Save(Data.ShapeModel.ShapeFont);
            // Ensures the fill exists before it is written, so the element always has a value for
            // Load's BrushConverter.
            if (Data.ShapeModel.ShapeFill == null)
                Data.ShapeModel.ShapeFill = new SolidColorBrush();

            string textmargn = XamlWriter.Save(Data.ShapeModel.TextMargn);
            string textContent = XamlWriter.Save(richTextBox.Document);
            // Gives a missing dash array a default so the serialized element is never empty when
            // Load reads it back.
            if (Data.ShapeModel.ShapeStrokeDashArray == null)
            {
                Data.ShapeModel.ShapeStrokeDashArray = new DoubleCollection();
                Data.ShapeModel.ShapeStrokeDashArray.Add(2);
                Data.ShapeModel.ShapeStrokeDashArray.Add(0);
            }
            string shapeStrokeDashArray = XamlWriter.Save(Data.ShapeModel.ShapeStrokeDashArray);
            // Visibility is stored as "1" or "0"; Load shows the text box only for "1".
            string isTextVisibility = "";
            if (richTextBox.Visibility == Visibility.Visible)
                isTextVisibility = "1";
            else
                isTextVisibility = "0";

            // Numbers placed in elements are written culture-invariantly, which matches Load's
            // InvariantCulture parsing.
            itemProperty.Add(new XElement("ShapeOpacity", Data.ShapeModel.ShapeOpacity));
            itemProperty.Add(Utils.SaveFontModel(Data.ShapeModel.ShapeFont));

            itemProperty.Add(new XElement("WidthCoefficient", Data.WidthCoefficient));
            itemProperty.Add(new XElement("HeightCoefficient", Data.HeightCoefficient));
            itemProperty.Add(new XElement("LeftCoefficient", Data.LeftCoefficient));
            itemProperty.Add(new XElement("TopCoefficient", Data.TopCoefficient));

            itemProperty.Add(new XElement("ShapeStrokeDashCap", Data.ShapeModel.ShapeStrokeDashCap));
            // Brushes and the geometry are stored in their text form, which Load parses back with
            // BrushConverter and Geometry.Parse.
            itemProperty.Add(new XElement("ShapeFill", Data.ShapeModel.ShapeFill));
            itemProperty.Add(new XElement("ShapeStroke", Data.ShapeModel.ShapeStroke));
            itemProperty.Add(new XElement("ShapeGraph", Data.ShapeModel.ShapeGraph));

            itemProperty.Add(new XElement("TextMaxWidth", Data.ShapeModel.TextMaxWidth));
            itemProperty.Add(new XElement("WritingWidth", Data.ShapeModel.WritingWidth));
            itemProperty.Add(new XElement("TextWidth", Data.ShapeModel.TextWidth));
            itemProperty.Add(new XElement("TextMaxHeight", Data.ShapeModel.TextMaxHeight));

            itemProperty.Add(new XElement("TextMargn", textmargn));
            itemProperty.Add(new XElement("TextContent", textContent));

            itemProperty.Add(new XElement("ShapeStrokeDashArray", shapeStrokeDashArray));
            itemProperty.Add(new XElement("ShapeStrokeThickness", Data.ShapeModel.ShapeStrokeThickness));
            itemProperty.Add(new XElement("IsTextVisitble", isTextVisibility));
            xroot.Add(itemProperty);

            return xroot;
        }

        /// <summary>
        /// Builds and returns a new control instead of filling this one. Missing numeric elements
        /// make double.Parse throw.
        /// </summary>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Expects the ShapeProperty element to be the first child node of the Shape element.
            XElement itemProperty = item.FirstNode as XElement;
            CommonShape newShape = new CommonShape();

            // Replaces the view model the constructor made, so every property below is set on a
            // fresh model.
            newShape.Data = new CommonShapeViewModel();

            //形状的文字和属性
            ((newShape.Content as Grid).Children[1] as RichTextBox).Document = XamlContentReader.ParseFlowDocument(itemProperty.Element("TextContent").Value) ?? new FlowDocument();

            // Uses the FontModels element when present and falls back to a XAML ShapeFont element
            // otherwise, keeping a default font if that does not load.
            if (itemProperty.Element("FontModels") != null)
                newShape.Data.ShapeModel.ShapeFont = Utils.LoadFontModel(itemProperty.Element("FontModels"));
            else
            {
                newShape.Data.ShapeModel.ShapeFont = new FontModel();
                newShape.Data.ShapeModel.ShapeFont = XamlContentReader.Load(itemProperty.Element("ShapeFont").Value) as FontModel ?? newShape.Data.ShapeModel.ShapeFont;
            }
            newShape.Data.ShapeModel.ShapeOpacity = double.Parse((string)itemProperty.Element("ShapeOpacity"), CultureInfo.InvariantCulture);
            
            BrushConverter converter = new BrushConverter();
            newShape.Data.ShapeModel.ShapeFill = (Brush)converter.ConvertFromString((string)itemProperty.Element("ShapeFill"));
            newShape.Data.ShapeModel.ShapeStroke = (Brush)converter.ConvertFromString((string)itemProperty.Element("ShapeStroke"));
            newShape.Data.ShapeModel.ShapeGraph = Geometry.Parse((string)itemProperty.Element("ShapeGraph"));

            newShape.Data.ShapeModel.TextMaxWidth = double.Parse((string)itemProperty.Element("TextMaxWidth"), CultureInfo.InvariantCulture);
            newShape.Data.ShapeModel.WritingWidth = double.Parse((string)itemProperty.Element("WritingWidth"), CultureInfo.InvariantCulture);
            newShape.Data.ShapeModel.TextWidth = double.Parse((string)itemProperty.Element("TextWidth"), CultureInfo.InvariantCulture);
            newShape.Data.ShapeModel.TextMaxHeight = double.Parse((string)itemProperty.Element("TextMaxHeight"), CultureInfo.InvariantCulture);

            newShape.Data.WidthCoefficient = double.Parse((string)itemProperty.Element("WidthCoefficient"), CultureInfo.InvariantCulture);
            newShape.Data.HeightCoefficient = double.Parse((string)itemProperty.Element("HeightCoefficient"), CultureInfo.InvariantCulture);
            newShape.Data.LeftCoefficient = double.Parse((string)itemProperty.Element("LeftCoefficient"), CultureInfo.InvariantCulture);
            newShape.Data.TopCoefficient = double.Parse((string)itemProperty.Element("TopCoefficient"), CultureInfo.InvariantCulture);
            // A missing dash cap defaults to Flat.
            if (itemProperty.Element("ShapeStrokeDashCap") != null)
            {
                newShape.Data.ShapeModel.ShapeStrokeDashCap = (System.Windows.Media.PenLineCap)Enum.Parse(typeof(System.Windows.Media.PenLineCap), (string)itemProperty.Element("ShapeStrokeDashCap"));
            }
            else
            {
                newShape.Data.ShapeModel.ShapeStrokeDashCap = System.Windows.Media.PenLineCap.Flat;
            }
            // If the margin XAML does not load as a Thickness, the view model's default margin is
            // kept; the dash array has the same fallback.
            newShape.Data.ShapeModel.TextMargn = XamlContentReader.Load(itemProperty.Element("TextMargn").Value) as Thickness? ?? newShape.Data.ShapeModel.TextMargn;

            newShape.Data.ShapeModel.ShapeStrokeDashArray = XamlContentReader.Load(itemProperty.Element("ShapeStrokeDashArray").Value) as DoubleCollection ?? newShape.Data.ShapeModel.ShapeStrokeDashArray;
            newShape.Data.ShapeModel.ShapeStrokeThickness = double.Parse((string)itemProperty.Element("ShapeStrokeThickness"), CultureInfo.InvariantCulture);
            // Must follow the loads above so the bindings point at the filled model, not the one
            // created in the constructor.
            newShape.DataContext = newShape.Data;
            string isTextVisibility = (string)itemProperty.Element("IsTextVisitble");
            // Only "1" shows the text; any other value leaves the box's visibility as it is.
            if (isTextVisibility == "1")
                ((newShape.Content as Grid).Children[1] as RichTextBox).Visibility = Visibility.Visible;
            ((newShape.Content as Grid).Children[1] as RichTextBox).IsReadOnly = !isEdited;
            return newShape;
        }
        #endregion

        /// <summary>
        /// Requires ParentDesignerCanvas to be a Core.DesignerCanvas whose current scale is applied
        /// to the text box.
        /// </summary>
        public void SetRichTextBoxScale()
        {
            RichTextBoxUtils.SetControlScale(((this.Content as Grid).Children[1] as RichTextBox), (ParentDesignerCanvas as Core.DesignerCanvas).CurrentScale);
        }

        public System.Windows.FrameworkElement ParentDesignerItem
        {
            get;
            set;
        }

        public System.Windows.FrameworkElement ParentDesignerCanvas
        {
            get;
            set;
        }

        /// <summary>
        /// 聚焦
        /// </summary>
        /// <returns></returns>
        public RichTextBox FocusControl()
        {
            // Returns null when the content is not a grid or its second child is not a rich text
            // box.
            RichTextBox txt = null;
            Grid grid = this.Content as Grid;
            if (grid != null)
            {
                txt = grid.Children[1] as RichTextBox;
                if (txt != null)
                {
                    // Shows a text box hidden for being empty so it can take the caret.
                    if (txt.Visibility != System.Windows.Visibility.Visible)
                        txt.Visibility = System.Windows.Visibility.Visible;
                    try
                    {
                        TextPointer txtPointer = txt.Document.ContentEnd;
                        // Focuses only when the caret rectangle at the end of the document has
                        // non-negative size; Rect.Empty has negative-infinite size, so that case
                        // is skipped.
                        Rect rectangle = txtPointer.GetCharacterRect(LogicalDirection.Forward);
                        if (rectangle.Width >= 0 && rectangle.Height >= 0)
                        {
                            txt.Focus();
                            BasicRichTextBox br = txt as BasicRichTextBox;
                            if (br != null)
                                br.TextCarePointer = txt.CaretPosition;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and the text box is still returned to the caller.
                        Logger.Log.Error("双击聚焦报错" + ex.Message);
                    }
                }
            }
            return txt;
        }

        /// <summary>
        /// 形状没有选中空的文本聚焦处理
        /// </summary>
        public void FocusableControl()
        {
            // Mirrors the empty-text hiding in RichTextBox_TextChanged, for a shape that is not
            // selected.
            RichTextBox txt = null;
            Grid grid = this.Content as Grid;
            if (grid != null)
            {
                txt = grid.Children[1] as RichTextBox;
            }
            if (txt != null)
            {
                TextRange textRange = new TextRange(txt.Document.ContentStart, txt.Document.ContentEnd);
                if (textRange.Text.Replace("\r\n", "").Length == 0)
                {
                    txt.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        #region 资源释放
        /// <summary>
        /// Clears the view model; RichTextBox_TextChanged checks Data for null and skips the width
        /// update afterwards.
        /// </summary>
        public void ReleaseObject()
        {
            this.DataContext = null;
            Data = null;
        }
        #endregion
    }
}
