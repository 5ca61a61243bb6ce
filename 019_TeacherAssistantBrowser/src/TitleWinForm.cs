/*
 * A custom title bar control. The designer places a caption label and back, forward, minimize,
 * maximize and close image buttons on a top-docked panel, and the Paint handler fills that panel
 * with a horizontal blue gradient. The hosting form wires up the buttons' clicks.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TeacherAssistant.Browser
{
    public partial class TitleWinForm : UserControl
    {
        public TitleWinForm()
        {
            InitializeComponent();
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color start = Color.FromArgb(0, 165, 253);
            Color end = Color.FromArgb(0, 109, 253);

            // The brush spans the panel's current client rectangle and is rebuilt on every paint,
            // so the gradient follows width changes.
            Brush b = new LinearGradientBrush(panel1.ClientRectangle, start, end, LinearGradientMode.Horizontal);
            g.FillRectangle(b, panel1.ClientRectangle); 
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                ret.ExStyle |= 0x02000000;
                return ret;
            }
        }
    }


}
