// Stand-in for the UniDAQ board driver and the digital I/O boards it drives, for machines
// that have neither. Each simulated board's outputs are wired back to its inputs, each port's
// output to the same port's input, as each program's wiring note asks. The setting DIO_BOARDS
// (an environment variable) lists the boards' model names, separated by commas: board N is the
// Nth name; a setting with no names, such as a lone comma, is a driver with no boards. Without
// the setting there is no driver.
using System;
using System.Collections.Generic;
using System.Text;

namespace UniDAQ_Ns
{
    public class UniDAQ
    {
        public struct IXUD_CARD_INFO
        {
        }

        public struct IXUD_DEVICE_INFO
        {
        }

        public delegate void CallBackFun(uint lParm);

        private const ushort NoError = 0, DriverNotFound = 1, BoardNotFound = 2;

        private class Board
        {
            public string ModelName;
            public Dictionary<ushort, uint> Inputs = new Dictionary<ushort, uint>();
            public Dictionary<ushort, ushort> TriggerModes = new Dictionary<ushort, ushort>();
            public Dictionary<ushort, uint> CompareValues = new Dictionary<ushort, uint>();
            public CallBackFun Callback;
            public uint CallbackParameter;
            public bool IrqInstalled;
        }

        private static Board[] boards = new Board[0];

        private static Board Find(ushort wBoardNo)
        {
            return wBoardNo < boards.Length ? boards[wBoardNo] : null;
        }

        public static ushort Ixud_DriverInit(ref ushort wTotalBoards)
        {
            boards = new Board[0];
            string setting = Environment.GetEnvironmentVariable("DIO_BOARDS");
            if (string.IsNullOrEmpty(setting))
                return DriverNotFound;
            string[] names = setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            boards = new Board[names.Length];
            for (int i = 0; i < names.Length; i++)
                boards[i] = new Board { ModelName = names[i] };
            wTotalBoards = (ushort)boards.Length;
            return NoError;
        }

        public static ushort Ixud_DriverClose()
        {
            boards = new Board[0];
            return NoError;
        }

        public static ushort Ixud_GetCardInfo(ushort wBoardNo, ref IXUD_DEVICE_INFO sDevInfo,
            ref IXUD_CARD_INFO sCardInfo, byte[] szModelName)
        {
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            byte[] text = Encoding.ASCII.GetBytes(board.ModelName + "\0");
            Array.Copy(text, szModelName, Math.Min(text.Length, szModelName.Length));
            return NoError;
        }

        public static ushort Ixud_SetDIOModes32(ushort wBoardNo, uint dwDioMode)
        {
            return Find(wBoardNo) == null ? BoardNotFound : NoError;
        }

        public static ushort Ixud_SetDIOMode(ushort wBoardNo, ushort wPortNo, ushort wDioMode)
        {
            return Find(wBoardNo) == null ? BoardNotFound : NoError;
        }

        public static ushort Ixud_SetEventCallback(ushort wBoardNo, ushort wEventType, ushort wInterruptSource,
            out IntPtr hEvent, CallBackFun CallbackFun, uint dwCallBackParameter)
        {
            hEvent = IntPtr.Zero;
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            board.Callback = CallbackFun;
            board.CallbackParameter = dwCallBackParameter;
            return NoError;
        }

        public static ushort Ixud_RemoveEventCallback(ushort wBoardNo, ushort wInterruptSource)
        {
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            board.Callback = null;
            return NoError;
        }

        public static ushort Ixud_InstallIrq(ushort wBoardNo, uint dwInterruptMask)
        {
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            board.IrqInstalled = true;
            return NoError;
        }

        public static ushort Ixud_RemoveIrq(ushort wBoardNo)
        {
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            board.IrqInstalled = false;
            return NoError;
        }

        // Mode 0, compare: interrupt when the port's input changes to the compare value.
        // Mode 1, change status: interrupt on every change of the port's input.
        public static ushort Ixud_SetDITriggerMode(ushort wBoardNo, ushort wPortNo, ushort wMode, uint dwCompareValue)
        {
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            board.TriggerModes[wPortNo] = wMode;
            board.CompareValues[wPortNo] = dwCompareValue;
            return NoError;
        }

        // The written value reaches the same port's input over the wire; an armed board then
        // interrupts by the port's trigger mode, or, with none set, on a rising DI0 (port 0, bit 0).
        public static ushort Ixud_WriteDO(ushort wBoardNo, ushort wPortNo, uint dwDOValue)
        {
            Board board = Find(wBoardNo);
            if (board == null)
                return BoardNotFound;
            uint old;
            board.Inputs.TryGetValue(wPortNo, out old);
            board.Inputs[wPortNo] = dwDOValue;
            ushort mode;
            bool interrupt;
            if (board.TriggerModes.TryGetValue(wPortNo, out mode))
                interrupt = dwDOValue != old && (mode == 1 || dwDOValue == board.CompareValues[wPortNo]);
            else
                interrupt = wPortNo == 0 && (old & 1) == 0 && (dwDOValue & 1) == 1;
            if (interrupt && board.IrqInstalled && board.Callback != null)
                board.Callback(board.CallbackParameter);
            return NoError;
        }
    }
}
