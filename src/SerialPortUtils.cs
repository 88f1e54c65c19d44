using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace TriggerCh1_Dll_Space
{
    /// <summary>
    /// The serial transport: one SerialPort at a time. Received bytes go as BX_TCPIP passes them
    /// for TCP: hex text, then cls_myJudgeString, then the parsed text to delegateRecv1.
    /// </summary>
    internal static class SerialPortUtils
    {
        internal static int BauValue;
        internal static StopBits StopBit;
        internal static Parity CheckBit;
        internal static int DataBit;

        internal static delegateRecvInfo1 delegateRecv1;
        internal static delegateRecvStatus delegateRecvStatus;

        internal static Class_MyJudgeString cls_myJudgeString = new Class_MyJudgeString();

        private static SerialPort serialPort;

        internal static void UpdateSerialPort(ref List<string> list)
        {
            list.Clear();
            list.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Stop bits are "1", "1.5" or "2", parity a Parity name such as "None"; false when a text
        /// does not parse.
        /// </summary>
        internal static bool TransferData(ref string baud, ref string stopBit, ref string checkBit, ref string dataBit)
        {
            if (stopBit == "1")
                StopBit = StopBits.One;
            else if (stopBit == "1.5")
                StopBit = StopBits.OnePointFive;
            else if (stopBit == "2")
                StopBit = StopBits.Two;
            else
                return false;

            return int.TryParse(baud, out BauValue) && Enum.TryParse(checkBit, out CheckBit) && int.TryParse(dataBit, out DataBit);
        }

        /// <summary>
        /// The status handler gets the port's open state once it is opened.
        /// </summary>
        internal static bool InitalSerialPort(string name, int baud, int dataBits, Parity parity, StopBits stopBits)
        {
            try
            {
                serialPort = new SerialPort(name, baud, parity, dataBits, stopBits);
                serialPort.DataReceived += ReceiveData;
                serialPort.Open();
            }
            catch
            {
                return false;
            }
            delegateRecvStatus?.Invoke(serialPort.IsOpen);
            return serialPort.IsOpen;
        }

        internal static bool CloseSerialPort()
        {
            try
            {
                serialPort.Close();
            }
            catch
            {
                return false;
            }
            delegateRecvStatus?.Invoke(serialPort.IsOpen);
            return !serialPort.IsOpen;
        }

        internal static void SendData(string Data)
        {
            byte[] buffer = BX_TCPIP.getHexData(Data.Trim());
            serialPort.Write(buffer, 0, buffer.Length);
        }

        private static void ReceiveData(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort port = (SerialPort)sender;
            byte[] buffer = new byte[port.BytesToRead];
            int leftCount = port.Read(buffer, 0, buffer.Length);
            string needStr = cls_myJudgeString.RecvRightString(BX_TCPIP.toHex(buffer, leftCount));
            delegateRecv1?.Invoke(needStr);
        }
    }
}
