/*
 * Runs a digital I/O interrupt demo on a board through the UniDAQ driver. Loading starts the
 * driver and lists the boards it finds. The ACTIVE button sets up the ports, sets a DI trigger on
 * port 1 with value 5, registers MyApcFunction as the event callback and installs the IRQ. It then
 * starts a 250 ms timer that writes a cycling value to port 1. While active, cmdActive_Click stays
 * in a DoEvents loop that shows the callback count, and stop or close requests arrive as nested
 * calls that end that loop. Closing releases the callback, the IRQ and the driver.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DIO
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public class Form1 : Form
    {
        internal Label Label4;
        internal Label Label3;
        internal ComboBox TriggerMode;
        internal TextBox DoVAL;
        internal ListBox lstMsg;
        internal TextBox tbxAPCCount;
        internal Label label5;
        internal Label label6;
        internal ComboBox cbxBoardNo;
        internal Button btnExit;
        internal Button cmdActive;
        internal Timer Timer1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Filled by Ixud_GetCardInfo in Form1_Load and indexed by board number, with room for 32
        /// boards.
        /// </summary>
        private UniDAQ_Ns.UniDAQ.IXUD_CARD_INFO[] sCardInfo = new UniDAQ_Ns.UniDAQ.IXUD_CARD_INFO[32];
        private UniDAQ_Ns.UniDAQ.IXUD_DEVICE_INFO[] sDevInfo = new UniDAQ_Ns.UniDAQ.IXUD_DEVICE_INFO[32];
        private ushort wTotalBoards;
        private ushort wRtn;
        /// <summary>
        /// Board taken at activation; the timer, the stop branch and FormClosing all use it.
        /// </summary>
        private ushort wBoardNo;
        private ushort wRtnClk;
        /// <summary>
        /// Last value written to the digital output, kept between timer ticks.
        /// </summary>
        private uint DOvalue;
        private IntPtr pEvent;
        /// <summary>
        /// Raised by MyApcFunction and shown in tbxAPCCount by the wait loop in cmdActive_Click.
        /// </summary>
        private int wApcCount;
        private int wEventType;
        private int wTrgMode;
        /// <summary>
        /// Set by FormClosing when a close arrives while active, so the outer wait loop closes the
        /// form once it ends.
        /// </summary>
        private bool bCloseAfterStop;

        /// <summary>
        /// Holds the delegate passed to Ixud_SetEventCallback, so it stays reachable while the
        /// driver may still call it.
        /// </summary>
        private UniDAQ_Ns.UniDAQ.CallBackFun FuncAddress;

        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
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
	this.components = new System.ComponentModel.Container();
	this.Label4 = new System.Windows.Forms.Label();
	this.Label3 = new System.Windows.Forms.Label();
	this.TriggerMode = new System.Windows.Forms.ComboBox();
	this.DoVAL = new System.Windows.Forms.TextBox();
	this.lstMsg = new System.Windows.Forms.ListBox();
	this.tbxAPCCount = new System.Windows.Forms.TextBox();
	this.label5 = new System.Windows.Forms.Label();
	this.label6 = new System.Windows.Forms.Label();
	this.cbxBoardNo = new System.Windows.Forms.ComboBox();
	this.btnExit = new System.Windows.Forms.Button();
	this.cmdActive = new System.Windows.Forms.Button();
	this.Timer1 = new System.Windows.Forms.Timer(this.components);
	this.SuspendLayout();
	// 
	// Label4
	// 
	this.Label4.AutoSize = true;
	this.Label4.Location = new System.Drawing.Point(222, 41);
	this.Label4.Name = "Label4";
	this.Label4.Size = new System.Drawing.Size(70, 12);
	this.Label4.TabIndex = 295;
	this.Label4.Text = "Trigger Mode";
	// 
	// Label3
	// 
	this.Label3.AutoSize = true;
	this.Label3.Location = new System.Drawing.Point(237, 15);
	this.Label3.Name = "Label3";
	this.Label3.Size = new System.Drawing.Size(51, 12);
	this.Label3.TabIndex = 294;
	this.Label3.Text = "Board No";
	// 
	// TriggerMode
	// 
	this.TriggerMode.BackColor = System.Drawing.Color.MediumSpringGreen;
	this.TriggerMode.FormattingEnabled = true;
	this.TriggerMode.Items.AddRange(new object[] {
            "0 : Compare Trigger",
            "1 : Change Status"});
	this.TriggerMode.Location = new System.Drawing.Point(294, 38);
	this.TriggerMode.Name = "TriggerMode";
	this.TriggerMode.Size = new System.Drawing.Size(148, 20);
	this.TriggerMode.TabIndex = 293;
	this.TriggerMode.Text = "-----Trigger Mode-----";
	// 
	// DoVAL
	// 
	this.DoVAL.BackColor = System.Drawing.Color.LightGoldenrodYellow;
	this.DoVAL.Location = new System.Drawing.Point(325, 73);
	this.DoVAL.Name = "DoVAL";
	this.DoVAL.Size = new System.Drawing.Size(118, 22);
	this.DoVAL.TabIndex = 292;
	this.DoVAL.Text = "0";
	// 
	// lstMsg
	// 
	this.lstMsg.BackColor = System.Drawing.Color.LightYellow;
	this.lstMsg.ForeColor = System.Drawing.SystemColors.WindowFrame;
	this.lstMsg.FormattingEnabled = true;
	this.lstMsg.ItemHeight = 12;
	this.lstMsg.Items.AddRange(new object[] {
            "Interrupt source is Port 1",
            "Compare Value is \"5\"",
            "",
            "Jumper Setting:",
            "(1)J1/J2 = +5.0 V (Default)",
            "(2)J3 = LO",
            "(3)J4 = LO",
            "",
            "Wiring:",
            "CON1.Pin 1 to CON1.Pin 51",
            "CON1.Pin 2 to CON1.Pin 52",
            "CON1.Pin 3 to CON1.Pin 53",
            "CON1.Pin 4 to CON1.Pin 54"});
	this.lstMsg.Location = new System.Drawing.Point(12, 12);
	this.lstMsg.Name = "lstMsg";
	this.lstMsg.Size = new System.Drawing.Size(204, 172);
	this.lstMsg.TabIndex = 291;
	// 
	// tbxAPCCount
	// 
	this.tbxAPCCount.BackColor = System.Drawing.Color.LightGoldenrodYellow;
	this.tbxAPCCount.Location = new System.Drawing.Point(326, 101);
	this.tbxAPCCount.Name = "tbxAPCCount";
	this.tbxAPCCount.Size = new System.Drawing.Size(118, 22);
	this.tbxAPCCount.TabIndex = 290;
	this.tbxAPCCount.Text = "0";
	// 
	// label5
	// 
	this.label5.AutoSize = true;
	this.label5.Location = new System.Drawing.Point(237, 104);
	this.label5.Name = "label5";
	this.label5.Size = new System.Drawing.Size(78, 12);
	this.label5.TabIndex = 289;
	this.label5.Text = "Interrupt Count";
	// 
	// label6
	// 
	this.label6.AutoSize = true;
	this.label6.Location = new System.Drawing.Point(246, 77);
	this.label6.Name = "label6";
	this.label6.Size = new System.Drawing.Size(49, 12);
	this.label6.TabIndex = 288;
	this.label6.Text = "Do Value";
	// 
	// cbxBoardNo
	// 
	this.cbxBoardNo.BackColor = System.Drawing.Color.MediumSpringGreen;
	this.cbxBoardNo.FormattingEnabled = true;
	this.cbxBoardNo.Location = new System.Drawing.Point(294, 12);
	this.cbxBoardNo.Name = "cbxBoardNo";
	this.cbxBoardNo.Size = new System.Drawing.Size(150, 20);
	this.cbxBoardNo.TabIndex = 287;
	this.cbxBoardNo.Text = "-----Select Board-----";
	// 
	// btnExit
	// 
	this.btnExit.Location = new System.Drawing.Point(338, 129);
	this.btnExit.Name = "btnExit";
	this.btnExit.Size = new System.Drawing.Size(104, 49);
	this.btnExit.TabIndex = 286;
	this.btnExit.Text = "&Exit";
	this.btnExit.UseVisualStyleBackColor = true;
	this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
	// 
	// cmdActive
	// 
	this.cmdActive.Location = new System.Drawing.Point(222, 129);
	this.cmdActive.Name = "cmdActive";
	this.cmdActive.Size = new System.Drawing.Size(100, 49);
	this.cmdActive.TabIndex = 285;
	this.cmdActive.Text = "&ACTIVE";
	this.cmdActive.UseVisualStyleBackColor = true;
	this.cmdActive.Click += new System.EventHandler(this.cmdActive_Click);
	// 
	// Timer1
	// 
	this.Timer1.Interval = 250;
	this.Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
	// 
	// Form1
	// 
	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	this.ClientSize = new System.Drawing.Size(465, 196);
	this.Controls.Add(this.Label4);
	this.Controls.Add(this.Label3);
	this.Controls.Add(this.TriggerMode);
	this.Controls.Add(this.DoVAL);
	this.Controls.Add(this.lstMsg);
	this.Controls.Add(this.tbxAPCCount);
	this.Controls.Add(this.label5);
	this.Controls.Add(this.label6);
	this.Controls.Add(this.cbxBoardNo);
	this.Controls.Add(this.btnExit);
	this.Controls.Add(this.cmdActive);
	this.Name = "Form1";
	this.Text = "Form1";
	this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
	this.Load += new System.EventHandler(this.Form1_Load);
	this.ResumeLayout(false);
	this.PerformLayout();

        }

        #endregion
        private void Form1_Load(object sender, EventArgs e)
        {
            // Bound once here, before cmdActive_Click can register it.
            FuncAddress = MyApcFunction;

            byte[] szDesc = new byte[20];

            // A nonzero return closes the form without listing any boards.
            wRtn = UniDAQ_Ns.UniDAQ.Ixud_DriverInit(ref wTotalBoards);
            if (wRtn != 0)
            {
                MessageBox.Show("Driver Initial Error!!Error Code:" + wRtn);
                Close();
            }
            else
            {
                // With zero boards, wTotalBoards - 1 is int -1, so the loop body never runs and no
                // board is selected.
                for (ushort i = 0; i <= wTotalBoards - 1; i++)
                {
                    // szDesc is reused for every board, so only the text before the first zero byte
                    // is this board's description.
                    wRtn = UniDAQ_Ns.UniDAQ.Ixud_GetCardInfo(i, ref sDevInfo[i], ref sCardInfo[i], szDesc);
                    // A failed read is reported, but the entry is still added so that list index
                    // and board number stay equal.
                    if (wRtn != 0)
                    {
                        MessageBox.Show("Get Card Information Err");
                    }
                    cbxBoardNo.Items.Add(Encoding.ASCII.GetString(szDesc).Split('\0')[0]);
                }
                if (wTotalBoards > 0)
                    cbxBoardNo.SelectedIndex = 0;
                // Index 0 is the compare trigger.
                TriggerMode.SelectedIndex = 0;
                DOvalue = 0;
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            // Example: 10 becomes 11, which resets to 0, so the written values run 1 to 10 and
            // then 0.
            DOvalue = DOvalue + 1;
            if (DOvalue > 10) DOvalue = 0;
            // Writes to port 1 of the board chosen at activation; the timer runs only between
            // ACTIVE and STOP.
            wRtnClk = UniDAQ_Ns.UniDAQ.Ixud_WriteDO(wBoardNo, 1, DOvalue);
            DoVAL.Text = Convert.ToString(DOvalue);
        }

        /// <summary>
        /// Called by the driver for each registered event; the count wraps from 9999 to 0, so it
        /// stays below 10000.
        /// </summary>
        public void MyApcFunction(uint lParm)
        {
            wApcCount = wApcCount + 1;
            if (wApcCount == 10000) wApcCount = 0;
        }

        /// <summary>
        /// The button text is the on/off state: "&amp;ACTIVE" starts the demo, "&amp;STOP" stops
        /// it.
        /// </summary>
        private void cmdActive_Click(object sender, EventArgs e)
        {
            cbxBoardNo.Enabled = false;
            TriggerMode.Enabled = false;
            if (cmdActive.Text == "&ACTIVE")
            {
                // Form1_Load adds one entry per board in order, so the selected index is the board
                // number.
                wBoardNo = (ushort) cbxBoardNo.SelectedIndex;

                // Each setup step reports its result in lstMsg, and the steps go on even after one
                // fails.
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_SetDIOMode(wBoardNo, 0, 0);
                if (wRtn != 0)
                {
                    lstMsg.Items.Add("Set Port A to DI Mode Error!!");
                }
                else
                {
                    lstMsg.Items.Add(" Set Port A to DI Mode OK!!!");
                }
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_SetDIOMode(wBoardNo, 1, 1);
                if (wRtn != 0)
                {
                    lstMsg.Items.Add("Set Port B to DO Mode Error!!");
                }
                else
                {
                    lstMsg.Items.Add(" Set Port B to DO Mode OK!!!");
                }
                wTrgMode = TriggerMode.SelectedIndex;
                // Port 1 with compare value 5; the selected index (0 compare, 1 change status) is
                // passed as the mode.
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_SetDITriggerMode(wBoardNo, 1, (ushort) wTrgMode, 5);
                if (wRtn != 0)
                {
                    lstMsg.Items.Add("SetDITriggerMode Error!!");
                }
                else
                {
                    lstMsg.Items.Add("SetDITriggerMode OK!!!");
                }

                pEvent = IntPtr.Zero;
                // Reset before the callback is registered, so the count starts from zero.
                wApcCount = 0;
                // Setting the text here makes the wait loop below run once this branch ends.
                cmdActive.Text = "&STOP";
                wEventType = 9;
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_SetEventCallback(wBoardNo, (ushort) wEventType, 1, out pEvent, FuncAddress,
                    0);
                if (wRtn != 0)
                {
                    lstMsg.Items.Add("Register APC Error!!");
                }
                else
                {
                    lstMsg.Items.Add(" Register APC OK!!!");
                }
                // The IRQ is installed only after the callback is registered.
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_InstallIrq(wBoardNo, 1);
                if (wRtn != 0)
                {
                    lstMsg.Items.Add("Install IRQ Error");
                }
                else
                {
                    lstMsg.Items.Add("Install IRQ Success!!!");
                }
                Timer1.Enabled = true;
            }
            //========  Close  ========
            else
            {
                cmdActive.Text = "&ACTIVE";
                lstMsg.Items.Add(" Stop Counter Trigger");
                // Stopping undoes the setup in reverse order: the IRQ is removed, then the
                // callback.
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_RemoveIrq(wBoardNo);
                lstMsg.Items.Add("Stop Interrupt!!");
                wRtn = UniDAQ_Ns.UniDAQ.Ixud_RemoveEventCallback(wBoardNo, 0);
                lstMsg.Items.Add("Remove APC!!");
                lstMsg.Items.Add("Event Count" + Convert.ToString(wApcCount));
                Timer1.Enabled = false;
                cbxBoardNo.Enabled = true;
                TriggerMode.Enabled = true;
            }

            //wait ControlPanel to Stop
            while (cmdActive.Text == "&STOP")
            {
                // Only the activating call loops here. DoEvents lets the STOP click, the timer and
                // FormClosing run nested inside it, and a stop sets the text back to "&ACTIVE",
                // which ends the loop.
                tbxAPCCount.Text = Convert.ToString(wApcCount);
                Application.DoEvents();
            }
            // FormClosing sets the flag only after its nested stop call returns, so only this
            // outer call sees it and closes the form.
            if (bCloseAfterStop)
                Close();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            wRtn = UniDAQ_Ns.UniDAQ.Ixud_DriverClose();
            // Close raises FormClosing, which stops an active demo first.
            Close();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While active, the close stops the demo and waits for the wait loop in cmdActive_Click to
            // end; the form closes from there, outside DoEvents.
            if (cmdActive.Text == "&STOP")
            {
                e.Cancel = true;
                cmdActive_Click(sender, e);
                bCloseAfterStop = true;
                return;
            }
            // Reached only when inactive, including the second close that cmdActive_Click starts
            // after a stop.
            wRtn = UniDAQ_Ns.UniDAQ.Ixud_RemoveEventCallback(wBoardNo, 0);
            wRtn = UniDAQ_Ns.UniDAQ.Ixud_RemoveIrq(wBoardNo);
            Timer1.Enabled = false;
            wRtn = UniDAQ_Ns.UniDAQ.Ixud_DriverClose();
        }
    }
}
