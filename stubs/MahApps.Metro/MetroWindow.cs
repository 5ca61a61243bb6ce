// Stand-in for MahApps.Metro.Controls.MetroWindow (MahApps.Metro): a plain WPF Window, the
// only member the code uses is the type itself as base class of TWindow.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
