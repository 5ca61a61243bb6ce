/*
 * Reaches private WPF TextBox internals through reflection: the Selection property, then its
 * CaretElement, then that object's _caretElement field. It gives that element a horizontal scale
 * of 1/scale, so a caret in a view zoomed by that factor is drawn at its normal width. Returns
 * false when scale is zero or any step yields null.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    public class TextBoxUtils
    {
        /// <summary>
        /// 按缩放倍数反向缩放TextBox的光标
        /// http://stackoverflow.com/questions/13953805/wpf-textbox-textsize-change-via-zoom-control
        /// </summary>
        /// <param name="rtb">TextBox</param>
        /// <param name="scale">缩放倍数</param>
        /// <returns>是否设置成功</returns>
        public static bool SetControlScale(TextBox rtb, double scale)
        {
            if (scale == 0) {
                return false;
            }
            object textSelection = rtb.GetType().GetProperty("Selection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rtb, null);
            if (textSelection == null) {
                return false;
            }

            object caret = textSelection.GetType().GetProperty("CaretElement", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(textSelection, null);
            if (caret == null) {
                return false;
            }

            var element = caret.GetType().GetField("_caretElement", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caret) as System.Windows.UIElement;
            if (element == null) {
                return false;
            }
            // For example, scale 2 gives ScaleX 0.5, cancelling a 2x zoom; the vertical scale
            // stays 1.
            var st = new ScaleTransform(1 / scale, 1);
            element.RenderTransform = st;
            return true;
        }
    }
}
