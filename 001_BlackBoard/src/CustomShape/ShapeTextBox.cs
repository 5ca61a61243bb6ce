using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BlackBoard.CustomShape
{
    /// <summary>
    /// 文字批注：无边框、透明底的文本框，只显示文字。
    /// </summary>
    public class ShapeTextBox : TextBox
    {
        public ShapeTextBox()
        {
            Background = Brushes.Transparent;
            BorderThickness = new Thickness(0);
        }
    }

    /// <summary>
    /// 分数批注：显示分数输入框中的分数。
    /// </summary>
    public class ScoreTextBox : TextBox
    {
        public ScoreTextBox()
        {
            Background = Brushes.Transparent;
            BorderThickness = new Thickness(0);
        }
    }
}
