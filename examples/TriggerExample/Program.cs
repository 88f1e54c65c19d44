// Drives the trigger controller as a host would:
//   dotnet run --project examples/TriggerExample -- ADDRESS PORT   (TCP)
//   dotnet run --project examples/TriggerExample -- TTY            (serial, 9600 8N1)
using System;
using System.Threading;
using BX_struct_space;
using TriggerCh1_Dll_Space;

static class TriggerExample
{
    /// <summary>
    /// One library instance serves the whole run: Main configures it and Send transmits through it,
    /// so both use the same connection and the same parsed replies.
    /// </summary>
    static readonly TriggerCh1_Dll dll = new TriggerCh1_Dll();
    /// <summary>
    /// Auto-reset: each Set releases one WaitOne, then the event closes again, which pairs one
    /// reply with one wait.
    /// </summary>
    static readonly AutoResetEvent replied = new AutoResetEvent(false);

    static void Main(string[] args)
    {
        // Two arguments select TCP, and the second is parsed as the port, so a non-number throws.
        // One argument is a serial device opened at 9600 baud, one stop bit, no parity and eight
        // data bits.
        bool connected = args.Length > 1
            ? dll.connectTCPIP(args[0], int.Parse(args[1]))
            : dll.openSerialPort(args[0], "9600", "1", "None", "8");
        if (!connected)
        {
            Console.WriteLine("cannot reach the controller");
            return;
        }
        // The handler is registered only after the connection succeeds. It prints the parsed reply
        // text and releases the Send that is waiting.
        delegateRecvInfo1 onReply = o => { Console.WriteLine("reply: " + o); replied.Set(); };
        dll.RegistEvent1(ref onReply);

        // getData, sent below, builds the parameter frame from these settings.
        dll.setCH("01");
        dll.setCHMode(eTriggerMode.eOutput);
        dll.setTriggerMode(eTriggerMode.eInintrig);
        dll.setInSourceFre(1000);
        dll.setLinePulseWidth(10);
        dll.setFramePulseWidth(20);
        dll.setLineNum(4000);
        dll.setLinePerframe(100);
        Send(dll.getData());
        // The read request follows the configure frame, so getreadInfo can show what the
        // controller reports back.
        Send(dll.getReadData());

        _stuTriggerParm parm = new _stuTriggerParm();
        dll.getreadInfo(ref parm);
        Console.WriteLine("read back: channel " + parm.strCh + ", mode " + parm.eMode + ", trigger " + parm.eTriggerControl
            + ", internal source " + parm.nInSourceFre + ", lines " + parm.nLineNum + ", lines per frame " + parm.nLinePerframe);

        Send(dll.getsoftTriggerData());
        Send(dll.GetTriggerStatusData2());
        bool running = false;
        long freq = 0;
        // Fills the running flag and frequency from the parsed reply to the status query sent just
        // before.
        dll.getTriggerstatus2(ref running, ref freq);
        Console.WriteLine("running " + running + ", frequency " + freq);
    }

    static void Send(string frame)
    {
        dll.SendData(frame);
        if (!replied.WaitOne(3000))
            Console.WriteLine("no reply");
    }
}
