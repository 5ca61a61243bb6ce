using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.Interface;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// Finds, among the property grid's style groups, the style whose border and background colours are the
    /// element's own, checks its button and returns the group index (-1 when none matches).
    /// </summary>
    internal static class TemplateCheck
    {
        public static int Check(List<Dictionary<StylesItemModel, RadioButton>> groups, Brush border, Brush background)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                foreach (var pair in groups[i])
                {
                    if (pair.Value != null && SameColor(pair.Key.BorderBrush, border) && (background == null || SameColor(pair.Key.BackgroundBrush, background)))
                    {
                        pair.Value.IsChecked = true;
                        return i;
                    }
                }
            }
            return -1;
        }

        private static bool SameColor(Brush a, Brush b)
        {
            var ca = a as SolidColorBrush;
            var cb = b as SolidColorBrush;
            return ca != null && cb != null && ca.Color == cb.Color;
        }
    }
}

namespace TeacherAssistant.CoursewareEditor.Model.Shape
{
    public partial class CommonShapeDataModel : ITempleteInPropertyGrid
    {
        public int SetTempleteCheck(List<Dictionary<StylesItemModel, RadioButton>> retList)
        {
            return TemplateCheck.Check(retList, ShapeStroke, ShapeFill);
        }
    }
}

namespace TeacherAssistant.CoursewareEditor.Model.Line
{
    public partial class LineDataModel : ITempleteInPropertyGrid
    {
        public int SetTempleteCheck(List<Dictionary<StylesItemModel, RadioButton>> retList)
        {
            return TemplateCheck.Check(retList, LineStroke, null);
        }
    }
}

namespace TeacherAssistant.CoursewareEditor.Model.RichEditorBox
{
    public partial class RTBTextDataModel : ITempleteInPropertyGrid
    {
        public int SetTempleteCheck(List<Dictionary<StylesItemModel, RadioButton>> retList)
        {
            return StylesItemModel == null ? -1 : TemplateCheck.Check(retList, StylesItemModel.BorderBrush, StylesItemModel.BackgroundBrush);
        }
    }
}
