using System.Drawing;
using System.Windows.Forms;

namespace TeacherAssistant.Browser
{
    /// <summary>
    /// 加载中提示，页面加载完成后隐藏
    /// </summary>
    public class Loading : UserControl
    {
        public Loading()
        {
            Size = new Size(100, 100);
            BackColor = Color.White;
            Controls.Add(new Label { Text = "加载中...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.FromArgb(0, 109, 253) });
        }
    }
}
