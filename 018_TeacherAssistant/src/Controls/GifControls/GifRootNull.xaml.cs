/*
 * User control with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.Controls.GifControls
{
    public partial class GifRootNull : UserControl
    {
        public GifRootNull()
        {
            InitializeComponent();
        }
    }
}
