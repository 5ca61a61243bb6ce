/*
 * A Border that clips its child to the border's inner rounded rectangle. The clip is recomputed on
 * each render, so it follows changes in size, thickness and corner radius. When the child is
 * replaced, the outgoing child gets back the local Clip it had before, and the incoming child's
 * local Clip is saved.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.ViewModel
{
    public class ClippingBorder : Border
    {
        /// <summary>
        /// One geometry instance is reused and assigned as the child's Clip, so updating it
        /// reshapes the clip in place.
        /// </summary>
        RectangleGeometry _clipRect = new RectangleGeometry();
        object _oldClip;

        public ClippingBorder()
        {

        }

        protected override void OnRender(DrawingContext dc)
        {
            OnApplyChildClip();
            base.OnRender(dc);
        }

        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                if (Child != value)
                {
                    if (Child != null)
                    {
                        // Restore the child's previous local Clip value.
                        Child.SetValue(UIElement.ClipProperty, _oldClip); ;
                    }

                    if (value != null)
                    {
                        _oldClip = value.ReadLocalValue(UIElement.ClipProperty);
                    }
                    else
                    {
                        _oldClip = null;
                    }

                    base.Child = value;
                }
            }
        }
        protected virtual void OnApplyChildClip()
        {
            var child = this.Child;
            if (child != null)
            {
                // Uses the TopLeft radius for all four corners. For example, a RenderSize of
                // 100×50 with thickness 2 on each side and a TopLeft radius of 6 gives radius 5
                // and a 96×46 rect at (0, 0).
                _clipRect.RadiusX = _clipRect.RadiusY = Math.Max(0.0, CornerRadius.TopLeft - (BorderThickness.Left * 0.5));
                var r = new Rect(RenderSize);
                r.Height = Math.Max(0.0, r.Height - (BorderThickness.Top + BorderThickness.Bottom));
                r.Width = Math.Max(0.0, r.Width - (BorderThickness.Left + BorderThickness.Right));
                _clipRect.Rect = r;
                child.Clip = _clipRect;
            }
        }

        /// <summary>
        /// Reapplies the clip right away instead of waiting for the next render.
        /// </summary>
        public void Update()
        {
            this.OnApplyChildClip();
        }


    }
}
