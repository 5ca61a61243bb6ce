// Stand-in for LT.WinForm.ImageButton.ImageButton: a flat button that draws its image centred, fills ButtonBackColor
// and shows MouseOverImage while hovered, MouseClickImage while pressed, and its image faded when disabled.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LT.WinForm.ImageButton
{
    public class ImageButton : Control
    {
        private bool hover;
        private bool pressed;

        public ImageButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public Color ButtonBackColor { get; set; }
        public Image ButtonImage { get; set; }
        public string ButtonText { get; set; }
        public Image MouseClickImage { get; set; }
        public Image MouseOverImage { get; set; }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hover = false; pressed = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (hover && Enabled)
            {
                using (var brush = new SolidBrush(ButtonBackColor)) e.Graphics.FillRectangle(brush, ClientRectangle);
            }
            var image = (pressed ? MouseClickImage : null) ?? (hover ? MouseOverImage : null) ?? ButtonImage;
            if (image != null)
            {
                var at = new Point((Width - image.Width) / 2, (Height - image.Height) / 2);
                if (Enabled) e.Graphics.DrawImage(image, at.X, at.Y, image.Width, image.Height);
                else ControlPaint.DrawImageDisabled(e.Graphics, image, at.X, at.Y, Color.Transparent);
            }
            if (!string.IsNullOrEmpty(ButtonText))
            {
                TextRenderer.DrawText(e.Graphics, ButtonText, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
