using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// A short prompt shown beside an element, closing by itself after two seconds.
    /// </summary>
    internal static class MsgPrompt
    {
        public static void ShowPrompt(string message, FrameworkElement target)
        {
            var tip = new ToolTip { Content = message, PlacementTarget = target, Placement = PlacementMode.Bottom, IsOpen = true };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                tip.IsOpen = false;
            };
            timer.Start();
        }
    }
}
