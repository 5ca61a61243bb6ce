/*
 * User control whose code-behind only calls InitializeComponent; everything it shows comes from
 * the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TeacherAssistant.Controls.GifControls.GifCar
{
    public partial class GifCarNoSource : UserControl
    {
        public GifCarNoSource()
        {
            InitializeComponent();
        }
    }
}
