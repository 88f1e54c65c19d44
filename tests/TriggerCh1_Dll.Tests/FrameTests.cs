/*
 * Checks the frames the library builds and how it parses replies, with no transport involved.
 * Requests are compared with hand-written ASCII frames, and replies are fed in as hex text through
 * getrecvstatus, getRecvInfo or JudgeReadInfor. The parsed values are then read back through
 * getreadInfo, getreadFilter and getTriggerstatus. Each reply test first builds the request for
 * that command, then passes the reply.
 */
using System;
using System.Text;
using BX_struct_space;
using TriggerCh1_Dll_Space;
using Xunit;

// SetCmd writes the serial side's static parser too, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FrameTests
{
    // Frames are written as their ASCII text, checksums worked out by hand; the library keeps
    // them as hex text ending in CR LF.
    internal static string Hex(string frame)
    {
        // Convert.ToHexString gives uppercase digits, which matches the library's hex text, so the
        // strings compare exactly.
        return Convert.ToHexString(Encoding.ASCII.GetBytes(frame + "\r\n"));
    }

    static TriggerCh1_Dll TcpDll()
    {
        TriggerCh1_Dll dll = new TriggerCh1_Dll();
        // Marks the instance as connected by TCP, so replies are parsed by the instance's own
        // path.
        dll.setbConnectTCPIP(true);
        return dll;
    }

    static _stuReturnRes2 Reply(TriggerCh1_Dll dll, string frame)
    {
        _stuReturnRes2 res = new _stuReturnRes2(0);
        // The result struct is filled in place from the reply's hex text.
        dll.getrecvstatus(Hex(frame), ref res);
        return res;
    }

    [Fact]
    public void Configure_SettersGiveTheParameterFrame()
    {
        TriggerCh1_Dll dll = new TriggerCh1_Dll();
        dll.setCH("01");
        dll.setCHMode(eTriggerMode.eOutput);
        dll.setTriggerMode(eTriggerMode.eInintrig);
        dll.setPhaseMode(EPhaseMode.eOn);
        dll.setSource(ESourceMode.eOptics);
        dll.setPolar(EPloarMode.ePositive);
        dll.setLinePulseWidth(16);
        dll.setFramePulseWidth(32);
        dll.setInSourceFre(1000);
        dll.setLinePerframe(100);
        dll.setLineNum(5000);
        dll.setFreq(1, 500);
        dll.setFirstFrameDelay(7);
        dll.setlineDelay(3);
        dll.setFrameDelay(255);

        // The data reads: channel "01", five one-letter codes "AAAAA", shown frequency 500 as
        // "01F4", polarity "A", 1000 as "0003E8", 16 and 32 as "0010" and "0020", 5000 as
        // "00001388", 100 as "00000064", then "000007", "03" and "FF". That is 52 characters.
        Assert.Equal(Hex("$0001AAAAA01F4A0003E800100020000013880000006400000703FF*0B"), dll.getData());
    }

    [Fact]
    public void Configure_StructGivesItsFrameWithAutotrigAsB()
    {
        _stuTriggerParm parm = new _stuTriggerParm
        {
            strCh = "02", eMode = eTriggerMode.eInput, eTriggerControl = eTriggerMode.Autotrig,
            ePhaseMode = EPhaseMode.eOff, eSourceMode = ESourceMode.eElectrical, ePloarMode = EPloarMode.eNegative,
            eFrepMode = EFreqMode.eManually, nFreq = 100, nInSourceFre = 50000, nLineWidth = 1, nFrameWidth = 2,
            nLineNum = 3, nLinePerframe = 4, nFirstFrameDelay = 5, nLineDelay = 6, nFrameDelay = 7,
        };

        // Input, electrical, off, manual and negative all give "5", and Autotrig gives "B". 50000
        // is "00C350" and nFreq 100 is "0064".
        Assert.Equal(Hex("$00025B5550064500C3500001000200000003000000040000050607*02"), new TriggerCh1_Dll().getData(parm));
    }

    [Fact]
    public void ReadBack_ReplyIsCheckedAndReadThroughBothForms()
    {
        TriggerCh1_Dll dll = TcpDll();
        // The read request carries only the channel: XOR of "0101" is 0, so the checksum is "00".
        Assert.Equal(Hex("$0101*00"), dll.getReadData());

        // The reply data parses as "01", then the codes A B A 5 A, "0BB8" = 3000, polarity "5",
        // "0186A0" = 100000, then 10, 20, 10000, 1000, 12, 1 and 2.
        _stuReturnRes2 res = Reply(dll, "$0101ABA5A0BB850186A0000A001400002710000003E800000C0102*0B");
        Assert.True(res.bOK);
        Assert.Equal("返回正确", res.strInfo1);

        _stuTriggerParm parm = new _stuTriggerParm();
        dll.getreadInfo(ref parm);
        Assert.Equal(eTriggerMode.en, parm.eMode);
        Assert.Equal(eTriggerMode.Autotrig, parm.eTriggerControl);
        Assert.Equal(ESourceMode.eOptics, parm.eSourceMode);
        Assert.Equal(EPhaseMode.eOff, parm.ePhaseMode);
        Assert.Equal(EFreqMode.eAuto, parm.eFrepMode);
        Assert.Equal(EPloarMode.eNegative, parm.ePloarMode);
        Assert.Equal(new[] { 3000, 100000, 10, 20, 10000, 1000, 12, 1, 2 }, new[] { parm.nFreq, parm.nInSourceFre,
            parm.nLineWidth, parm.nFrameWidth, parm.nLineNum, parm.nLinePerframe, parm.nFirstFrameDelay, parm.nLineDelay, parm.nFrameDelay });

        int nCh = 0, nTrigger = 0, nSource = 0, nPhase = 0, nFreqMode = 0, nDisFreq = 0, nPolar = 0, nIn = 0,
            nLineWidth = 0, nFrameWidth = 0, nLineNum = 0, nPerFrame = 0, nFirst = 0, nLineDelay = 0, nFrameDelay = 0;
        eTriggerMode eMode = eTriggerMode.dis;
        dll.getreadInfo(ref nCh, ref eMode, ref nTrigger, ref nSource, ref nPhase, ref nFreqMode, ref nDisFreq, ref nPolar,
            ref nIn, ref nLineWidth, ref nFrameWidth, ref nLineNum, ref nPerFrame, ref nFirst, ref nLineDelay, ref nFrameDelay);
        Assert.Equal(eTriggerMode.en, eMode);
        // The integer form gives enum positions: Autotrig is 2, and optics and automatic frequency
        // are 1.
        Assert.Equal(new[] { 1, 2, 1, 0, 1, 3000, 0, 100000, 10, 20, 10000, 1000, 12, 1, 2 }, new[] { nCh, nTrigger, nSource,
            nPhase, nFreqMode, nDisFreq, nPolar, nIn, nLineWidth, nFrameWidth, nLineNum, nPerFrame, nFirst, nLineDelay, nFrameDelay });
    }

    [Fact]
    public void OtherRequests_GiveTheirFrames()
    {
        TriggerCh1_Dll dll = new TriggerCh1_Dll();
        Assert.Equal(Hex("$025555*02"), dll.HeartOrder());
        Assert.Equal(Hex("$0301*02"), dll.getsoftTriggerData());
        Assert.Equal(Hex("$0401*05"), dll.saveToEEPROM());
        Assert.Equal(Hex("$05012C*75"), dll.SetFilterDelayData(300));
        Assert.Equal(Hex("$0600010002000300040005*07"), dll.SetFilterData("1", "2", "3", "4", "5"));
        Assert.Equal(Hex("$07*07"), dll.ReadFilterData());
        Assert.Equal(Hex("$08*08"), dll.GetTriggerStatusData());
        Assert.Equal(Hex("$09*09"), dll.GetTriggerStatusData2());
        // An empty field text throws FormatException instead of giving a frame.
        Assert.Throws<FormatException>(() => dll.SetFilterData("", "2", "3", "4", "5"));
    }

    [Fact]
    public void Reply_ConfigureResultCodes()
    {
        TriggerCh1_Dll dll = TcpDll();
        dll.getData();
        // Result code "00" after channel "01" means the configuration succeeded.
        Assert.Equal("配置成功", Reply(dll, "$000100*01").strInfo1);
        dll.getData();
        _stuReturnRes2 res = Reply(dll, "$000103*02");
        Assert.True(res.bOK);
        Assert.Equal("00", res.strComm);
        // bOK reflects the checksum, so a reply whose result code is an error ("03") is still OK.
        // The error shows up in strInfo1.
        Assert.Equal("通道号不对，大于", res.strInfo1);
    }

    [Fact]
    public void Reply_HeartbeatAndEepromFailure()
    {
        TriggerCh1_Dll dll = TcpDll();
        dll.HeartOrder();
        // The heartbeat request carries "5555", and the reply "AAAA" is accepted.
        Assert.Equal("OK-heart", Reply(dll, "$02AAAA*02").strInfo1);
        dll.saveToEEPROM();
        Assert.Equal("写EEPROM失败", Reply(dll, "$040104*01").strInfo1);
    }

    [Fact]
    public void Reply_FilterReadThroughGetreadFilter()
    {
        TriggerCh1_Dll dll = TcpDll();
        dll.ReadFilterData();
        // Data "000A", "0014", "0003", "0004", "00FF", then result "00".
        Assert.Equal("返回正确", Reply(dll, "$07000A00140003000400FF00*74").strInfo1);

        string width = "", antiShake = "", start = "", end = "", maxInterval = "";
        dll.getreadFilter(ref width, ref antiShake, ref start, ref end, ref maxInterval);
        // getreadFilter returns the fields as decimal text: "00FF" becomes "255".
        Assert.Equal(new[] { "10", "20", "3", "4", "255" }, new[] { width, antiShake, start, end, maxInterval });
    }

    [Fact]
    public void Reply_TriggerStatusAndFrequency()
    {
        TriggerCh1_Dll dll = TcpDll();
        bool status = false;
        long freq = -1;
        dll.GetTriggerStatusData();
        Reply(dll, "$080100*09");
        dll.getTriggerstatus(ref status);
        Assert.True(status);

        dll.GetTriggerStatusData2();
        // State "01" means running, and "000003E8" is the frequency, 1000. The last "00" is the
        // result.
        Reply(dll, "$0901000003E800*76");
        dll.getTriggerstatus2(ref status, ref freq);
        Assert.True(status);
        Assert.Equal(1000, freq);

        dll.GetTriggerStatusData2();
        // An all-F frequency while stopped reads back as 0.
        Reply(dll, "$0900FFFFFFFF00*09");
        dll.getTriggerstatus2(ref status, ref freq);
        Assert.False(status);
        Assert.Equal(0, freq);
    }

    [Fact]
    public void Reply_SplitInTwoIsParsedWhenWhole()
    {
        TriggerCh1_Dll dll = new TriggerCh1_Dll();
        dll.getReadData();
        string frame = Hex("$0101ABA5A0BB850186A0000A001400002710000003E800000C0102*0B");
        object ob = null;
        // Sixty hex digits are thirty bytes, which stop before "*". The part is kept, and the
        // caller is told the tail is missing.
        dll.getRecvInfo(frame.Substring(0, 60), ref ob);
        Assert.Equal("返回不正确：没有包尾", ob);
        // The rest of the frame completes the kept part, and the whole frame is then parsed.
        dll.getRecvInfo(frame.Substring(60), ref ob);
        Assert.Equal("返回正确", ob);

        // The tail of a truncated frame before a whole one must not pair with its header.
        dll.getReadData();
        dll.getRecvInfo(frame.Substring(60) + frame, ref ob);
        Assert.Equal("返回正确", ob);
    }

    [Fact]
    public void Reply_BadChecksumOrTooShortFrameIsRefused()
    {
        TriggerCh1_Dll dll = TcpDll();
        dll.getData();
        object ob = null;
        // The correct checksum for "000100" is "01", so "03" is refused.
        dll.getRecvInfo(Hex("$000100*03"), ref ob);
        Assert.Equal("返回不正确：校验码不正确", ob);
        dll.getData();
        Assert.False(Reply(dll, "$000100*03").bOK);

        // A frame without its data fails in place of the last good reply, and the next is read.
        dll.getData();
        Assert.True(Reply(dll, "$000103*02").bOK);
        // "$00*00" has a command but no channel or result.
        Assert.False(Reply(dll, "$00*00").bOK);
        Assert.Equal("配置成功", Reply(dll, "$000100*01").strInfo1);
    }

    [Fact]
    public void JudgeReadInfor_ChecksResultAndChecksum()
    {
        TriggerCh1_Dll dll = new TriggerCh1_Dll();
        // The channel-error text comes from the result code "03", even with no request built
        // first.
        Assert.Equal("通道号不对，大于", dll.JudgeReadInfor(Hex("$000103*02")));
        // With a wrong checksum, the checksum text takes the place of the result text.
        Assert.Equal("校验码错误", dll.JudgeReadInfor(Hex("$000103*03")));
    }
}
