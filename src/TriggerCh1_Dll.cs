/*
 * Builds command frames as hex text for a single-channel trigger controller and routes them over
 * either a serial port or a TCP link. Setters store each option as a one-character code or an
 * integer in private fields, and getData copies them into a DataSource that formats the "00"
 * configuration frame; the other builders produce frames for commands "01" to "09". Every builder
 * calls SetCmd before formatting, so the reply parsers on both transports expect that command, and
 * the returned string goes out only when the caller passes it to SendData. The flags bopenPort and
 * bconnectTCP pick the transport: SendData tries serial first, while the read-back methods that
 * test the flags check TCP first. Serial state lives in static SerialPortUtils members shared by
 * every instance, whereas each instance owns its own BX_TCPIP.
 */
using System;
using System.Net.Sockets;
using System.IO.Ports;
using System.Collections.Generic;

using BX_struct_space;
namespace TriggerCh1_Dll_Space
{
    /// <summary>
    /// Handler type for received-information callbacks; RegistEvent1 hands one instance of it to
    /// both transports.
    /// </summary>
    public delegate void delegateRecvInfo1(object o);
    /// <summary>
    /// Handler type for status callbacks, registered on both transports by RegistEventStatus.
    /// </summary>
    public delegate void delegateRecvStatus(object o);

    /**
     * 
     * DLL接口文件，与底层的指令生成文件连接
     * 
     * 
     */
    public class TriggerCh1_Dll
    {
        /// <summary>
        /// Passes the caller's list by reference straight to SerialPortUtils, which may fill or
        /// replace it.
        /// </summary>
        public void UpdateSerialPort(ref List<string> list)
        {
            SerialPortUtils.UpdateSerialPort(ref list);
        }

        /// <summary>
        /// The four text settings go through SerialPortUtils.TransferData by reference, and the
        /// port is then opened with the values read back from SerialPortUtils.BauValue, DataBit,
        /// CheckBit and StopBit. A null or empty name skips the open entirely. The result is the
        /// bopenPort flag, which this method can set but never clear, so a skipped or failed open
        /// returns whatever the flag held before.
        /// </summary>
        public bool openSerialPort(string name, string bauValue,string stopBit, string checkBit, string dataBit)
        {
            SerialPortUtils.TransferData(ref bauValue, ref stopBit, ref checkBit, ref dataBit);

            if (name != null && name != "")
            {
                if (SerialPortUtils.InitalSerialPort(name, SerialPortUtils.BauValue, SerialPortUtils.DataBit, SerialPortUtils.CheckBit, SerialPortUtils.StopBit))
                {
                    bopenPort = true;
                }
            }
            return bopenPort;
        }
        /// <summary>
        /// bopenPort is cleared only when SerialPortUtils reports a successful close, so after a
        /// failed close serial stays the transport SendData picks.
        /// </summary>
        public bool closeSerialPort()
        {
            bool bClosed = SerialPortUtils.CloseSerialPort();
            if (bClosed)
            {
                bopenPort = false;
            }
            return bClosed;
        }


        /// <summary>
        /// The port number becomes text by concatenation, for example 502 becomes "502", because
        /// connectTCP takes a string. The flag takes the call's result, so a failed connect also
        /// drops TCP as the active transport.
        /// </summary>
        public bool connectTCPIP(string strTP, int nport)
        {
            bconnectTCP = tcpIP.connectTCP(strTP, nport+"");

            return bconnectTCP;
        }

        /// <summary>
        /// Clears the TCP flag whatever UnConnect does and returns true on every call.
        /// </summary>
        public bool UnconnectTCP()
        {     
            tcpIP.UnConnect();
            bconnectTCP = false;
            return true;
        }
        /// <summary>
        /// Serial wins when both flags are set; with neither set the data is dropped without any
        /// error or return value.
        /// </summary>
        public void SendData(string Data)
        {
            if (bopenPort)
            {
                SerialPortUtils.SendData(Data);
            }
            else if (bconnectTCP)
            {
                tcpIP.sendData(Data);
            }       
        }

        /// <summary>
        /// Transport flags, set by the open and connect methods or forced by setbConnectPort and
        /// setbConnectTCPIP, and read by SendData and the read-back methods to pick a transport.
        /// </summary>
        private bool bopenPort = false;
        private bool bconnectTCP = false;
        /// <summary>
        /// Owned per instance, unlike SerialPortUtils, whose state is static and therefore shared
        /// across instances.
        /// </summary>
        private BX_TCPIP tcpIP = new BX_TCPIP();
        /*****************************触发通道一所需参数*****************************/
        private string strCh = "01";                 //通道号
        /// <summary>
        /// These fields are the pending configuration that getData copies into the "00" frame; the
        /// string ones hold the one-character codes chosen by the setters. They keep their values
        /// between frames until a setter or getData(struct) overwrites them.
        /// </summary>
        private string strMode = "A";             //模式
        private string strTriggerMode = "5";          //触发方式
        private string strPhaseMode = "5";            //分频方式
        private string strSource = "5";               //触发源
        private string strPolar = "5";               //触发极性
        private int nLinePulseWidth = 0;        //行脉宽
        private int nFramePulseWidth = 0;       //帧脉宽
        private int ninsourcefre = 0;           //内部触发源频率
        private int nlineperframe = 0;           //帧行数
        private int nlinenum = 0;                //总行数
        private string strfreqMode = "5";         //频率模式
        private int ndisfreq = 0;               //频率显示
        private int nFirstFrameDelay = 0;       //首帧延时
        private int nLineDelay = 0;             //行延时
        private int nFrameDelay = 0;            //帧延时

        /// <summary>
        /// Stored with no check; getData, getsoftTriggerData, getReadData and saveToEEPROM put it
        /// into their frames.
        /// </summary>
        public void setCH(string strCHNo)
        {
            strCh = strCHNo;
        }

        /// <summary>
        /// Two-way mapping: only eExtrig gives "5", and every other value gives "A".
        /// getData(struct) maps Autotrig to "B" instead, so Autotrig set here ends up as "A" but as
        /// "B" when it comes through the struct.
        /// </summary>
        public void setTriggerMode(eTriggerMode eTriggerMode)
        {
            if (eTriggerMode == eTriggerMode.eExtrig)
                strTriggerMode = "5";
            else
                strTriggerMode = "A";
        }

        /// <summary>
        /// eOff gives "5"; any other phase value, not only eOn, gives "A".
        /// </summary>
        public void setPhaseMode(BX_struct_space.EPhaseMode ePhaseMode)
        {
            if (ePhaseMode==BX_struct_space.EPhaseMode.eOff)
                strPhaseMode = "5";
            else
                strPhaseMode = "A";
        }

        /// <summary>
        /// eElectrical gives "5"; any other source value gives "A".
        /// </summary>
        public void setSource(BX_struct_space.ESourceMode eSourceMode)
        {
            if (eSourceMode == BX_struct_space.ESourceMode.eElectrical)
                strSource = "5";
            else
                strSource = "A";
        }
        /// <summary>
        /// eNegative gives "5"; any other polarity value gives "A".
        /// </summary>
        public void setPolar(BX_struct_space.EPloarMode ePloarMode)
        {
            if (ePloarMode == BX_struct_space.EPloarMode.eNegative)
                strPolar = "5";
            else
                strPolar = "A";
        }

        /// <summary>
        /// Like the other integer setters, this stores the value without a range check, and it
        /// reaches a frame only when getData runs.
        /// </summary>
        public void setLinePulseWidth(int nlineWidth)
        {

            nLinePulseWidth = nlineWidth;
        }


        public void setFramePulseWidth(int nframeWidth)
        {
            nFramePulseWidth = nframeWidth;
        }

        public void setInSourceFre(int nInSourceFre)
        {

            ninsourcefre = nInSourceFre;
        }

        public void setLinePerframe(int nLinePerframe)
        {
            nlineperframe = nLinePerframe;
        }

        public void setLineNum(int nlineNum)
        {

            nlinenum = nlineNum;
        }

        /// <summary>
        /// nMode 0 selects "5", and any other number, negative ones included, selects "A"; ndisFreq
        /// is stored independently of the mode.
        /// </summary>
        public void setFreq(int nMode, int ndisFreq)
        {
            if (nMode == 0)
                strfreqMode = "5";
            else
                strfreqMode = "A";

            ndisfreq = ndisFreq;
        }

        public void setFirstFrameDelay(int nFirstFrameDelayIn)
        {
            nFirstFrameDelay = nFirstFrameDelayIn;
        }

        public void setlineDelay(int nlineDelayIn)
        {
            nLineDelay = nlineDelayIn;
        }

        public void setFrameDelay(int nFrameDelayIn)
        {
            nFrameDelay = nFrameDelayIn;
        }


        /// <summary>
        /// The channel mode reuses the eTriggerMode enum: eOutput gives "A", eInput gives "5", and
        /// any other value leaves strMode unchanged, unlike setTriggerMode, which writes on every
        /// call.
        /// </summary>
        public void setCHMode(eTriggerMode eModeIn)
        {
            if (eModeIn == BX_struct_space.eTriggerMode.eOutput)
            {
                strMode = "A";
            }
            else if (eModeIn == BX_struct_space.eTriggerMode.eInput)
            {
                strMode = "5";
            }
        }

        
        /***获取=》配置参数命令*/
        public string getsoftTriggerData()
        {
            // The software-trigger frame ("03") gets only the channel number; none of the other
            // stored configuration fields are copied into this DataSource.
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            string cmd = "03";

            SetCmd(cmd);


            string strOut = dataSource.ToOrderString_softwareTrigger(cmd);
            return strOut;
        }

        /***获取=》配置参数命令*/
        public string SetFilterDelayData(int nfilterdelayIn)
        {
            // Unlike the "03" builder, no channel is set on this DataSource; the delay goes to the
            // builder as an argument.
            DataSource dataSource = new DataSource();
            string cmd = "05";

            SetCmd(cmd);


            string strOut =dataSource.ToOrderString_SetFilterDelay(cmd,nfilterdelayIn);
            return strOut;
        }
        /*****获取=》配置参数命令*/
        public string SetFilterData(string FilterWidth, string strFangDouDongWidth, string StartPul, string EndInter, string MaxSimpleInter)
        {
            // All five strings are parsed before SetCmd, so a null, non-numeric or out-of-range
            // value throws from int.Parse and leaves the pending command on both parsers
            // untouched.
            int nFilterWidth = int.Parse(FilterWidth);
            int nFangDouDongWidth = int.Parse(strFangDouDongWidth);
            int nStartPul = int.Parse(StartPul);
            int nEndInter = int.Parse(EndInter);
            int nMaxSimpleInter = int.Parse(MaxSimpleInter);

            DataSource dataSource = new DataSource();
            string cmd = "06";

            SetCmd(cmd);


            string strOut = dataSource.ToOrderString_SetFilterData(cmd, nFilterWidth, nFangDouDongWidth, nStartPul, nEndInter,nMaxSimpleInter);
            return strOut;
        }

        /// <summary>
        /// Builds the "07" read-filter request through the static DataSource builder. Any exception
        /// is swallowed and "" comes back, though SetCmd may already have switched both parsers to
        /// expect "07".
        /// </summary>
        public string ReadFilterData()
        {
            string strOut = "";
            try
            {
                string cmd = "07";

                SetCmd(cmd);


                DataSource.ToOrderReadFilter(cmd, out strOut);
            }
            catch (Exception ex)
            {

            }
            return strOut;

        }
        /***设置===》配置信息 */
        public string getData(_stuTriggerParm stuTriggerParm)
        {
            // Enum values that match none of the branches below leave the corresponding stored
            // code unchanged, so a setting from an earlier call can reach the frame; the numeric
            // fields are copied unconditionally.
            strCh = stuTriggerParm.strCh;
            if (stuTriggerParm.eMode == eTriggerMode.eOutput)
            {
                strMode = "A";
            }
            else if (stuTriggerParm.eMode == eTriggerMode.eInput)
            {
                strMode = "5";
            }

            // Three trigger controls are recognised here: eExtrig gives "5", eInintrig gives "A"
            // and Autotrig gives "B".
            if (stuTriggerParm.eTriggerControl == eTriggerMode.eExtrig)
                strTriggerMode = "5";
            else if (stuTriggerParm.eTriggerControl == eTriggerMode.eInintrig)
                strTriggerMode = "A";
            else if (stuTriggerParm.eTriggerControl == eTriggerMode.Autotrig)
                strTriggerMode = "B";

            if (stuTriggerParm.ePhaseMode == EPhaseMode.eOff)
                strPhaseMode = "5";
            else if (stuTriggerParm.ePhaseMode == EPhaseMode.eOn)
                strPhaseMode = "A";


            if (stuTriggerParm.eSourceMode == ESourceMode.eElectrical)
                strSource = "5";
            else if (stuTriggerParm.eSourceMode == ESourceMode.eOptics)
                strSource = "A";

            if (stuTriggerParm.ePloarMode == EPloarMode.eNegative)
                strPolar = "5";
            else if (stuTriggerParm.ePloarMode == EPloarMode.ePositive)
                strPolar = "A";

            nLinePulseWidth = stuTriggerParm.nLineWidth;
            nFramePulseWidth = stuTriggerParm.nFrameWidth;
            ninsourcefre = stuTriggerParm.nInSourceFre;
            nlineperframe = stuTriggerParm.nLinePerframe;
            nlinenum = stuTriggerParm.nLineNum;
            if (stuTriggerParm.eFrepMode == EFreqMode.eManually)
                strfreqMode = "5";
            else if (stuTriggerParm.eFrepMode == EFreqMode.eAuto)
                strfreqMode = "A";

            ndisfreq = stuTriggerParm.nFreq;
            nFirstFrameDelay = stuTriggerParm.nFirstFrameDelay;
            nLineDelay = stuTriggerParm.nLineDelay;
            nFrameDelay = stuTriggerParm.nFrameDelay;


            // Delegates to the parameterless overload, so the struct's settings also stay as the
            // stored state for later getData calls.
            return getData();
        }





        /***获取=》配置参数命令*/
        public string getData()
        {
            // Snapshots every stored field into a fresh DataSource, which formats it as the "00"
            // configuration frame. For example, after setFreq(0, 100) the frame carries
            // strFreqMode "5" and nDisFreq 100.
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            dataSource.strMode = strMode;
            dataSource.strTriggerMode = strTriggerMode;
            dataSource.strPhaseMode = strPhaseMode;
            dataSource.strSource = strSource;
            dataSource.strPolar = strPolar;
            dataSource.nLinePulseWidth = nLinePulseWidth;
            dataSource.nInSourceFre = ninsourcefre;
            dataSource.nFramePulseWidth = nFramePulseWidth;

            dataSource.nLinePerFrame = nlineperframe;
            dataSource.nLineNum = nlinenum;

            dataSource.strFreqMode = strfreqMode;
            dataSource.nDisFreq = ndisfreq;

            dataSource.nfirstFrameDelay = nFirstFrameDelay;
            dataSource.nlineDelay = nLineDelay;
            dataSource.nframeDelay = nFrameDelay;
            string cmd = "00";

            SetCmd(cmd);

            string strOut = dataSource.ToOrderString(cmd);
            return strOut;
        }


        /// <summary>
        /// Must run before a frame is sent. It clears the receive text and records the pending
        /// command on both transports, so the reply parser reads the next reply against this
        /// command. Skipping it would make the reply be decoded against the previous command.
        /// </summary>
        private void SetCmd(string CmdIn)
        {
            tcpIP.cls_myJudgeString.strrecv = "";
            SerialPortUtils.cls_myJudgeString.strrecv = "";
            tcpIP.cls_myJudgeString.strOper = CmdIn;
            SerialPortUtils.cls_myJudgeString.strOper = CmdIn;
        }

        /***获取=》读取命令*/
        public string getReadData()
        {
            // Builds the "01" read request; strCh goes by reference, so the builder can change the
            // stored channel. Exceptions are swallowed and yield "".
            string strOut = "";
            try
            {
                string cmd = "01";

                SetCmd(cmd);

                DataSource.ToOrderRead(cmd, ref strCh, out strOut);
            }
            catch (Exception ex)
            {

            }
            return strOut;
        }

        /***获取=》保存EEPROM命令*/
        public string saveToEEPROM()
        {
            // Same shape as getReadData, with command "04" and the EEPROM-save builder, including
            // the by-reference channel.
            string strOut = "";
            try
            {
                string cmd = "04";

                SetCmd(cmd);

                DataSource.ToOrdersaveToEEPROM(cmd, ref strCh, out strOut);
            }
            catch (Exception ex)
            {

            }
            return strOut;
        }


        /***获取=》触发状态*/
        public string GetTriggerStatusData()
        {
            // The "08" status request reuses the read-filter builder with a different command
            // code; an exception gives "".
            string strOut = "";
            try
            {
                string cmd = "08";

                SetCmd(cmd);

                DataSource.ToOrderReadFilter(cmd, out strOut);
            }
            catch (Exception ex)
            {

            }
            return strOut;
        }

        /// <summary>
        /// Same as GetTriggerStatusData but with command "09"; the reply's status and frequency are
        /// later read back through getTriggerstatus2.
        /// </summary>
        public string GetTriggerStatusData2()
        {
            string strOut = "";
            try
            {
                string cmd = "09";

                SetCmd(cmd);

                DataSource.ToOrderReadFilter(cmd, out strOut);
            }
            catch (Exception ex)
            {

            }
            return strOut;
        }

        /***获取=》心跳命令*/
        public string HeartOrder()
        {
            // The heartbeat "02" frame is assembled here rather than in DataSource: the "$"
            // marker, the command, the fixed data "5555" and "*" are each converted to hex text,
            // then the checksum and "0D0A", the hex of carriage return and line feed, are
            // appended.
            string strcmd = "02";
            SetCmd(strcmd);
            string strbegin, strcmdhex, strscocktdat, starLast, strOut;
            UtilConverter.ASCITOHex("$",out strbegin);          //开始     
            UtilConverter.ASCITOHex(strcmd,out strcmdhex);    //具体命令

            UtilConverter.ASCITOHex("5555", out strscocktdat);    //socket通信数据

            UtilConverter.ASCITOHex("*", out starLast);          //*


            string strProt = strcmdhex + strscocktdat;  //女协议
            string strcheckNum;
            // The checksum covers only the command and data hex, not the "$" or "*" markers, and
            // it sits after the "*" in the frame.
            UtilConverter.GetCheckNum(strProt, out strcheckNum);     //校验码
                      

            strOut = strbegin + strcmdhex + strscocktdat + starLast + strcheckNum + "0D0A";
            return strOut;

        }

        /***判断=》配置参数是否生效 =》判断读取是否成功
        * 
        * ***/
        public string JudgeReadInfor(string str)
        {

            // Returns a text result for one reply; an empty string means flag "00" with a result
            // code outside "00" to "08".
            string strReturn = "";

            string strori;
            UtilConverter.HexToASCII(ref str, out strori);


            //获取确定帧数据
            string strFlag = UtilConverter.DivisonStr(str, 2, 4);
            // With the argument pairs (2,4), (6,4), (10,4) and (16,4), the flag, command, result
            // and checksum come from fixed places in the reply, so the reply must follow that
            // layout.
            string strCmd = UtilConverter.DivisonStr(str, 6, 4);
            string strReslut = UtilConverter.DivisonStr(str, 10, 4);
            string strCheckNum = UtilConverter.DivisonStr(str, 16, 4);

            // The checksum is recomputed over flag, command and result, as HeartOrder does over
            // command and data, and it must match the received one as an exact, case-sensitive
            // string.
            string strHex = strFlag + strCmd + strReslut;

            string strCheck;
            UtilConverter.GetCheckNum(strHex, out strCheck);


            // Only the flag is decoded to ASCII before the checks; the result is decoded later,
            // and only for flag "00".
            UtilConverter.HexToASCII(ref strFlag, out strFlag);




            // A checksum match with flag "00" maps the result code to a message, and flags "02" to
            // "05" give fixed texts. Everything else, including a reply with a valid checksum and
            // flag "01", falls to the checksum-error text.
            if (strCheck.Equals(strCheckNum) && strFlag.Equals("00"))
            {
                // strCheck is reused here to hold the decoded result code, which is safe because
                // the checksum comparison has already been made.
                UtilConverter.HexToASCII(ref strReslut, out strCheck);
                switch (strCheck)
                {
                    case "00":
                        strReturn = "配置成功";
                        break;
                    case "01":
                        strReturn = "命令不完整";
                        break;
                    case "02":
                        strReturn = "校验和失败";
                        break;
                    case "03":
                        strReturn = "通道号不对，大于";
                        break;
                    case "04":
                        strReturn = "通道开关不是5或A";
                        break;
                    case "05":
                        strReturn = "工作模式错误";
                        break;
                    case "06":
                        strReturn = "亮度控制有误";
                        break;
                    case "07":
                        strReturn = "PWM周期有误，小于20";
                        break;
                    case "08":
                        strReturn = "PWM脉宽小于周期";
                        break;
                }
            }
            else if (strCheck.Equals(strCheckNum) && strFlag.Equals("02"))
            {
                // A marker string rather than a message, returned for flag "02" so the caller can
                // tell this reply apart.
                strReturn = "heatOK";

            }
            else if (strCheck.Equals(strCheckNum) && strFlag.Equals("03"))
            {
                strReturn = "配置成功";

            }
            else if (strCheck.Equals(strCheckNum) && strFlag.Equals("04"))
            {
                strReturn = "配置成功";

            }
            else if (strCheck.Equals(strCheckNum) && strFlag.Equals("05"))
            {
                strReturn = "配置成功";
            }
            else
            {
                strReturn = "校验码错误";
            }

            return strReturn;
        }


        /// <summary>
        /// The handler is assigned, not added, on both transports, so each call replaces any
        /// earlier one; the serial side is static, so there the last registration from any instance
        /// wins.
        /// </summary>
        public void RegistEvent1(ref delegateRecvInfo1 recv1)
        {
            SerialPortUtils.delegateRecv1=recv1;
            tcpIP._recv1 = recv1;
        }

        /// <summary>
        /// Same replacement rule as RegistEvent1, applied to the status handler.
        /// </summary>
        public void RegistEventStatus(ref delegateRecvStatus recv2)
        {
            SerialPortUtils.delegateRecvStatus = recv2;
            tcpIP._recvStatus = recv2;
        }

        /// <summary>
        /// TCP is checked first, the reverse of SendData, so with both flags set data goes out by
        /// serial but the shown text comes from the TCP parser. Returns "" when neither flag is
        /// set.
        /// </summary>
        public string RecvString()
        {
            string strRecv = "";

            if (bconnectTCP)
            {
                strRecv = tcpIP.cls_myJudgeString.strRecvShow;
            }
            else if (bopenPort)
            {
                strRecv = SerialPortUtils.cls_myJudgeString.strRecvShow;
            }


            return strRecv;
        }


        //获取滤波的读取数据
        public void getreadFilter(ref string strFilterWidth, ref string strFangDouDongWidth, ref
            string strStartWidth, ref string strEndWidth, ref string strMaxSimpleInter)
        {
            // Each ref argument is overwritten from the TCP parser if that flag is set, else from
            // the serial one; with neither flag set the caller's values stay as passed.
            if (bconnectTCP) strFilterWidth = tcpIP.cls_myJudgeString.strFilterWidth; else if (bopenPort) strFilterWidth = SerialPortUtils.cls_myJudgeString.strFilterWidth;
            if (bconnectTCP) strFangDouDongWidth = tcpIP.cls_myJudgeString.strFangDouDongWidth; else if (bopenPort) strFangDouDongWidth = SerialPortUtils.cls_myJudgeString.strFangDouDongWidth;
            if (bconnectTCP) strStartWidth = tcpIP.cls_myJudgeString.strStartWidth; else if (bopenPort) strStartWidth = SerialPortUtils.cls_myJudgeString.strStartWidth;
            if (bconnectTCP) strEndWidth = tcpIP.cls_myJudgeString.strEndWidth; else if (bopenPort) strEndWidth = SerialPortUtils.cls_myJudgeString.strEndWidth;
            if (bconnectTCP) strMaxSimpleInter = tcpIP.cls_myJudgeString.strMaxSimpleInter; else if (bopenPort) strMaxSimpleInter = SerialPortUtils.cls_myJudgeString.strMaxSimpleInter;

        }
        /// <summary>
        /// Copies the last parsed reply into the struct, decoding the parser's numeric codes back
        /// into enums, and writes the channel as "01" regardless of the reply. A code with no
        /// matching branch, for example nTriggerMode 3, leaves that struct field as the caller
        /// passed it. Returns true on every path.
        /// </summary>
        public bool getreadInfo(ref _stuTriggerParm stuTriggerParm)
        {

            /***只有一个通道*/
            stuTriggerParm.strCh = "01";
            if (bconnectTCP) stuTriggerParm.eMode = tcpIP.cls_myJudgeString.eMode; else if (bopenPort) stuTriggerParm.eMode = SerialPortUtils.cls_myJudgeString.eMode;

            if (bconnectTCP)
            {
                if (tcpIP.cls_myJudgeString.nTriggerMode == 0)
                {
                    stuTriggerParm.eTriggerControl = eTriggerMode.eExtrig;

                }
                else if (tcpIP.cls_myJudgeString.nTriggerMode == 1)
                {
                    stuTriggerParm.eTriggerControl = eTriggerMode.eInintrig;

                }
                else if (tcpIP.cls_myJudgeString.nTriggerMode == 2)
                {
                    stuTriggerParm.eTriggerControl = eTriggerMode.Autotrig;

                }
            }
            else if (bopenPort)
            {
                if (SerialPortUtils.cls_myJudgeString.nTriggerMode == 0)
                {
                    stuTriggerParm.eTriggerControl = eTriggerMode.eExtrig;

                }
                else if (SerialPortUtils.cls_myJudgeString.nTriggerMode == 1)
                {
                    stuTriggerParm.eTriggerControl = eTriggerMode.eInintrig;

                }
                else if (SerialPortUtils.cls_myJudgeString.nTriggerMode == 2)
                {
                    stuTriggerParm.eTriggerControl = eTriggerMode.Autotrig;

                }
            }

            if (bconnectTCP)
            {
                if (tcpIP.cls_myJudgeString.nSource == 0)
                {
                    stuTriggerParm.eSourceMode = ESourceMode.eElectrical;

                }
                else if (tcpIP.cls_myJudgeString.nSource == 1)
                {
                    stuTriggerParm.eSourceMode = ESourceMode.eOptics;
                }
            }
            else if (bopenPort)
            {
                if (SerialPortUtils.cls_myJudgeString.nSource == 0)
                {
                    stuTriggerParm.eSourceMode = ESourceMode.eElectrical;

                }
                else if (SerialPortUtils.cls_myJudgeString.nSource == 1)
                {
                    stuTriggerParm.eSourceMode = ESourceMode.eOptics;
                }
            }



            if (bconnectTCP)
            {
                if (tcpIP.cls_myJudgeString.nPhaseMode == 0)
                {
                    stuTriggerParm.ePhaseMode = EPhaseMode.eOff;

                }
                else if (tcpIP.cls_myJudgeString.nPhaseMode == 1)
                {
                    stuTriggerParm.ePhaseMode = EPhaseMode.eOn;
                }
            }
            else if (bopenPort)
            {
                if (SerialPortUtils.cls_myJudgeString.nPhaseMode == 0)
                {
                    stuTriggerParm.ePhaseMode = EPhaseMode.eOff;

                }
                else if (SerialPortUtils.cls_myJudgeString.nPhaseMode == 1)
                {
                    stuTriggerParm.ePhaseMode = EPhaseMode.eOn;
                }
            }


            if (bconnectTCP)
            {
                if (tcpIP.cls_myJudgeString.nfreqMode == 0)
                {
                    stuTriggerParm.eFrepMode = EFreqMode.eManually;

                }
                else if (tcpIP.cls_myJudgeString.nfreqMode == 1)
                {
                    stuTriggerParm.eFrepMode = EFreqMode.eAuto;
                }
            }
            else if (bopenPort)
            {
                if (SerialPortUtils.cls_myJudgeString.nfreqMode == 0)
                {
                    stuTriggerParm.eFrepMode = EFreqMode.eManually;

                }
                else if (SerialPortUtils.cls_myJudgeString.nfreqMode == 1)
                {
                    stuTriggerParm.eFrepMode = EFreqMode.eAuto;
                }
            }


            if (bconnectTCP)
            {
                stuTriggerParm.nFreq = tcpIP.cls_myJudgeString.ndisfreq;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nFreq = SerialPortUtils.cls_myJudgeString.ndisfreq;

            }



            if (bconnectTCP)
            {
                if (tcpIP.cls_myJudgeString.nPolar == 0)
                {
                    stuTriggerParm.ePloarMode = EPloarMode.eNegative;

                }
                else if (tcpIP.cls_myJudgeString.nPolar == 1)
                {
                    stuTriggerParm.ePloarMode = EPloarMode.ePositive;
                }
            }
            else if (bopenPort)
            {
                if (SerialPortUtils.cls_myJudgeString.nPolar == 0)
                {
                    stuTriggerParm.ePloarMode = EPloarMode.eNegative;

                }
                else if (SerialPortUtils.cls_myJudgeString.nPolar == 1)
                {
                    stuTriggerParm.ePloarMode = EPloarMode.ePositive;
                }
            }


            if (bconnectTCP)
            {
                stuTriggerParm.nInSourceFre = tcpIP.cls_myJudgeString.ninsourcefre;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nInSourceFre = SerialPortUtils.cls_myJudgeString.ninsourcefre;
            }


            if (bconnectTCP)
            {
                stuTriggerParm.nLineWidth = tcpIP.cls_myJudgeString.nLinePulseWidth;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nLineWidth = SerialPortUtils.cls_myJudgeString.nLinePulseWidth;
            }

            if (bconnectTCP)
            {
                stuTriggerParm.nFrameWidth = tcpIP.cls_myJudgeString.nFramePulseWidth;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nFrameWidth = SerialPortUtils.cls_myJudgeString.nFramePulseWidth;
            }

            if (bconnectTCP)
            {
                stuTriggerParm.nLineNum = tcpIP.cls_myJudgeString.nlinenum;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nLineNum = SerialPortUtils.cls_myJudgeString.nlinenum;
            }

            if (bconnectTCP)
            {
                stuTriggerParm.nLinePerframe = tcpIP.cls_myJudgeString.nlineperframe;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nLinePerframe = SerialPortUtils.cls_myJudgeString.nlineperframe;
            }


            if (bconnectTCP)
            {
                stuTriggerParm.nFirstFrameDelay = tcpIP.cls_myJudgeString.nFirstFrameDelay;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nFirstFrameDelay = SerialPortUtils.cls_myJudgeString.nFirstFrameDelay;
            }


            if (bconnectTCP)
            {
                stuTriggerParm.nLineDelay = tcpIP.cls_myJudgeString.nLineDelay;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nLineDelay = SerialPortUtils.cls_myJudgeString.nLineDelay;
            }


            if (bconnectTCP)
            {
                stuTriggerParm.nFrameDelay = tcpIP.cls_myJudgeString.nFrameDelay;

            }
            else if (bopenPort)
            {
                stuTriggerParm.nFrameDelay = SerialPortUtils.cls_myJudgeString.nFrameDelay;
            }


            return true;



        }

        /// <summary>
        /// Raw-code counterpart of the struct overload: values are copied without mapping, and the
        /// channel comes from the parser instead of being fixed to "01". Uses the same TCP-first
        /// rule and returns true on every path.
        /// </summary>
        public bool getreadInfo(ref int nCh, ref eTriggerMode eMode, ref int nTriggerMode, ref int nSource, ref int nPhaseMode, ref int nfreqMode, ref int ndisfreq, ref int nPolar, ref int ninsourcefre, ref int nLinePulseWidth, ref int nFramePulseWidth, ref int nlinenum, ref int nlineperframe, ref int nFirstFrameDelay, ref int nLineDelay, ref int nFrameDelay)
        {


            if (bconnectTCP)
            {
                nCh = tcpIP.cls_myJudgeString.nCh;

            }
            else if (bopenPort)
            {
                nCh = SerialPortUtils.cls_myJudgeString.nCh;
            }


            if (bconnectTCP) eMode = tcpIP.cls_myJudgeString.eMode; else if (bopenPort) eMode = SerialPortUtils.cls_myJudgeString.eMode;
            if (bconnectTCP) nTriggerMode = tcpIP.cls_myJudgeString.nTriggerMode; else if (bopenPort) nTriggerMode = SerialPortUtils.cls_myJudgeString.nTriggerMode;
            if (bconnectTCP) nSource = tcpIP.cls_myJudgeString.nSource; else if (bopenPort) nSource = SerialPortUtils.cls_myJudgeString.nSource;
            if (bconnectTCP) nPhaseMode = tcpIP.cls_myJudgeString.nPhaseMode; else if (bopenPort) nPhaseMode = SerialPortUtils.cls_myJudgeString.nPhaseMode;
            if (bconnectTCP) nfreqMode = tcpIP.cls_myJudgeString.nfreqMode; else if (bopenPort) nfreqMode = SerialPortUtils.cls_myJudgeString.nfreqMode;
            if (bconnectTCP) ndisfreq = tcpIP.cls_myJudgeString.ndisfreq; else if (bopenPort) ndisfreq = SerialPortUtils.cls_myJudgeString.ndisfreq;
            if (bconnectTCP) nPolar = tcpIP.cls_myJudgeString.nPolar; else if (bopenPort) nPolar = SerialPortUtils.cls_myJudgeString.nPolar;

            if (bconnectTCP) ninsourcefre = tcpIP.cls_myJudgeString.ninsourcefre; else if (bopenPort) ninsourcefre = SerialPortUtils.cls_myJudgeString.ninsourcefre;

            if (bconnectTCP) nLinePulseWidth = tcpIP.cls_myJudgeString.nLinePulseWidth; else if (bopenPort) nLinePulseWidth = SerialPortUtils.cls_myJudgeString.nLinePulseWidth;
            if (bconnectTCP) nFramePulseWidth = tcpIP.cls_myJudgeString.nFramePulseWidth; else if (bopenPort) nFramePulseWidth = SerialPortUtils.cls_myJudgeString.nFramePulseWidth;
            if (bconnectTCP) nlinenum = tcpIP.cls_myJudgeString.nlinenum; else if (bopenPort) nlinenum = SerialPortUtils.cls_myJudgeString.nlinenum;
            if (bconnectTCP) nlineperframe = tcpIP.cls_myJudgeString.nlineperframe; else if (bopenPort) nlineperframe = SerialPortUtils.cls_myJudgeString.nlineperframe;
            if (bconnectTCP) nFirstFrameDelay = tcpIP.cls_myJudgeString.nFirstFrameDelay; else if (bopenPort) nFirstFrameDelay = SerialPortUtils.cls_myJudgeString.nFirstFrameDelay;
            if (bconnectTCP) nLineDelay = tcpIP.cls_myJudgeString.nLineDelay; else if (bopenPort) nLineDelay = SerialPortUtils.cls_myJudgeString.nLineDelay;
            if (bconnectTCP) nFrameDelay = tcpIP.cls_myJudgeString.nFrameDelay; else if (bopenPort) nFrameDelay = SerialPortUtils.cls_myJudgeString.nFrameDelay;

            return true;
        }


        /// <summary>
        /// Parses with the TCP parser regardless of the flags and returns its result through ob.
        /// </summary>
        public void getRecvInfo(string strRecv, ref object ob)
        {
            ob = tcpIP.cls_myJudgeString.RecvRightString(strRecv);
        }


        /// <summary>
        /// Reads the parser of the flagged transport, TCP first, as getreadInfo does.
        /// </summary>
        public void getTriggerstatus(ref bool bstatus)
        {
            // With neither flag set, bstatus keeps its incoming value.
            if (bconnectTCP) tcpIP.cls_myJudgeString.getTriggerstatus(ref bstatus); else if (bopenPort) SerialPortUtils.cls_myJudgeString.getTriggerstatus(ref bstatus);
        }

        /// <summary>
        /// The status and frequency come from the last parsed "09" reply on the flagged transport.
        /// </summary>
        public void getTriggerstatus2(ref bool bstatus, ref long lFreq)
        {
            // Both values keep their incoming contents when neither flag is set.
            if (bconnectTCP) bstatus = tcpIP.cls_myJudgeString.btriggerstatus2; else if (bopenPort) bstatus = SerialPortUtils.cls_myJudgeString.btriggerstatus2;
            if (bconnectTCP) lFreq = tcpIP.cls_myJudgeString.lfreq; else if (bopenPort) lFreq = SerialPortUtils.cls_myJudgeString.lfreq;
        }

        /// <summary>
        /// Sets the flag only; no connection is opened or closed, so this just changes which
        /// transport later calls use.
        /// </summary>
        public void setbConnectTCPIP(bool bconnectIn)
        {
            bconnectTCP = bconnectIn;
        }

        /// <summary>
        /// Sets the serial flag only, without touching the port, with the same effect on transport
        /// choice as setbConnectTCPIP.
        /// </summary>
        public void setbConnectPort(bool bconnectIn)
        {
            bopenPort = bconnectIn;
        }


        /// <summary>
        /// Feeds strrecv to the flagged transport's parser and hands back the value MyCopyTo
        /// returns through stuResultRes. The return is false on every path, so callers must read
        /// the ref argument instead; with neither flag set nothing is parsed and the argument is
        /// unchanged.
        /// </summary>
        public bool getrecvstatus(string strrecv, ref _stuReturnRes2 stuResultRes)
        {

            if (bconnectTCP)
            {
                tcpIP.cls_myJudgeString.RecvRightString(strrecv);

                stuResultRes = tcpIP.cls_myJudgeString.stuResultRes.MyCopyTo();
            }
            else if (bopenPort)
            {
                SerialPortUtils.cls_myJudgeString.RecvRightString(strrecv);

                stuResultRes = SerialPortUtils.cls_myJudgeString.stuResultRes.MyCopyTo();
            }


            return false;
        }


    }
}
