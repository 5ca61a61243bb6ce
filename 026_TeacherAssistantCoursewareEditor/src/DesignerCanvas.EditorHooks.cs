using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// What the editor window (Comm) hooks into every canvas: its file-control factory and the
    /// bring-to-front command.
    /// </summary>
    public partial class DesignerCanvas
    {
        /// <summary>
        /// Set by the open editor window: makes the element for a dropped file (path, drop point, index of the file).
        /// </summary>
        public static Func<string, Point, int, UIElement> CreateFileControlMethod;

        /// <summary>
        /// Puts the selected items above all others of the canvas, keeping their order among themselves.
        /// </summary>
        public static readonly RoutedCommand BringToFront = new RoutedCommand("BringToFront", typeof(DesignerCanvas));

        static DesignerCanvas()
        {
            CommandManager.RegisterClassCommandBinding(typeof(DesignerCanvas), new CommandBinding(BringToFront, (s, e) => ((DesignerCanvas)s).BringSelectionToFront()));
        }

        private void BringSelectionToFront()
        {
            var selected = SelectionService.CurrentSelection.OfType<UIElement>().OrderBy(Panel.GetZIndex).ToList();
            if (selected.Count == 0) return;
            int top = Children.OfType<UIElement>().Select(Panel.GetZIndex).DefaultIfEmpty(0).Max();
            foreach (var item in selected)
            {
                Panel.SetZIndex(item, ++top);
            }
        }
    }
}
