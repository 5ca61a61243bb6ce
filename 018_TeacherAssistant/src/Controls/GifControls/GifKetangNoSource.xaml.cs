/*
 * Code-behind for a user control that only loads its XAML; change the markup to change what it
 * displays.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TeacherAssistant.Controls.GifControls
{
    public partial class GifKetangNoSource : UserControl
    {
        public GifKetangNoSource()
        {
            InitializeComponent();
        }
    }
}
