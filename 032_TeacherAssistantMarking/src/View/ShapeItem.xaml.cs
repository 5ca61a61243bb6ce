/*
 * A UserControl whose code-behind only loads its markup and adds no state or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// ShapeItem.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeItem : UserControl
    {
        public ShapeItem()
        {
            InitializeComponent();
        }
    }
}
