namespace DIO
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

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
            this.btnActive = new System.Windows.Forms.Button();
            this.cbxSelBoard = new System.Windows.Forms.ComboBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.label35 = new System.Windows.Forms.Label();
            this.lstCount = new System.Windows.Forms.ListBox();
            this.btnTrigger = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxCount = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnActive
            // 
            this.btnActive.Location = new System.Drawing.Point(2, 163);
            this.btnActive.Name = "btnActive";
            this.btnActive.Size = new System.Drawing.Size(122, 38);
            this.btnActive.TabIndex = 236;
            this.btnActive.Text = "&ACTIVE";
            this.btnActive.UseVisualStyleBackColor = true;
            this.btnActive.Click += new System.EventHandler(this.btnActive_Click);
            // 
            // cbxSelBoard
            // 
            this.cbxSelBoard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.cbxSelBoard.FormattingEnabled = true;
            this.cbxSelBoard.Location = new System.Drawing.Point(106, 5);
            this.cbxSelBoard.Name = "cbxSelBoard";
            this.cbxSelBoard.Size = new System.Drawing.Size(109, 20);
            this.cbxSelBoard.TabIndex = 307;
            this.cbxSelBoard.SelectedIndexChanged += new System.EventHandler(this.cbxSelBoard_SelectedIndexChanged);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(278, 165);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(99, 36);
            this.btnExit.TabIndex = 312;
            this.btnExit.Text = "&EXIT";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label35.Location = new System.Drawing.Point(3, 3);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(97, 18);
            this.label35.TabIndex = 314;
            this.label35.Text = "Model Name";
            // 
            // lstCount
            // 
            this.lstCount.FormattingEnabled = true;
            this.lstCount.ItemHeight = 12;
            this.lstCount.Items.AddRange(new object[] {
            "Connect CN2.Pin1(DI0) with CN3.Pin1(DO0)"});
            this.lstCount.Location = new System.Drawing.Point(2, 33);
            this.lstCount.Name = "lstCount";
            this.lstCount.Size = new System.Drawing.Size(375, 124);
            this.lstCount.TabIndex = 315;
            // 
            // btnTrigger
            // 
            this.btnTrigger.Location = new System.Drawing.Point(130, 165);
            this.btnTrigger.Name = "btnTrigger";
            this.btnTrigger.Size = new System.Drawing.Size(138, 36);
            this.btnTrigger.TabIndex = 316;
            this.btnTrigger.Text = "&TRIGGER";
            this.btnTrigger.UseVisualStyleBackColor = true;
            this.btnTrigger.Click += new System.EventHandler(this.btnTrigger_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label1.Location = new System.Drawing.Point(221, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 16);
            this.label1.TabIndex = 317;
            this.label1.Text = "APC Count";
            // 
            // tbxCount
            // 
            this.tbxCount.Location = new System.Drawing.Point(305, 5);
            this.tbxCount.Name = "tbxCount";
            this.tbxCount.Size = new System.Drawing.Size(72, 22);
            this.tbxCount.TabIndex = 318;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 208);
            this.Controls.Add(this.tbxCount);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnTrigger);
            this.Controls.Add(this.lstCount);
            this.Controls.Add(this.label35);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.cbxSelBoard);
            this.Controls.Add(this.btnActive);
            this.Name = "Form1";
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.Button btnActive;
        private System.Windows.Forms.ComboBox cbxSelBoard;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.ListBox lstCount;
        private System.Windows.Forms.Button btnTrigger;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxCount;
    }
}
