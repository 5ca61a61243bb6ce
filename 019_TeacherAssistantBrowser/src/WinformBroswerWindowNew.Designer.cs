namespace TeacherAssistant.Browser
{
    partial class WinformBroswerWindowNew
    {
        private System.ComponentModel.IContainer components;
        private TitleWinForm titleWinForm;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblshow1;
        private System.Windows.Forms.Label lblshow2;
        private System.Windows.Forms.Panel paneltimeout;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.FlowLayoutPanel paneltext;
        private System.Windows.Forms.Label btnRetry;
        private Loading loading;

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
            this.paneltimeout = new System.Windows.Forms.Panel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.paneltext = new System.Windows.Forms.FlowLayoutPanel();
            this.lblshow1 = new System.Windows.Forms.Label();
            this.btnRetry = new System.Windows.Forms.Label();
            this.lblshow2 = new System.Windows.Forms.Label();
            this.titleWinForm = new TitleWinForm();
            this.panel2 = new System.Windows.Forms.Panel();
            this.loading = new Loading();
            this.paneltimeout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.paneltext.SuspendLayout();
            this.SuspendLayout();
            // 
            // paneltimeout
            // 
            this.paneltimeout.Controls.Add(this.pbImage);
            this.paneltimeout.Controls.Add(this.paneltext);
            this.paneltimeout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paneltimeout.Location = new System.Drawing.Point(0, 40);
            this.paneltimeout.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.paneltimeout.Name = "paneltimeout";
            this.paneltimeout.Size = new System.Drawing.Size(600, 320);
            this.paneltimeout.TabIndex = 1;
            this.paneltimeout.Visible = false;
            // 
            // pbImage
            // 
            this.pbImage.Image = global::TeacherAssistant.Browser.Properties.Resources.TimeOut;
            this.pbImage.Location = new System.Drawing.Point(452, 160);
            this.pbImage.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(220, 170);
            this.pbImage.TabIndex = 0;
            this.pbImage.TabStop = false;
            // 
            // paneltext
            // 
            this.paneltext.Controls.Add(this.lblshow1);
            this.paneltext.Controls.Add(this.btnRetry);
            this.paneltext.Controls.Add(this.lblshow2);
            this.paneltext.Location = new System.Drawing.Point(452, 336);
            this.paneltext.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.paneltext.Name = "paneltext";
            this.paneltext.Size = new System.Drawing.Size(298, 170);
            this.paneltext.TabIndex = 0;
            // 
            // lblshow1
            // 
            this.lblshow1.BackColor = System.Drawing.Color.Transparent;
            this.lblshow1.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.lblshow1.ForeColor = System.Drawing.Color.FromArgb(180, 180, 180);
            this.lblshow1.Location = new System.Drawing.Point(2, 0);
            this.lblshow1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblshow1.Name = "lblshow1";
            this.lblshow1.Size = new System.Drawing.Size(228, 32);
            this.lblshow1.TabIndex = 0;
            this.lblshow1.Text = "哎呀，您访问的页面脱离航线了，请";
            // 
            // btnRetry
            // 
            this.btnRetry.BackColor = System.Drawing.Color.Transparent;
            this.btnRetry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRetry.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.btnRetry.ForeColor = System.Drawing.Color.FromArgb(40, 138, 221);
            this.btnRetry.Location = new System.Drawing.Point(216, 0);
            this.btnRetry.Margin = new System.Windows.Forms.Padding(0);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(33, 32);
            this.btnRetry.TabIndex = 1;
            this.btnRetry.Text = "重试";
            // 
            // lblshow2
            // 
            this.lblshow2.BackColor = System.Drawing.Color.Transparent;
            this.lblshow2.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.lblshow2.ForeColor = System.Drawing.Color.FromArgb(180, 180, 180);
            this.lblshow2.Location = new System.Drawing.Point(251, 0);
            this.lblshow2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblshow2.Name = "lblshow2";
            this.lblshow2.Size = new System.Drawing.Size(11, 32);
            this.lblshow2.TabIndex = 2;
            this.lblshow2.Text = "~";
            // 
            // titleWinForm
            // 
            this.titleWinForm.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleWinForm.Location = new System.Drawing.Point(0, 0);
            this.titleWinForm.Margin = new System.Windows.Forms.Padding(0);
            this.titleWinForm.Name = "titleWinForm";
            this.titleWinForm.Size = new System.Drawing.Size(600, 40);
            this.titleWinForm.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 40);
            this.panel2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel2.Name = "panel2";
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Size = new System.Drawing.Size(600, 320);
            this.panel2.TabIndex = 1;
            this.panel2.Controls.Add(this.loading);
            this.panel2.Controls.SetChildIndex(this.loading, 100);
            // 
            // WinformBroswerWindowNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 360);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.paneltimeout);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.titleWinForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "WinformBroswerWindowNew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "教学助手";
            this.paneltimeout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.paneltext.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
