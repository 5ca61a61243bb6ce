namespace TeacherAssistant.Browser
{
    partial class TitleWinForm
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Panel panel1;
        public LT.WinForm.ImageButton.ImageButton imageButton1;
        public LT.WinForm.ImageButton.ImageButton imageforword;
        public LT.WinForm.ImageButton.ImageButton imagemin;
        public LT.WinForm.ImageButton.ImageButton imagemax;
        public LT.WinForm.ImageButton.ImageButton imageclose;
        public System.Windows.Forms.Label lblText;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblText = new System.Windows.Forms.Label();
            this.imageButton1 = new LT.WinForm.ImageButton.ImageButton();
            this.imageforword = new LT.WinForm.ImageButton.ImageButton();
            this.imagemin = new LT.WinForm.ImageButton.ImageButton();
            this.imagemax = new LT.WinForm.ImageButton.ImageButton();
            this.imageclose = new LT.WinForm.ImageButton.ImageButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.components = new System.ComponentModel.Container();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblText);
            this.panel1.Controls.Add(this.imageButton1);
            this.panel1.Controls.Add(this.imageforword);
            this.panel1.Controls.Add(this.imagemin);
            this.panel1.Controls.Add(this.imagemax);
            this.panel1.Controls.Add(this.imageclose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(800, 40);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.lblText.ForeColor = System.Drawing.Color.White;
            this.lblText.Location = new System.Drawing.Point(116, 10);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(720, 40);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "选题组卷";
            // 
            // imageButton1
            // 
            this.imageButton1.BackColor = System.Drawing.Color.Transparent;
            this.imageButton1.ButtonBackColor = System.Drawing.Color.FromArgb(0, 132, 203);
            this.imageButton1.ButtonImage = global::TeacherAssistant.Browser.Properties.Resources.back;
            this.imageButton1.ButtonText = "";
            this.imageButton1.Location = new System.Drawing.Point(8, 0);
            this.imageButton1.MouseClickImage = null;
            this.imageButton1.MouseOverImage = global::TeacherAssistant.Browser.Properties.Resources.backhover;
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.Size = new System.Drawing.Size(40, 40);
            this.imageButton1.TabIndex = 0;
            this.imageButton1.Enabled = false;
            // 
            // imageforword
            // 
            this.imageforword.BackColor = System.Drawing.Color.Transparent;
            this.imageforword.ButtonBackColor = System.Drawing.Color.FromArgb(0, 132, 203);
            this.imageforword.ButtonImage = global::TeacherAssistant.Browser.Properties.Resources.forword;
            this.imageforword.ButtonText = "";
            this.imageforword.Location = new System.Drawing.Point(48, 0);
            this.imageforword.MouseClickImage = null;
            this.imageforword.MouseOverImage = global::TeacherAssistant.Browser.Properties.Resources.forwordhover;
            this.imageforword.Name = "imageforword";
            this.imageforword.Size = new System.Drawing.Size(40, 40);
            this.imageforword.TabIndex = 0;
            this.imageforword.Enabled = false;
            // 
            // imagemin
            // 
            this.imagemin.BackColor = System.Drawing.Color.Transparent;
            this.imagemin.ButtonBackColor = System.Drawing.Color.FromArgb(0, 89, 203);
            this.imagemin.ButtonImage = global::TeacherAssistant.Browser.Properties.Resources.min32;
            this.imagemin.ButtonText = "";
            this.imagemin.Dock = System.Windows.Forms.DockStyle.Right;
            this.imagemin.Location = new System.Drawing.Point(608, 0);
            this.imagemin.Margin = new System.Windows.Forms.Padding(5);
            this.imagemin.MouseClickImage = null;
            this.imagemin.MouseOverImage = null;
            this.imagemin.Name = "imagemin";
            this.imagemin.Size = new System.Drawing.Size(48, 40);
            this.imagemin.TabIndex = 0;
            // 
            // imagemax
            // 
            this.imagemax.BackColor = System.Drawing.Color.Transparent;
            this.imagemax.ButtonBackColor = System.Drawing.Color.FromArgb(0, 89, 203);
            this.imagemax.ButtonImage = global::TeacherAssistant.Browser.Properties.Resources.huifu;
            this.imagemax.ButtonText = "";
            this.imagemax.Dock = System.Windows.Forms.DockStyle.Right;
            this.imagemax.Location = new System.Drawing.Point(672, 0);
            this.imagemax.Margin = new System.Windows.Forms.Padding(5);
            this.imagemax.MouseClickImage = global::TeacherAssistant.Browser.Properties.Resources.max20;
            this.imagemax.MouseOverImage = null;
            this.imagemax.Name = "imagemax";
            this.imagemax.Size = new System.Drawing.Size(48, 40);
            this.imagemax.TabIndex = 0;
            // 
            // imageclose
            // 
            this.imageclose.BackColor = System.Drawing.Color.Transparent;
            this.imageclose.ButtonBackColor = System.Drawing.Color.FromArgb(232, 17, 35);
            this.imageclose.ButtonImage = global::TeacherAssistant.Browser.Properties.Resources.close21;
            this.imageclose.ButtonText = "";
            this.imageclose.Dock = System.Windows.Forms.DockStyle.Right;
            this.imageclose.Location = new System.Drawing.Point(736, 0);
            this.imageclose.Margin = new System.Windows.Forms.Padding(5);
            this.imageclose.MouseClickImage = null;
            this.imageclose.MouseOverImage = null;
            this.imageclose.Name = "imageclose";
            this.imageclose.Size = new System.Drawing.Size(48, 40);
            this.imageclose.TabIndex = 0;
            // 
            // TitleWinForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 40);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
