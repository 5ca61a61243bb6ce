using System.Windows.Controls;
using System.Windows.Input;

namespace BlackBoard
{
    /// <summary>
    /// ScrollViewer that leaves the mouse wheel to the board (the wheel zooms the picture there);
    /// the picture is scrolled by dragging in move mode.
    /// </summary>
    public class LocalScrollViewer : ScrollViewer
    {
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
        }
    }
}
