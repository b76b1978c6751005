/*
 * Lists the boards the UniDAQ driver reports and, on ACTIVE, clears the chosen board's digital
 * output, registers User_Callback_0 for a driver event and installs its interrupt. It then stays
 * in a DoEvents loop that shows the callback's counter until STOP removes the interrupt and the
 * callback. TRIGGER writes 1 then 0 to output port 0 to pulse the line. Closing the window while
 * armed goes through the STOP path first.
 */
using System;
using System.Text;
using System.Windows.Forms;
using UniDAQ_Ns;
using System.Threading;

namespace DIO
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Indexed by board number and filled one slot per board in Form1_Load.
        /// </summary>
        private UniDAQ.IXUD_CARD_INFO[] sCardInfo = new UniDAQ.IXUD_CARD_INFO[32];
        private UniDAQ.IXUD_DEVICE_INFO[] sDeviceInfo = new UniDAQ.IXUD_DEVICE_INFO[32];

        int int_count_0 = 0, int_count_1 = 0;
        /// <summary>
        /// Held in fields so the delegate handed to the driver stays referenced while it is
        /// registered.
        /// </summary>
        UniDAQ.CallBackFun FuncAddress;
        UniDAQ.CallBackFun FuncAddress1;
        ushort wTotalBoard=0, wInitialCode;
        ushort wBoardNo;
        IntPtr pEvent;
        /// <summary>
        /// Set by Form1_Closing so the ACTIVE handler closes the form once its wait loop has ended.
        /// </summary>
        bool bCloseAfterStop;
        private void Form1_Load(object sender, EventArgs e)
        {
            byte[] chCardName = new byte[20];

            FuncAddress = new UniDAQ.CallBackFun(User_Callback_0);
            FuncAddress1 = new UniDAQ.CallBackFun(User_Callback_1);

            //driver initial
            wInitialCode = UniDAQ.Ixud_DriverInit(ref wTotalBoard);
            // On failure the form closes before any board is listed.
            if (wInitialCode != 0) {
                MessageBox.Show("Driver Inital Error!!Error Code:" + wInitialCode.ToString());
                Close();
                return;
            }

            //get card information
            for (ushort wIndex = 0; wIndex < wTotalBoard; wIndex++)
            {
                wInitialCode = UniDAQ.Ixud_GetCardInfo(wIndex,
                ref sDeviceInfo[wIndex], ref sCardInfo[wIndex], chCardName);
                // The name buffer is NUL-padded, so only the text before the first NUL is kept.
                // Combo index therefore equals board number.
                this.cbxSelBoard.Items.Add(Encoding.ASCII.GetString(chCardName).Split('\0')[0]);
            }
        }

        private void btnActive_Click(object sender, EventArgs e)
        {
            // With nothing selected, SelectedIndex is -1, which casts to 65535.
            wBoardNo = (ushort)cbxSelBoard.SelectedIndex;

            //active
            if (btnActive.Text == "&ACTIVE")
            {
                btnActive.Text = "&STOP";
                btnExit.Enabled = false;
                pEvent = IntPtr.Zero;

                // Output starts at 0 so the first TRIGGER produces a full 0-1-0 pulse.
                wInitialCode = UniDAQ.Ixud_WriteDO(wBoardNo, 0, 0);  //clear DO

                wInitialCode = UniDAQ.Ixud_SetEventCallback(wBoardNo,
                                                            13
                                                            , 1, out pEvent, FuncAddress, 0);
                // Nothing is installed at this point, so only the UI is restored.
                if (wInitialCode != 0)  //error
                {
                    MessageBox.Show("Register APC Error");
                    btnActive.Text = "&ACTIVE";
                    btnExit.Enabled = true;
                    return;
                }

                wInitialCode = UniDAQ.Ixud_InstallIrq(wBoardNo, 1);
                if (wInitialCode != 0)  //error
                {
                    MessageBox.Show("Install IRQ Error");
                    btnActive.Text = "&ACTIVE";
                    btnExit.Enabled = true;
                    return;
                }

                // The armed board stays chosen until STOP removes its interrupt.
                cbxSelBoard.Enabled = false;
                //get event counter
                while (btnActive.Text == "&STOP")
                {
                    tbxCount.Text = Convert.ToString(int_count_0);
                    Application.DoEvents();
                }
                // Runs only after the loop exits, outside DoEvents, so Close is not issued from
                // inside the closing handler.
                if (bCloseAfterStop)
                    Close();
            }
            //stop
            else
            {
                btnActive.Text = "&ACTIVE";
                btnExit.Enabled = true;
                cbxSelBoard.Enabled = true;

                // The interrupt is removed before the callback is unregistered.
                wInitialCode = UniDAQ.Ixud_RemoveIrq(wBoardNo);
                if (wInitialCode != 0)  //error
                {
                    MessageBox.Show("Remove IRQ Error");
                    return;
                }

                wInitialCode = UniDAQ.Ixud_RemoveEventCallback(wBoardNo, 0);
                if (wInitialCode != 0)
                {
                    MessageBox.Show("Remove APC");
                    return;
                }    
            }
        }

        private void cbxSelBoard_SelectedIndexChanged(object sender, EventArgs e)
        {
            wBoardNo = (ushort)cbxSelBoard.SelectedIndex;
            this.Text = cbxSelBoard.Text + " Interrupt +DI Trigger Demo";
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            UniDAQ.Ixud_DriverClose();
            Close();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close from the title bar while armed disarms as STOP does and waits for the wait loop
            // to end; the form closes from there, outside DoEvents, and closes the driver as EXIT does.
            if (btnActive.Text == "&STOP")
            {
                e.Cancel = true;
                // The text is "&STOP", so this call takes the STOP branch; the outer loop sees the
                // flag only after this handler returns.
                btnActive_Click(sender, e);
                bCloseAfterStop = true;
                return;
            }
            UniDAQ.Ixud_DriverClose();
        }

        public void User_Callback_0(uint lParm)
        {
            // Called by the driver for each event. It is never reset, so the count accumulates
            // across ACTIVE sessions.
            int_count_0++;
        }

        public void User_Callback_1(uint lParm)
        {
            int_count_1++;
        }

        private void btnTrigger_Click(object sender, EventArgs e)
        {
            lstCount.Items.Add(" Output 0x01 to DO-1(Active High) ");
            // Port 0 goes to 1 for 10 ms and then back to 0, one pulse per click. Sleep blocks the
            // UI thread meanwhile.
            wInitialCode = UniDAQ.Ixud_WriteDO(wBoardNo, 0, 1);
            Thread.Sleep(10);
            lstCount.Items.Add(" Output 0x01 to DO-0(Active Low) ");
            wInitialCode = UniDAQ.Ixud_WriteDO(wBoardNo, 0, 0);
            Thread.Sleep(10);
        }
    }
}
