/*
 * Manages ImageAdorner instances through two attached boolean properties, keeping static state
 * shared by all elements. _obj holds the last object passed to GetHasAdorner or SetHasAdorner. The
 * HasAdorner callback reads _obj rather than its own argument, so the object handed to the new
 * adorner and recorded in _allElement is whichever one last went through those accessors.
 * ImageAdorner reads _allElement on a mouse press to switch HasAdorner off for every tracked
 * element. Dispose resets both static fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.View
{
    public class ImageAdornerHelper
    {
        public static readonly DependencyProperty HasAdornerProperty =
            DependencyProperty.RegisterAttached("HasAdorner", typeof(bool), typeof(ImageAdornerHelper),
            new PropertyMetadata(false, PropertyChangedCallBack));

        /// <summary>
        /// Shared by every element and also read and changed by ImageAdorner. Entries are added
        /// when an adorner is attached and removed when HasAdorner turns false.
        /// </summary>
        public static List<object> _allElement = new List<object>();

        /// <summary>
        /// Clears only the shared static state; any adorners still sitting in adorner layers stay
        /// there.
        /// </summary>
        public static void Dispose()
        {
            _obj = null;
            _allElement.Clear();
        }

        public static bool GetHasAdorner(DependencyObject obj)
        {
            _obj = obj;
            return (bool)obj.GetValue(HasAdornerProperty);
        }

        public static void SetHasAdorner(DependencyObject obj, bool value)
        {
            _obj = obj;
            obj.SetValue(HasAdornerProperty, value);
        }

        static object _obj = null;

        /// <summary>
        /// Fires only on a real value change. On true, one adorner is added to the layer and _obj
        /// is appended to _allElement; nothing happens if no adorner layer is found.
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
                        var adorner = new ImageAdorner(visual as UIElement, _obj);
                        layer.Add(adorner);
                        _allElement.Add(_obj);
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
                            for (var i = adorners.Length - 1; i >= 0; i--)
                            {
                                layer.Remove(adorners[i]);
                            }
                        }
                        // List.Remove drops only the first matching entry, and does nothing when
                        // the element is not in the list.
                        _allElement.Remove(visual as UIElement);
                    }
                }
            }
        }


        public static readonly DependencyProperty IsShowAdornerProperty =
            DependencyProperty.RegisterAttached("IsShowAdorner", typeof(bool), typeof(ImageAdornerHelper),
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
        /// Acts on the element's first adorner only when it is an ImageAdorner. True fixes the
        /// element's Width and Height to its current RenderSize, for example 200×150, then makes
        /// the element visible. False hides the element but keeps its layout space.
        /// </summary>
        private static void IsShowChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as UIElement;
            if (textBox != null)
            {
                var adornerlayer = AdornerLayer.GetAdornerLayer(textBox);
                if (adornerlayer != null)
                {
                    var imageAdorners = adornerlayer.GetAdorners(textBox);
                    if (imageAdorners != null && imageAdorners.Count() != 0 && imageAdorners.FirstOrDefault() is ImageAdorner)
                    {
                        var imageAdorner = imageAdorners.FirstOrDefault() as ImageAdorner;
                        if (imageAdorner == null)
                            return;
                        if ((bool)e.NewValue)
                        {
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
