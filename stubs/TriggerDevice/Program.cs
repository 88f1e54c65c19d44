// Stand-in for the camera-trigger controller hardware, which this machine lacks. It is not the
// device: it answers the library's frames from what it was sent, so the library can be run as a
// host runs it.
//   dotnet run --project stubs/TriggerDevice -- PORT [TTY]
// listens on 127.0.0.1:PORT and, with TTY, also serves that serial device (the device end of a
// socat pair).
using System;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class TriggerDevice
{
    // The 52-character parameter block: CH, mode, trigger method, source, phase, frequency mode,
    // shown frequency(4), polarity, internal source frequency(6), line and frame pulse widths(4),
    // line count(8), lines per frame(8), first frame delay(6), line delay(2), frame delay(2).
    static string block = "01" + "A5555" + "0000" + "5" + "000000" + "0000" + "0000"
        + "00000000" + "00000000" + "000000" + "00" + "00";
    static string filter = "0000" + "0000" + "0000" + "0000" + "0000";
    static string filterDelay = "0000";
    static bool running = false;
    static readonly object deviceLock = new object();

    static void Main(string[] args)
    {
        if (args.Length > 1)
        {
            SerialPort port = new SerialPort(args[1]);
            port.Open();
            new Thread(() => Serve(port.BaseStream, "serial")) { IsBackground = true }.Start();
        }
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("trigger device stand-in on 127.0.0.1:" + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client.GetStream(), "tcp")) { IsBackground = true }.Start();
        }
    }

    static void Serve(Stream stream, string where)
    {
        StringBuilder pending = new StringBuilder();
        byte[] buffer = new byte[1024];
        int count;
        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            pending.Append(Encoding.ASCII.GetString(buffer, 0, count));
            int end;
            while ((end = pending.ToString().IndexOf("\r\n")) >= 0)
            {
                string line = pending.ToString(0, end);
                pending.Remove(0, end + 2);
                int start = line.IndexOf('$');
                if (start < 0)
                    continue;
                Console.WriteLine(where + " got  " + line.Substring(start));
                string reply;
                lock (deviceLock)
                    reply = Answer(line.Substring(start));
                if (reply == null)
                    continue;
                Console.WriteLine(where + " sent " + reply);
                byte[] bytes = Encoding.ASCII.GetBytes(reply + "\r\n");
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }

    static string Checksum(string text)
    {
        int x = 0;
        foreach (char c in text)
            x ^= c;
        return x.ToString("X2");
    }

    // frame is "$" CMD DATA "*" CS; gives the reply frame, or null where none is sent.
    static string Answer(string frame)
    {
        int star = frame.LastIndexOf('*');
        if (star < 3)
            return null;
        string body = frame.Substring(1, star - 1);
        string cmd = body.Substring(0, 2);
        string data = body.Substring(2);
        string result = Checksum(body) == frame.Substring(star + 1) ? "00" : "02";
        bool ok = result == "00";
        string ch = data.Length >= 2 ? data.Substring(0, 2) : "01";
        string state = running ? "01" : "00";
        string replyData;
        switch (cmd)
        {
            case "00":
                if (ok && data.Length == block.Length)
                    block = data;
                else if (ok)
                    result = "01";
                replyData = ch + result;
                break;
            case "01":
                if (!ok)
                    return null;
                replyData = block;
                break;
            case "02":
                if (!ok || data != "5555")
                    return null;
                replyData = "AAAA";
                break;
            case "03":
                if (ok)
                    running = true;
                replyData = ch + result;
                break;
            case "04":
                replyData = ch + result;
                break;
            case "05":
                if (ok)
                    filterDelay = data;
                replyData = "00" + result;
                break;
            case "06":
                if (ok && data.Length == filter.Length)
                    filter = data;
                else if (ok)
                    result = "01";
                replyData = result;
                break;
            case "07":
                replyData = filter + result;
                break;
            case "08":
                replyData = state + result;
                break;
            case "09":
                replyData = state + (running ? block.Substring(12, 6).PadLeft(8, '0') : "FFFFFFFF") + result;
                break;
            default:
                return null;
        }
        return "$" + cmd + replyData + "*" + Checksum(cmd + replyData);
    }
}
