/*
 * Runs a Windows Forms demo that counts driver interrupt callbacks on a chosen UniDAQ board. Load
 * starts the driver and fills the board list, and a list index doubles as the board number. ACTIVE
 * clears output port 0, registers User_Callback_0 and installs the IRQ, then spins in a DoEvents
 * loop that shows int_count_0. The loop ends when a reentrant STOP click flips the button text,
 * and that STOP click also removes the IRQ and the callback. TRIGGER pulses port 0, and a close
 * while armed goes through STOP first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using UniDAQ_Ns;

namespace DIO
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// int_count_0 is raised by User_Callback_0 on each driver event and read by the ACTIVE
        /// wait loop.
        /// </summary>
        private int int_count_0 = 0, int_count_1 = 0;
        /// <summary>
        /// The delegates are kept in fields so they stay referenced while the native driver may
        /// call them, since a temporary delegate could be collected while it is still registered.
        /// </summary>
        private UniDAQ.CallBackFun FuncAddress;
        private UniDAQ.CallBackFun FuncAddress1;
        /// <summary>
        /// Indexed by board number; Load fills one entry per board.
        /// </summary>
        private UniDAQ.IXUD_CARD_INFO[] sCardInfo = new UniDAQ.IXUD_CARD_INFO[32];
        private UniDAQ.IXUD_DEVICE_INFO[] sDeviceInfo = new UniDAQ.IXUD_DEVICE_INFO[32];
        internal System.Windows.Forms.Button btnActive;
        private ushort wTotalBoard;
        private ushort wInitialCode;
        private ushort wBoardNo;
        private System.Windows.Forms.ComboBox cbxSelBoard;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.ListBox lstCount;
        private System.Windows.Forms.Button btnTrigger;
        private IntPtr pEvent;
        /// <summary>
        /// Set by FormClosing when a close arrives while armed, and checked once the wait loop
        /// ends, so the form closes after the ACTIVE handler leaves the loop.
        /// </summary>
        private bool bCloseAfterStop;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbxCount;
        /// <summary>
        /// Required designer variable.
        /// </summary>  
        private System.ComponentModel.IContainer components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		private void Form1_Load(object sender, System.EventArgs e)
		{
            byte[] szModel = new byte[20];
            FuncAddress = new UniDAQ.CallBackFun(User_Callback_0);           //User defined callback function
            FuncAddress1 = new UniDAQ.CallBackFun(User_Callback_1);

            //Driver Initial
            wInitialCode = UniDAQ.Ixud_DriverInit(ref wTotalBoard);
            // A nonzero code means failure, so the form closes before any board is listed; that
            // close runs FormClosing, which closes the driver.
            if (wInitialCode != 0)
            {
                System.Windows.Forms.MessageBox.Show("Driver Inital Error!!Error Code:" + wInitialCode.ToString());
                this.Close();
                return;
            }
            //Get Card Name and installed card number
            for (ushort i = 0; i < wTotalBoard; i++)
            {
                wInitialCode = UniDAQ.Ixud_GetCardInfo(i, ref sDeviceInfo[i], ref sCardInfo[i], szModel); 
                // szModel is reused for each board, and splitting at the first null byte drops
                // leftover bytes from a longer earlier name. Items are added in board order, so
                // the list index is the board number.
                cbxSelBoard.Items.Add(System.Text.Encoding.ASCII.GetString(szModel).Split('\0')[0]);
            }
        }

        private void btnActive_Click(object sender, System.EventArgs e)
        {
            wBoardNo = (ushort)cbxSelBoard.SelectedIndex;
            // The button text is the armed state: &ACTIVE is idle and &STOP is armed, and
            // FormClosing tests the same text.
            if (btnActive.Text == "&ACTIVE")
            {
                btnActive.Text = "&STOP";
                btnExit.Enabled = false;
                pEvent = IntPtr.Zero;
                wInitialCode = UniDAQ.Ixud_SetDIOModes32(wBoardNo, 1);          //DIO output enable.
                /*Initail setup*/
                wInitialCode = UniDAQ.Ixud_WriteDO(wBoardNo, 0, 0); 
                //User defined callback function
                wInitialCode = UniDAQ.Ixud_SetEventCallback(wBoardNo, 13, 1, out pEvent, FuncAddress, 0);
                // On failure the UI returns to idle; no IRQ has been installed yet.
                if (wInitialCode != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Register APC Error");
                    btnActive.Text = "&ACTIVE";
                    btnExit.Enabled = true;
                    return;
                }
                //Install IRQ
                wInitialCode = UniDAQ.Ixud_InstallIrq(wBoardNo, 1);
                if (wInitialCode != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Install IRQ Error");
                    btnActive.Text = "&ACTIVE";
                    btnExit.Enabled = true;
                    return;
                }
                // The armed board stays chosen until STOP removes its interrupt.
                cbxSelBoard.Enabled = false;
                // DoEvents lets a STOP click or a close reenter btnActive_Click, whose else branch
                // changes the text and ends this loop at the next check. Each pass shows the
                // count, so after three callbacks the box reads 3.
                while (btnActive.Text == "&STOP")
                {
                    tbxCount.Text = Convert.ToString(int_count_0);
                    System.Windows.Forms.Application.DoEvents();
                }
                if (bCloseAfterStop)
                    this.Close();
            }
            else
            {
                // The UI returns to idle before the driver calls, so the outer wait loop ends even
                // if a removal below fails.
                btnActive.Text = "&ACTIVE";
                btnExit.Enabled = true;
                cbxSelBoard.Enabled = true;
                wInitialCode = UniDAQ.Ixud_RemoveIrq(wBoardNo);                 //Remove IRQ
                if (wInitialCode != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Remove IRQ Error");
                    return;
                }
                wInitialCode = UniDAQ.Ixud_RemoveEventCallback(wBoardNo, 0);              //Remove APC
                if (wInitialCode != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Remove APC");
                    return;
                } 
            }            
        }

        private void cbxSelBoard_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Keeps wBoardNo matched to the list so TRIGGER writes to the shown board.
            wBoardNo = (ushort)cbxSelBoard.SelectedIndex;
            this.Text = this.cbxSelBoard.Text + " Interrupt +DI Trigger Demo";
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            UniDAQ.Ixud_DriverClose();
            this.Close();
        }

        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // A close from the title bar while armed disarms as STOP does and waits for the wait loop
            // to end; the form closes from there, outside DoEvents, and closes the driver as EXIT does.
            if (btnActive.Text == "&STOP")
            {
                e.Cancel = true;
                btnActive_Click(sender, e);
                // The flag is still set in time, because the wait loop rechecks only after this
                // handler returns to its DoEvents.
                bCloseAfterStop = true;
                return;
            }
            UniDAQ.Ixud_DriverClose();
        }

        /// <summary>
        /// Runs when the driver signals the event registered by ACTIVE; lParm is not read.
        /// </summary>
        public void User_Callback_0(UInt32 lParm)//User defined callback function
        {
            int_count_0++;
        }
        public void User_Callback_1(UInt32 lParm)        //User defined callback function
        {
            int_count_1++;
        }

        private void btnTrigger_Click(object sender, System.EventArgs e)
        {
             // Drives port 0 to 1 and then back to 0, with a 10 ms sleep after each write. That
             // pulse reaches the interrupt input through the wiring note preloaded in lstCount,
             // and it blocks the UI thread for about 20 ms.
             lstCount.Items.Add(" Output 0x01 to DO-1(Active High) ");
            wInitialCode = UniDAQ.Ixud_WriteDO(wBoardNo, 0, 1);
            System.Threading.Thread.Sleep(10);
            lstCount.Items.Add(" Output 0x01 to DO-0(Active Low) ");
            wInitialCode = UniDAQ.Ixud_WriteDO(wBoardNo, 0, 0);
            System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here; FormClosing and EXIT close the driver.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            this.btnActive.Location = new System.Drawing.Point(2, 177);
            this.btnActive.Name = "btnActive";
            this.btnActive.Size = new System.Drawing.Size(122, 41);
            this.btnActive.TabIndex = 236;
            this.btnActive.Text = "&ACTIVE";
            this.btnActive.UseVisualStyleBackColor = true;
            this.btnActive.Click += new System.EventHandler(this.btnActive_Click);
            this.cbxSelBoard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.cbxSelBoard.FormattingEnabled = true;
            this.cbxSelBoard.Location = new System.Drawing.Point(106, 5);
            this.cbxSelBoard.Name = "cbxSelBoard";
            this.cbxSelBoard.Size = new System.Drawing.Size(109, 21);
            this.cbxSelBoard.TabIndex = 307;
            this.cbxSelBoard.SelectedIndexChanged += new System.EventHandler(this.cbxSelBoard_SelectedIndexChanged);
            this.btnExit.Location = new System.Drawing.Point(278, 179);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(99, 39);
            this.btnExit.TabIndex = 312;
            this.btnExit.Text = "&EXIT";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.label35.AutoSize = true;
            this.label35.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label35.Location = new System.Drawing.Point(3, 3);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(97, 18);
            this.label35.TabIndex = 314;
            this.label35.Text = "Model Name";
            this.lstCount.FormattingEnabled = true;
            this.lstCount.Items.AddRange(new object[] {
            "Connect CN3.Pin37(P0A0) with CN3.Pin29(Int 0)"});
            this.lstCount.Location = new System.Drawing.Point(2, 36);
            this.lstCount.Name = "lstCount";
            this.lstCount.Size = new System.Drawing.Size(375, 134);
            this.lstCount.TabIndex = 315;
            this.btnTrigger.Location = new System.Drawing.Point(130, 179);
            this.btnTrigger.Name = "btnTrigger";
            this.btnTrigger.Size = new System.Drawing.Size(138, 39);
            this.btnTrigger.TabIndex = 316;
            this.btnTrigger.Text = "&TRIGGER";
            this.btnTrigger.UseVisualStyleBackColor = true;
            this.btnTrigger.Click += new System.EventHandler(this.btnTrigger_Click);
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label1.Location = new System.Drawing.Point(221, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 20);
            this.label1.TabIndex = 317;
            this.label1.Text = "APC Count";
            this.tbxCount.Location = new System.Drawing.Point(305, 5);
            this.tbxCount.Name = "tbxCount";
            this.tbxCount.Size = new System.Drawing.Size(72, 20);
            this.tbxCount.TabIndex = 318;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 225);
            this.Controls.Add(this.tbxCount);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnTrigger);
            this.Controls.Add(this.lstCount);
            this.Controls.Add(this.label35);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.cbxSelBoard);
            this.Controls.Add(this.btnActive);
            this.Name = "Form1";
            this.Text = "UniDAQ DI Interrupt Demo";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
