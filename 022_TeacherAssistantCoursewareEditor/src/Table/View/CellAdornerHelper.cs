/*
 * Exposes two attached boolean properties that manage a CellAdorner per element through
 * property-changed callbacks. Setting HasAdorner to true creates a CellAdorner and adds it to the
 * element's adorner layer, while false strips every adorner that layer holds for the element.
 * IsShowAdorner then shows or hides the adorner that HasAdorner created, so it only has an effect
 * after HasAdorner has succeeded. Both callbacks do nothing when the object is not a visual or
 * when no adorner layer is found above it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.View
{
    public class CellAdornerHelper
    {
        public static readonly DependencyProperty HasAdornerProperty =
            DependencyProperty.RegisterAttached("HasAdorner", typeof(bool), typeof(CellAdornerHelper),
            new PropertyMetadata(false, PropertyChangedCallBack));

        public static bool GetHasAdorner(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasAdornerProperty);
        }

        public static void SetHasAdorner(DependencyObject obj, bool value)
        {
            obj.SetValue(HasAdornerProperty, value);
        }

        /// <summary>
        /// Runs only when the value actually changes, so setting true twice adds no second adorner.
        /// A false-then-true toggle removes the old adorners and then adds a fresh one. When no
        /// layer exists at the moment of the change, nothing is queued or retried, so a later layer
        /// will not get an adorner.
        /// </summary>
        private static void PropertyChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var visual = d as Visual;
                if (visual != null)
                {
                    var layer = AdornerLayer.GetAdornerLayer(visual);
                    if (layer != null)
                    {
                        var adorner = new CellAdorner(visual as UIElement);
                        layer.Add(adorner);
                    }
                }
            }
            else
            {
                var visual = d as Visual;
                if (visual != null)
                {
                    var layer = AdornerLayer.GetAdornerLayer(visual);
                    if (layer != null)
                    {
                        var adorners = layer.GetAdorners(visual as UIElement);
                        if (adorners != null)
                        {
                            // Removes from last to first. This drops all adorners the layer holds
                            // for the element, not only CellAdorners.
                            for (var i = adorners.Length - 1; i >= 0; i--)
                            {
                                layer.Remove(adorners[i]);
                            }
                        }
                    }
                }
            }
        }


        public static readonly DependencyProperty IsShowAdornerProperty =
            DependencyProperty.RegisterAttached("IsShowAdorner", typeof(bool), typeof(CellAdornerHelper),
            new PropertyMetadata(false, IsShowChangedCallBack));

        public static bool GetIsShowAdorner(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsShowAdornerProperty);
        }

        public static void SetIsShowAdorner(DependencyObject obj, bool value)
        {
            obj.SetValue(IsShowAdornerProperty, value);
        }

        /// <summary>
        /// Only the element's first adorner is considered, and only when it is a CellAdorner;
        /// otherwise the change is ignored.
        /// </summary>
        private static void IsShowChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as UIElement;
            if (textBox != null)
            {
                var adornerlayer = AdornerLayer.GetAdornerLayer(textBox);
                if (adornerlayer != null)
                {
                    var cellAdorners = adornerlayer.GetAdorners(textBox);
                    if (cellAdorners != null && cellAdorners.Count() != 0)
                    {
                        var firstAdorner = cellAdorners.FirstOrDefault();
                        if (firstAdorner is CellAdorner)
                        {
                            var imageAdorner = cellAdorners.FirstOrDefault() as CellAdorner;
                            if (imageAdorner == null)
                                return;
                            if ((bool)e.NewValue)
                            {
                                // Copies the element's current rendered size into its explicit
                                // Width and Height before showing the outline. For example, a
                                // RenderSize of 120×40 sets Width to 120 and Height to 40, fixing
                                // the cell at the size it has now.
                                imageAdorner.SetImageSize(textBox.RenderSize.Width, textBox.RenderSize.Height);
                                imageAdorner.ShowAdorner();
                            }
                            else
                            {
                                imageAdorner.HideAdorner();
                            }
                        }
                    }
                }
            }
        }

    }
}
