/*
 * Runs the library over real transports. A loopback TCP listener and a socat pseudo-terminal pair
 * play the controller's side. Each test sends a request, reads its exact bytes on the far end,
 * writes back a reply frame, and waits until the registered handler receives the parsed text. It
 * also checks that a failed connect or open returns false.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BX_struct_space;
using TriggerCh1_Dll_Space;
using Xunit;

public class TransportTests
{
    /// <summary>
    /// A read reply whose data decodes to Autotrig and an internal source of 100000.
    /// </summary>
    const string ReadReply = "$0101ABA5A0BB850186A0000A001400002710000003E800000C0102*0B";

    // Takes what the handler got until the text comes, for five seconds at most.
    static bool Got(BlockingCollection<object> got, string text)
    {
        object o;
        // Texts that don't match are discarded, and each wait lasts up to five seconds.
        while (got.TryTake(out o, 5000))
            if (text.Equals(o))
                return true;
        return false;
    }

    static byte[] ReadBytes(Stream stream, int count)
    {
        byte[] bytes = new byte[count];
        // Stream.Read may return fewer bytes than asked for, so the loop reads until count bytes
        // have arrived.
        for (int n = 0; n < count; )
            n += stream.Read(bytes, n, count - n);
        return bytes;
    }

    [Fact]
    public void Tcp_SendsFrameAndPassesParsedReplyToHandler()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        TriggerCh1_Dll dll = new TriggerCh1_Dll();
        try
        {
            Assert.True(dll.connectTCPIP("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            using TcpClient device = listener.AcceptTcpClient();
            BlockingCollection<object> got = new BlockingCollection<object>();
            delegateRecvInfo1 recv = got.Add;
            dll.RegistEvent1(ref recv);

            dll.SendData(dll.getReadData());
            NetworkStream stream = device.GetStream();
            stream.ReadTimeout = 5000;
            // The hex request is sent as raw bytes: ten ASCII characters with CR LF.
            Assert.Equal("$0101*00\r\n", Encoding.ASCII.GetString(ReadBytes(stream, 10)));

            stream.Write(Encoding.ASCII.GetBytes(ReadReply + "\r\n"));
            Assert.True(Got(got, "返回正确"));
            Assert.True(dll.UnconnectTCP());
        }
        finally
        {
            listener.Stop();
        }
        // An address that cannot be resolved gives false rather than an exception.
        Assert.False(new TriggerCh1_Dll().connectTCPIP("no address", 1));
    }

    [Fact]
    public void Serial_OpensSendsReceivesAndCloses()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string endA = Path.Combine(dir, "A"), endB = Path.Combine(dir, "B");
        // The two linked pseudo-terminals act as a null-modem cable: the library opens A, and the
        // test plays the device on B.
        Process socat = Process.Start("socat", $"pty,raw,echo=0,link={endA} pty,raw,echo=0,link={endB}");
        try
        {
            // Waits up to five seconds for socat to create both links.
            for (int i = 0; i < 50 && !(File.Exists(endA) && File.Exists(endB)); i++)
                Thread.Sleep(100);
            TriggerCh1_Dll dll = new TriggerCh1_Dll();
            BlockingCollection<object> got = new BlockingCollection<object>();
            List<object> status = new List<object>();
            delegateRecvInfo1 recv = got.Add;
            delegateRecvStatus recvStatus = status.Add;
            dll.RegistEvent1(ref recv);
            dll.RegistEventStatus(ref recvStatus);

            Assert.True(dll.openSerialPort(endA, "9600", "1", "None", "8"));
            using SerialPort device = new SerialPort(endB) { ReadTimeout = 5000 };
            device.Open();
            dll.SendData(dll.getReadData());
            // The same ten bytes as over TCP: the serial path sends the same frame.
            Assert.Equal("$0101*00\r\n", Encoding.ASCII.GetString(ReadBytes(device.BaseStream, 10)));

            device.Write(ReadReply + "\r\n");
            Assert.True(Got(got, "返回正确"));
            _stuTriggerParm parm = new _stuTriggerParm();
            dll.getreadInfo(ref parm);
            Assert.Equal(eTriggerMode.Autotrig, parm.eTriggerControl);
            Assert.Equal(100000, parm.nInSourceFre);

            // What a bad checksum leaves must not spoil the next command's reply.
            device.Write("$0101*0F\r\n");
            // The correct checksum for "0101" is "00", so "0F" is refused and reported to the
            // handler.
            Assert.True(Got(got, "返回不正确：校验码不正确"));
            dll.SendData(dll.GetTriggerStatusData2());
            device.Write("$0901000003E800*76\r\n");
            Assert.True(Got(got, "返回正确"));
            bool running = false;
            long freq = 0;
            dll.getTriggerstatus2(ref running, ref freq);
            Assert.True(running);
            Assert.Equal(1000, freq);
            dll.SendData(dll.ReadFilterData());
            device.Write("$07000A00140003000400FF00*74\r\n");
            Assert.True(Got(got, "返回正确"));
            string width = "", antiShake = "", start = "", end = "", maxInterval = "";
            dll.getreadFilter(ref width, ref antiShake, ref start, ref end, ref maxInterval);
            Assert.Equal("10", width);

            Assert.True(dll.closeSerialPort());
            // The status handler got true when the port opened and false when it closed, in that
            // order.
            Assert.Equal(new object[] { true, false }, status);
        }
        finally
        {
            socat.Kill();
            Directory.Delete(dir, true);
        }
        // A device path that doesn't exist makes the open fail, so the call returns false.
        Assert.False(new TriggerCh1_Dll().openSerialPort("/nonexistent/tty", "9600", "1", "None", "8"));
    }

    [Fact]
    public void UpdateSerialPort_ListsThisMachinesPorts()
    {
        List<string> list = new List<string> { "stale" };
        new TriggerCh1_Dll().UpdateSerialPort(ref list);
        // The list is cleared first, so "stale" is gone and only this machine's port names remain.
        Assert.Equal(SerialPort.GetPortNames(), list);
    }
}
