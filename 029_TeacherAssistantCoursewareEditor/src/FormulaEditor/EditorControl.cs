using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.FormulaEditor
{
    /// <summary>
    /// 公式输入框：对选中内容设置字体、粗斜下划线、颜色，整体对齐和缩放
    /// </summary>
    public class EditorControl : RichTextBox
    {
        private const double ZoomStep = 1.2;

        public EditorControl()
        {
            FontFamily = new FontFamily(TextEquation.FontType);
            FontSize = 24;
        }

        /// <summary>
        /// type为"font"（value为字体名）、"format"（value为bold/italic/underline，on为开或关）、"color"（value为颜色）
        /// </summary>
        public void ChangeFormat(string type, string value, bool on)
        {
            TextRange range = Selection.IsEmpty ? new TextRange(Document.ContentStart, Document.ContentEnd) : new TextRange(Selection.Start, Selection.End);
            switch (type)
            {
                case "font":
                    range.ApplyPropertyValue(TextElement.FontFamilyProperty, new FontFamily(value));
                    break;
                case "format":
                    if (value == "bold")
                    {
                        range.ApplyPropertyValue(TextElement.FontWeightProperty, on ? FontWeights.Bold : FontWeights.Normal);
                    }
                    else if (value == "italic")
                    {
                        range.ApplyPropertyValue(TextElement.FontStyleProperty, on ? FontStyles.Italic : FontStyles.Normal);
                    }
                    else if (value == "underline")
                    {
                        range.ApplyPropertyValue(Inline.TextDecorationsProperty, on ? TextDecorations.Underline : new TextDecorationCollection());
                    }
                    break;
                case "color":
                    range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(value)));
                    break;
            }
        }

        /// <summary>
        /// 1左、2中、3右对齐
        /// </summary>
        public void ModifyAlign(int align)
        {
            TextAlignment alignment = align == 2 ? TextAlignment.Center : (align == 3 ? TextAlignment.Right : TextAlignment.Left);
            foreach (Block block in Document.Blocks)
            {
                block.TextAlignment = alignment;
            }
        }

        /// <summary>
        /// 按内容大小设置最小宽高
        /// </summary>
        public void CalculateSize()
        {
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            MinWidth = Math.Ceiling(DesiredSize.Width);
            MinHeight = Math.Ceiling(DesiredSize.Height);
        }

        public void ZoomIn()
        {
            Zoom(ZoomStep);
        }

        public void ZoomOut()
        {
            Zoom(1 / ZoomStep);
        }

        private void Zoom(double scale)
        {
            FontSize = FontSize * scale;
            TextRange all = new TextRange(Document.ContentStart, Document.ContentEnd);
            object size = all.GetPropertyValue(TextElement.FontSizeProperty);
            if (size is double)
            {
                all.ApplyPropertyValue(TextElement.FontSizeProperty, (double)size * scale);
            }
            CalculateSize();
        }
    }
}
