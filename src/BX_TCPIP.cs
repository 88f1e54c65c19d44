/*
 * Talks to a device over one TCP connection whose bytes are handled as uppercase hex text.
 * connectTCP opens the socket and starts a background receive thread. sendData and sendHeartOrder
 * turn hex text into bytes and write them, first reconnecting to the last address when the socket
 * is down. The receive thread turns each read into hex and passes it to _recv1: raw when
 * bgetDeviceVersion or bgetSN is set, otherwise after cls_myJudgeString has picked out a frame.
 * connectTCP must have stored an address once before the send methods can reconnect.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;

namespace TriggerCh1_Dll_Space
{
   internal class BX_TCPIP
    {
       /// <summary>
       /// _recv1 runs on the receive thread, once per read, with either the raw hex or the parser's
       /// result text.
       /// </summary>
       internal delegateRecvInfo1 _recv1;
       internal delegateRecvStatus _recvStatus;

       private TcpClient tcpClient;



       /// <summary>
       /// Frame parser whose buffer carries a partial frame from one read to the next.
       /// </summary>
       internal Class_MyJudgeString cls_myJudgeString = new Class_MyJudgeString();

       /// <summary>
       /// Set true before a request whose next reply should reach _recv1 as raw hex without frame
       /// parsing. The receive thread clears it after one read, and it is checked before bgetSN.
       /// </summary>
       internal bool bgetDeviceVersion = false;
       internal bool bgetSN = false;
       internal bool connectTCP(string strIPIn, string strPortIn)
       {
           IPAddress ip = null;
           if (!IPAddress.TryParse(strIPIn, out ip))
           { return false; }
           ushort port = 0;
           if (!ushort.TryParse(strPortIn, out port)) return false;

           try
           {
               // The address is stored before connecting, so a connect that fails still leaves it
               // for later reconnect attempts.
               strIP = strIPIn;
               strPort = strPortIn;
               IPEndPoint ipEndPoint = new IPEndPoint(ip, port);
               if (tcpClient != null) tcpClient.Close();
               tcpClient = new TcpClient();
               tcpClient.Connect(ipEndPoint);

               // Each successful connect starts a new receive thread bound to that client; a
               // reconnect closes the old client, so the old thread's read fails and it ends.
               Thread th = new Thread(ReceiveThread);
               th.Priority = ThreadPriority.Highest;
               th.IsBackground = true;
               th.Start(tcpClient);
           }
           catch
           {
               return false;
           }
           

           return true;
       }

       private void ReceiveThread(object o)
       {
           TcpClient tcp = o as TcpClient;

           // One read returns at most 1024 bytes, so a longer reply reaches the parser in several
           // chunks.
           byte[] buffer = new byte[1024];
           StringBuilder sb = new StringBuilder();
           while (true)
           {
               try
               {
                   NetworkStream netStream = tcp.GetStream();
                   //由于read是阻塞方法，当网络没有数据时就会一直阻塞在这里
                   int leftCount = netStream.Read(buffer, 0, buffer.Length);

                   if (leftCount == 0)//检测对方是否下线或关闭
                   {
                       return;
                   }
                   // Example: the bytes 0x24 and 0x0D become "240D".
                   string s = BX_TCPIP.toHex(buffer, leftCount);
                       
                   if (bgetDeviceVersion)
                   {
                       bgetDeviceVersion = false;
                       _recv1(s);
                   }
                   else if (bgetSN)
                   {
                       bgetSN = false;
                       _recv1(s);
                   }
                   else
                   {
                       // sb is cleared right after use, so it holds one read at a time; joining
                       // across reads happens inside cls_myJudgeString.
                       sb.Append(s);
                       string needStr = cls_myJudgeString.RecvRightString(sb.ToString());
                       sb.Clear();
                       _recv1(needStr);
                   }

                  
               }
               catch (Exception ex)
               {
                   // Any read failure or exception thrown by a handler ends the thread, including
                   // the failed read that follows closing the socket.
                   return;
               }
           }
       }
       public static string toHex(byte[] buffer, int length)
       {
           StringBuilder sb = new StringBuilder();
           for (int i = 0; i < length; i++)
           {
               sb.Append(buffer[i].ToString("X2"));
           }
           return sb.ToString();
       }

       /// <summary>
       /// When the socket is down, or was never connected, this only reconnects and the given
       /// data is not sent; a write that fails is dropped, and the next call reconnects.
       /// </summary>
       internal void sendHeartOrder(string strData)
       {
           if (tcpClient == null || !tcpClient.Connected)
           {
               connectTCP(strIP, strPort);
           }
           else
           {
               try
               {
                   byte[] buffer = getHexData(strData);
                   NetworkStream netStream = tcpClient.GetStream();
                   netStream.Write(buffer, 0, buffer.Length);
               }
               catch { }
           }
       }
       private string strIP ;
       private string strPort ;
       internal static byte[] getHexData(string strData)
       {
           // Works through the static Program.TempStr and Program.TempByte fields; each call puts
           // a new array in Program.TempByte and returns it.
           Program.TempStr = strData;
           Program.TempStr = Program.TempStr.Replace(" ", "");
           string tmp = string.Empty;
           // Spaces are removed and each pair of hex digits becomes one byte, so "24 30 31" gives
           // 0x24, 0x30, 0x31. An odd trailing digit is dropped, and a pair that does not parse
           // becomes 0.
           Program.TempByte = new byte[Program.TempStr.Length / 2];
           for (int i = 0; i < Program.TempStr.Length / 2; i++)
           {
               tmp = Program.TempStr.Substring(i * 2, 2);
               byte.TryParse(tmp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
           }
           return Program.TempByte;
       }


       internal void UnConnect()
       {
           try
           {
               // When there is no client, Close throws and the catch leaves things as they are.
               // Closing also ends the receive thread through its failed read.
               tcpClient.Close();
               tcpClient = null;
           }
           catch { }
       }




       internal bool sendData(string Data)
       {
           try
           {
               // Before any connectTCP call the stored address is null, so IPAddress.TryParse
               // fails and this returns false.
               if (tcpClient == null || !tcpClient.Connected)
               {
                   bool bCon = connectTCP(strIP, strPort);
                   if (!bCon)
                   {
                       return false;
                   }
               }


               string strData = Data.Trim();
               byte[] buffer = getHexData(strData);
               NetworkStream netStream = tcpClient.GetStream();
               netStream.Write(buffer, 0, buffer.Length);
               
               // True means the bytes were written to the stream, not that a reply came.
               return true;
           }
           catch
           {
               return false;
           }
       }
    }
}
