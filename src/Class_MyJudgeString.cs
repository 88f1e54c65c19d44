/*
 * Parses hex-text replies that arrive in pieces. RecvRightString appends each chunk to the strrecv
 * buffer and hands it to AnalysisRecvString3, which looks for one frame of header, command,
 * payload, checksum and tail. It checks the command against strOper, checks the checksum, and then
 * dispatches on strOper to a GetResult_ method or to getreadInfo. Results land in shared fields as
 * well as in the returned text: stuResultRes gets the outcome and message, and the trigger, filter
 * and channel fields are overwritten by the replies that carry them. A frame that fails its
 * command or checksum test is skipped by dropping its header and handing the rest to the recursive
 * AnalysisRecvString2, while a frame with no tail yet stays in the buffer for the next chunk.
 */
using System;
using System.Collections.Generic;

namespace TriggerCh1_Dll_Space
{
    class Class_MyJudgeString
    {
        /// <summary>
        /// Hex text carried between calls. RecvRightString appends each chunk here and the parsers
        /// cut consumed or rejected frames off the front, so a frame split across two reads is
        /// joined before it is parsed.
        /// </summary>
        internal string strrecv = "";

        /// <summary>
        /// Command code the parsers expect; it must be set before the reply arrives. It is
        /// converted to hex and compared with the four characters after the header, and it, not the
        /// received bytes, picks the decoding branch.
        /// </summary>
        internal string strOper="";

        /// <summary>
        /// Frame start marker as text. The parsers convert it to hex and step two characters past
        /// its position, so it occupies one byte in the hex text.
        /// </summary>
        private string strRecvHeader = "$";

        /// <summary>
        /// Frame end marker already in hex form, a CR LF pair; a parsed frame is cut off four
        /// characters after its position.
        /// </summary>
        private string strTail = "0D0A";

        /// <summary>
        /// Holds only the chunk given to the latest RecvRightString call, without earlier buffered
        /// data.
        /// </summary>
        internal string strRecvShow = "";

        

        /// <summary>
        /// 只保留正确的信息
        /// </summary>
        internal string RecvRightString(string dataReceived)
        {
            string strInfo = "";
            // Appending before parsing lets a frame that began in an earlier chunk complete. A
            // further complete frame left in the buffer waits for the next call unless a rejected
            // frame sends parsing on to it.
            strrecv += dataReceived;

            strRecvShow = dataReceived;
            
            // The buffer field is passed by reference so that the parser's trimming carries over
            // into the next call.
            strInfo = AnalysisRecvString3(ref strrecv);
            

            return strInfo;

        }
       //limit one character
        private string AnalysisRecvString(ref string strRecv)
        {
            string strInfo = "";
            try
            {
                string strOperHex = "";
                UtilConverter.ASCITOHex(this.strOper, out strOperHex);

                string strRecvHeaderHex = "";
                UtilConverter.ASCITOHex(strRecvHeader, out strRecvHeaderHex);

                // Header, command and tail are each searched from the start of the buffer here, so
                // their positions are not tied to one another; the checksum is taken relative to
                // the tail and the checked content starts at the command.
                int nRecvHeader = strRecv.IndexOf(strRecvHeaderHex);

                if (nRecvHeader != -1)
                {
                    int nOper = strRecv.IndexOf(strOperHex);
                    if (nOper != -1)
                    {
                        stuResultRes.strComm = this.strOper;
                        int nTail = strRecv.IndexOf(strTail);
                        if (nTail != -1)
                        {
                            // The four characters before the tail are the checksum. The content
                            // runs from the command up to six characters before the tail, which
                            // leaves out the two characters just before the checksum.
                            string strCheckNum = strRecv.Substring(nTail - 4, 4);

                            string strCheckContent = strRecv.Substring(nOper, nTail - 4 - nOper - 2); //倒数四位是校验码,头命令符是校验数据

                            string strGetCheckNum = "";
                            UtilConverter.GetCheckNum(strCheckContent, out strGetCheckNum);

                            if (strGetCheckNum == strCheckNum)
                            {
                                stuResultRes.bOK = true;
                                // Unlike the switch-based parsers, this chain reads the filter
                                // fields from the whole frame for command "05" and has no branches
                                // for "06" to "09".
                                if (this.strOper == "00")
                                {
                                    // The payload is the content after the four command
                                    // characters; GetResult_SetChannel skips four more before
                                    // decoding the status.
                                    strInfo = GetResult_SetChannel(strCheckContent.Substring(4));
                                    stuResultRes.strInfo1 = strInfo;
                                }
                                else if (this.strOper == "01")
                                {
                                    strInfo = "返回正确";
                                    getreadInfo(strRecv.Substring(nRecvHeader, nTail + 4 - nRecvHeader),
                                        ref nCh,
                                        ref eMode,
                                        ref nTriggerMode,
                                        ref nSource,
                                        ref nPhaseMode,
                                       ref nfreqMode,
                                       ref ndisfreq,
                                       ref nPolar,
                                        ref ninsourcefre,
                                       ref nLinePulseWidth,
                                       ref nFramePulseWidth,
                                       ref nlinenum,
                                       ref nlineperframe,
                                       ref nFirstFrameDelay,
                                       ref nLineDelay,
                                       ref nFrameDelay );
                                    stuResultRes.strInfo1 = strInfo;

                                }
                                else if (this.strOper == "02")
                                {
                                    strInfo = GetResult_Heart(strCheckContent.Substring(4));
                                }
                                else if ((this.strOper == "03")|| (this.strOper == "04"))
                                {
                                    strInfo = GetResult_Software(strCheckContent.Substring(4));
                                    stuResultRes.strInfo1 = strInfo;
                                }
                                else if (this.strOper == "05")
                                {
                                    strInfo = GetResult_Filter(strRecv.Substring(nRecvHeader, nTail + 4 - nRecvHeader),
                                                               ref strFilterWidth,
                                                               ref  strFangDouDongWidth,
                                                               ref  strStartWidth,
                                                               ref  strEndWidth,
                                                               ref  strMaxSimpleInter);


                                }

                                // On a match the frame and its tail are removed, so the next frame
                                // starts the buffer.
                                strRecv = strRecv.Substring(nTail + 4);
                            }
                            else
                            {
                                strInfo = "返回不正确：校验码不正确";
                                stuResultRes.bOK = false;
                                stuResultRes.strInfo1 = strInfo;
                                // A rejected frame loses only its two header characters. If fewer
                                // than eight remain they are left as they are, otherwise the
                                // recursive parser carries on.
                                strRecv = strRecv.Substring(nRecvHeader+2);
                                if (strRecv.Length < 8)
                                {
                                    return strInfo;
                                }
                                
                                 AnalysisRecvString2( ref strRecv);
                            }
                        }
                        else
                        {
                            strInfo = "返回不正确：没有包尾";
                            stuResultRes.bOK = false;
                            stuResultRes.strInfo1 = strInfo;
                            strRecv = strRecv.Substring(nRecvHeader+2);
                            if (strRecv.Length < 8)
                            {
                                return strInfo;
                            }
                            AnalysisRecvString2(ref strRecv);
                        }
                    }
                    else
                    {
                        strInfo = "返回不正确 命令符不正确";
                        // Here stuResultRes is written after the recursive call, so it ends with
                        // this branch's failure text whatever the call found.
                        strRecv = strRecv.Substring(nRecvHeader + 2);
                        if (strRecv.Length >= 8)
                        {
                            AnalysisRecvString2( ref strRecv);
                        }
                        stuResultRes.bOK = false;
                        stuResultRes.strInfo1 = strInfo;
                    }
                }
                else
                {
                    // When no header is found the buffer is left as it is, whereas
                    // AnalysisRecvString3 empties it.
                    strInfo = "返回不正确：没有包头";
                    stuResultRes.bOK = false;
                    stuResultRes.strInfo1 = strInfo;


                }


            }
            catch (Exception e)
            {

            }
            // An exception, such as a Substring range error on a short frame, is swallowed, and
            // the text set so far is returned with the buffer as far as it was trimmed.
            return strInfo;
        }

        //连续识别多个接收结果
        private string AnalysisRecvString2(ref string strrv)
        {
            // Recursive fallback used after a rejected frame. It checks the next header, and on
            // each rejection drops two characters and calls itself again, until a frame passes, no
            // header is left, or fewer than eight characters remain. Callers do not keep its
            // return value and read stuResultRes instead.
            string strInfo = "";
            try
            {
                string strOperHex = "";
                UtilConverter.ASCITOHex(this.strOper, out strOperHex);

                string strRecvHeaderHex = "";
                UtilConverter.ASCITOHex(strRecvHeader, out strRecvHeaderHex);

                int nRecvHeader = strrv.IndexOf(strRecvHeaderHex);
                if (nRecvHeader != -1)
                {
                    // The command is read at a fixed place, the four characters after the header,
                    // and the tail is searched from the header onward.
                    int nTail = strrv.IndexOf(strTail, nRecvHeader);
                    if (nTail != -1)
                    {
                        string strGetOper = strrv.Substring(nRecvHeader + 2, 4);
                        if (strOperHex == strGetOper)
                        {
                            stuResultRes.strComm = this.strOper;
                            string strCheckNum = strrv.Substring(nTail - 4, 4);

                            // Worked layout with the header at 0: header 0-1, command 2-5, payload
                            // 6-9, skipped byte 10-11, checksum 12-15, tail 16-19. nTail is then
                            // 16, the content is Substring(2, 8) covering command and payload, and
                            // the checksum is Substring(12, 4).
                            string strCheckContent = strrv.Substring(nRecvHeader + 2, nTail - 6 - nRecvHeader - 2); //倒数四位是校验码

                            string strGetCheckNum = "";
                            UtilConverter.GetCheckNum(strCheckContent, out strGetCheckNum);

                            if (strGetCheckNum == strCheckNum)
                            {
                                // The branch is chosen by strOper, which has just been shown to
                                // match the received command. A code outside the cases leaves the
                                // text empty but still marks the result OK.
                                switch (this.strOper)
                                {
                                    case "00":
                                        strInfo = GetResult_SetChannel(strCheckContent.Substring(4));
                                        break;

                                    // Code "06" uses the one-argument filter result, which decodes
                                    // only a status, while "07" reads the filter widths from the
                                    // whole frame.
                                    case "06":
                                        strInfo = GetResult_Filter(strCheckContent.Substring(4));
                                        break;

                                    case "01":

                                        strInfo = "返回正确";
                                        // Code "01" passes the whole frame, from the header
                                        // through the tail, to getreadInfo, whose offsets count
                                        // from the header. The success text is set whatever
                                        // getreadInfo returns.
                                        getreadInfo(strrv.Substring(nRecvHeader, nTail + 4 - nRecvHeader),
                                        ref nCh,
                                        ref eMode,
                                        ref nTriggerMode,
                                        ref nSource,
                                        ref nPhaseMode,
                                       ref nfreqMode,
                                       ref ndisfreq,
                                       ref nPolar,
                                        ref ninsourcefre,
                                       ref nLinePulseWidth,
                                       ref nFramePulseWidth,
                                       ref nlinenum,
                                       ref nlineperframe,
                                       ref nFirstFrameDelay,
                                       ref nLineDelay,
                                       ref nFrameDelay);


                                        break;


                                    case "02":

                                        strInfo = GetResult_Heart(strCheckContent.Substring(4));
                                        break;


                                    case "03":
                                    case "04":
                                        strInfo = GetResult_Software(strCheckContent.Substring(4));
                                        break;

                                    case "05":
                                        strInfo = GetResult_FilterDelay(strCheckContent.Substring(4));
                                        break;

                                    case "07":
                                        strInfo = GetResult_Filter(strrv.Substring(nRecvHeader, nTail + 4 - nRecvHeader),
                                                               ref strFilterWidth,
                                                               ref  strFangDouDongWidth,
                                                               ref  strStartWidth,
                                                               ref  strEndWidth,
                                                               ref  strMaxSimpleInter);
                                        break;

                                    case "08":
                                        strInfo = GetResult_triggerstatus(strCheckContent.Substring(4));
                                        break;
                                    case "09":
                                        strInfo = GetResult_triggerstatus2(strCheckContent.Substring(4));
                                        break;
                                    default:
                                        break;
                                }

                                // bOK is set true only here. The rejection branches below leave it
                                // as the caller set it, which is how AnalysisRecvString3 learns
                                // that a later frame passed.
                                stuResultRes.bOK = true;
                                stuResultRes.strInfo1 = strInfo;
                                strrv = strrv.Substring(nTail + 4);

                            }
                            else
                            {
                                strInfo = "返回不正确：校验码不正确";
                                // Dropping the two header characters moves the next IndexOf past
                                // this header. Each call removes at least two characters, so the
                                // recursion ends.
                                strrv = strrv.Substring(nRecvHeader + 2);
                                if (strrv.Length < 8)
                                {
                                    return strInfo;
                                }


                                AnalysisRecvString2(ref strrv);
                            }
                        }
                        else
                        {
                            strInfo = "返回不正确：命令符有误";
                            strrv = strrv.Substring(nRecvHeader + 2);
                            if (strrv.Length < 8)
                            {
                                return strInfo;

                            }
                            AnalysisRecvString2(ref strrv);

                        }
                    }
                    else
                    {
                        strInfo = "返回不正确：没有包尾";
                        // Unlike AnalysisRecvString3, a missing tail here also drops the header
                        // and moves on, so a partial frame that follows a rejected one is not kept
                        // for the next chunk.
                        strrv = strrv.Substring(nRecvHeader + 2);
                        if (strrv.Length < 8)
                        {
                            return strInfo;
                        }
                        AnalysisRecvString2(ref strrv);
                    }
                }
                else
                {
                    strInfo = "返回不正确：没有包头";
                    stuResultRes.bOK = false;
                    stuResultRes.strInfo1 = strInfo;
                    // With no header left, the rest of the buffer is discarded and bOK is cleared.
                    strrv = "";

                }


            }
            catch (Exception e)
            {

            }
            // Exceptions are swallowed here with no change to bOK or to the buffer at this level.
            return strInfo;
        }

        /// <summary>
        /// Top-level parser, called once per chunk. It decodes at most the first frame in the
        /// buffer, returns its result text, mirrors the outcome into stuResultRes, and trims the
        /// buffer so that unparsed data stays for the next call.
        /// </summary>
        private string AnalysisRecvString3(ref string strrv)
        {
            string strInfo = "";
            // Declared outside the try so that the catch block can drop the header of the frame
            // that failed.
            int nRecvHeader = 0;
            try
            {
                string strOperHex = "";
                UtilConverter.ASCITOHex(this.strOper, out strOperHex);

                string strRecvHeaderHex = "";
                UtilConverter.ASCITOHex(strRecvHeader, out strRecvHeaderHex);

                nRecvHeader = strrv.IndexOf(strRecvHeaderHex);
                // The tail is searched after the header, so a tail left from an earlier partial
                // frame cannot pair with a later header.
                int nTail = strrv.IndexOf(strTail, nRecvHeader + 1);
                if (nRecvHeader != -1)
                {
                    if (nTail != -1)
                    {
                        // Example: if ASCITOHex gives ASCII codes, strOper "01" becomes "3031",
                        // which must equal the four characters after the header.
                        string strGetOper = strrv.Substring(nRecvHeader + 2, 4);
                        if (strOperHex == strGetOper)
                        {
                            stuResultRes.strComm = this.strOper;
                            // The layout is the same as in AnalysisRecvString2: the checksum
                            // covers the command and payload, not the header, the skipped byte or
                            // the tail.
                            string strCheckNum = strrv.Substring(nTail - 4, 4);

                            string strCheckContent = strrv.Substring(nRecvHeader + 2, nTail - 6 - nRecvHeader - 2); //倒数四位是校验码

                            string strGetCheckNum = "";
                            UtilConverter.GetCheckNum(strCheckContent, out strGetCheckNum);

                            if (strGetCheckNum == strCheckNum)
                            {
                                // The cases match those in AnalysisRecvString2, so a command added
                                // to only one of the switches is not decoded by the other.
                                switch (this.strOper)
                                {
                                    case "00":
                                        strInfo = GetResult_SetChannel(strCheckContent.Substring(4));
                                        break;

                                    case "06":
                                        strInfo = GetResult_Filter(strCheckContent.Substring(4));
                                        break;

                                    case "01":

                                        strInfo = "返回正确";
                                        getreadInfo(strrv.Substring(nRecvHeader, nTail + 4 - nRecvHeader),
                                        ref nCh,
                                        ref eMode,
                                        ref nTriggerMode,
                                        ref nSource,
                                        ref nPhaseMode,
                                       ref nfreqMode,
                                       ref ndisfreq,
                                       ref nPolar,
                                        ref ninsourcefre,
                                       ref nLinePulseWidth,
                                       ref nFramePulseWidth,
                                       ref nlinenum,
                                       ref nlineperframe,
                                       ref nFirstFrameDelay,
                                       ref nLineDelay,
                                       ref nFrameDelay);


                                        break;


                                    case "02":

                                        strInfo = GetResult_Heart(strCheckContent.Substring(4));
                                        break;


                                    case "03":
                                    case "04":
                                        strInfo = GetResult_Software(strCheckContent.Substring(4));
                                        break;

                                    case "05":
                                        strInfo = GetResult_FilterDelay(strCheckContent.Substring(4));
                                        break;

                                    case "07":
                                        strInfo = GetResult_Filter(strrv.Substring(nRecvHeader, nTail + 4 - nRecvHeader),
                                                               ref strFilterWidth,
                                                               ref  strFangDouDongWidth,
                                                               ref  strStartWidth,
                                                               ref  strEndWidth,
                                                               ref  strMaxSimpleInter);
                                        break;

                                    case "08":
                                        strInfo = GetResult_triggerstatus(strCheckContent.Substring(4));
                                        break;
                                    case "09":
                                        strInfo = GetResult_triggerstatus2(strCheckContent.Substring(4));
                                        break;
                                    default:
                                        break;
                                }

                                stuResultRes.bOK = true;
                                stuResultRes.strInfo1 = strInfo;
                                // Cutting at nTail + 4 removes the frame and its tail; any further
                                // complete frame stays for the next call.
                                strrv = strrv.Substring(nTail + 4);

                            }
                            else
                            {
                                strInfo = "返回不正确：校验码不正确";
                                stuResultRes.bOK = false;
                                stuResultRes.strInfo1 = strInfo;
                                // A bad checksum or a wrong command drops the "$" and carries on
                                // with the recursive parser on the rest; a frame it parses there
                                // gives the result.
                                strrv = strrv.Substring(nRecvHeader + 2);
                                if (strrv.Length < 8)
                                {
                                    return strInfo;
                                }


                                AnalysisRecvString2(ref strrv);
                                if (stuResultRes.bOK) strInfo = stuResultRes.strInfo1;
                            }
                        }
                        else
                        {
                            strInfo = "返回不正确：命令符有误";
                            stuResultRes.bOK = false;
                            stuResultRes.strInfo1 = strInfo;
                            strrv = strrv.Substring(nRecvHeader + 2);
                            if (strrv.Length < 8)
                            {
                                return strInfo;

                            }
                            AnalysisRecvString2(ref strrv);
                            if (stuResultRes.bOK) strInfo = stuResultRes.strInfo1;

                        }
                    }
                    else
                    {
                        // A missing tail may mean the frame is still arriving, so the buffer is
                        // kept whole and the next chunk is appended before parsing again.
                        strInfo = "返回不正确：没有包尾";
                        stuResultRes.bOK = false;
                        stuResultRes.strInfo1 = strInfo;
                    }
                }
                else
                {
                    // Without a header nothing in the buffer can start a frame, so it is dropped.
                    strInfo = "返回不正确：没有包头";
                    stuResultRes.bOK = false;
                    stuResultRes.strInfo1 = strInfo;
                    strrv = "";

                }


            }
            catch (Exception e)
            {
                // A frame too short or malformed to parse fails, and its "$" is dropped so the
                // next header can be found.
                strInfo = "返回不正确：接收的信息有误";
                stuResultRes.bOK = false;
                stuResultRes.strInfo1 = strInfo;
                strrv = strrv.Substring(nRecvHeader + 2);
            }
            return strInfo;
        }

        /// <summary>
        /// Decodes the payload of command "08" from hex to text. The first two characters set
        /// btriggerstatus ("00" false, "01" true, anything else leaves it), and the next two must
        /// be "00" for the success text. A payload shorter than four characters returns the failure
        /// text without touching the flag.
        /// </summary>
        private string GetResult_triggerstatus(string strCheckContentIn)
        {
            string strCheckContent = "";
            UtilConverter.HexToASCII(ref strCheckContentIn, out strCheckContent);

            if (strCheckContent.Length < 4)
            {
                return "返回不正确";
            }
            string strStatus = strCheckContent.Substring(0, 2);
            if (strStatus == "00")
            {
                btriggerstatus = false;
            }
            else if (strStatus == "01")
            {
                btriggerstatus = true;
            }

            string strright = strCheckContent.Substring(2, 2);
            if (strright == "00")
            {
                return "返回正确";
            }
            return "返回不正确";

        }

        /// <summary>
        /// Decodes the payload of command "09" as text: two status characters set btriggerstatus2,
        /// the next eight are a hexadecimal number stored in lfreq, and two more must be "00" for
        /// success. For example "01000003E800" sets the flag true, sets lfreq to 1000 and returns
        /// the success text.
        /// </summary>
        private string GetResult_triggerstatus2(string strCheckContentIn)
        {
            string strCheckContent ="";
            string strStatus;
            string strStatuscode;
            string strright;
            try
            {
                UtilConverter.HexToASCII(ref strCheckContentIn, out strCheckContent);
                strStatus = strCheckContent.Substring(0, 2);
                if (strStatus == "00")
                {
                    btriggerstatus2 = false;
                }
                else if (strStatus == "01")
                {
                    btriggerstatus2 = true;
                }

                strStatuscode = strCheckContent.Substring(2, 8);
                // All F is handled before conversion, because Convert.ToInt32 would read it as -1;
                // it is stored as 0 instead.
                if (strStatuscode == "FFFFFFFF")
                {
                    lfreq = 0;
                }
                else
                {
                    lfreq =Convert.ToInt32(strStatuscode, 16);
                }

            
                strright = strCheckContent.Substring(10, 2);
                if (strright == "00")
                {
                    return "返回正确";
                }
               
            }
            catch (Exception e0)
            {
                // A short payload or a non-hex number ends here; any field set before the failure
                // keeps its new value.
                return "返回不正确";
            }
             return "返回不正确";

        }

        /// <summary>
        /// Decodes the payload of command "05" to text. Only an exact "0000" gives the success
        /// text, and anything else keeps the failure text.
        /// </summary>
        private string GetResult_FilterDelay(string strCheckContentIn)
        {
            string strInfo = "失败";
            string strCheckContent = "";
            UtilConverter.HexToASCII(ref strCheckContentIn, out strCheckContent);
            if (strCheckContent == "0000")
            {
                strInfo = "配置成功";

            }
            return strInfo;   

        }




       /// <summary>
       /// Decodes the filter reply of command "07" from the whole frame and writes the five widths
       /// through the ref parameters, which callers pass as this class's own fields. It checks its
       /// own checksum over the command and fields before converting any field.
       /// </summary>
       private  string GetResult_Filter(string str,
                                       ref string strFilterWidthIn,
                                       ref string strFangDouDongWidthIn,
                                       ref string strStartWidthIn,
                                       ref string strEndWidthIn,
                                       ref string strMaxSimpleInterIn)
       {
           string strInfo = "";
           try
           {
               // Offsets count from the start of the frame: two for "$", four for the command,
               // then the fields.
               string strFilterWidth = UtilConverter.DivisonStr(str, 6, 8);
               string strFangDouDongWidth = UtilConverter.DivisonStr(str, 14, 8);
               string strStartWidth = UtilConverter.DivisonStr(str, 22, 8);
               string strEndWidth = UtilConverter.DivisonStr(str, 30, 8);
               string strMaxSimpleInter = UtilConverter.DivisonStr(str, 38, 8);
               // The four characters at 46 are the execution status; they are compared as raw hex
               // with "3030" instead of being decoded to text first like the widths.
               string strright = UtilConverter.DivisonStr(str, 46, 4);
               string strcheckNum = UtilConverter.DivisonStr(str, 52, 4);
               // Length minus 12 leaves out the two header characters at the front and ten at the
               // back: the skipped byte, the checksum and the tail. For a 60-character frame this
               // is Substring(2, 48).
               string strcheckContent = str.Substring(2, str.Length - 12);
               string checkNum = "";

               UtilConverter.GetCheckNum(strcheckContent, out checkNum);
               if (checkNum.Equals(strcheckNum))
               {
                   string stringTemp;
                   // Each field is eight hex characters that HexToASCII decodes to four
                   // characters, which are then read as a hexadecimal number; for example "00FF"
                   // gives "255".
                   UtilConverter.HexToASCII(ref strFilterWidth, out stringTemp);
                   strFilterWidthIn = Convert.ToInt32(stringTemp, 16).ToString();

                   UtilConverter.HexToASCII(ref strFangDouDongWidth, out stringTemp);
                   strFangDouDongWidthIn = Convert.ToInt32(stringTemp, 16).ToString();

                   UtilConverter.HexToASCII(ref strStartWidth, out stringTemp);
                   strStartWidthIn = Convert.ToInt32(stringTemp, 16).ToString();

                   UtilConverter.HexToASCII(ref strEndWidth, out stringTemp);
                   strEndWidthIn = Convert.ToInt32(stringTemp, 16).ToString();

                   UtilConverter.HexToASCII(ref strMaxSimpleInter, out stringTemp);
                   strMaxSimpleInterIn = Convert.ToInt32(stringTemp, 16).ToString();

                   // A failing status still leaves the widths updated, because they are converted
                   // first.
                   if (strright != "3030")
                   {
                       strInfo = "执行有误";
                   }
                   else
                   {
                       strInfo = "返回正确";
                   }

               }
               else
               {
                   strInfo = "返回不正确， 校验码不正确";
               }

           }
           catch (Exception ex)
           {
               // A conversion that fails part way through leaves the fields before it updated.
               strInfo = "返回不正确，接收的信息有误";
           }



           return strInfo;

       }



       /// <summary>
       /// Used for commands "03" and "04". It skips four more hex characters of the payload and
       /// maps the decoded status to a message; codes not listed, including "03", give an empty
       /// string.
       /// </summary>
       private string GetResult_Software(string strCheckContentIn)
        {
            string strInfo = "";
            string strCheckContent = "";
            string str = strCheckContentIn.Substring(4);
            UtilConverter.HexToASCII(ref  str, out strCheckContent);
            switch (strCheckContent)
            {
                case "00":
                    strInfo = "配置成功";
                    break;

                case "01":
                    strInfo = "命令不完整";
                    break;

                case "02":
                    strInfo = "校验和失败";
                    break;

                case "04":
                    strInfo = "写EEPROM失败";
                    break;

                default:
                    break;
            }
          return strInfo;

        }

        /// <summary>
        /// Reply to command "02": the whole payload must decode to exactly "AAAA" for the heartbeat
        /// text, otherwise an empty string is returned.
        /// </summary>
        private string GetResult_Heart(string strCheckContentIn)
        { 
            string strCheckContent = "";
            UtilConverter.HexToASCII(ref strCheckContentIn, out strCheckContent);
            if (strCheckContent == "AAAA")
            {
                return "OK-heart";
            }
            else
                return "";

        }

        //从字符串获取过滤设置的返回结果
       private string GetResult_Filter(string strCheckContentIn)
        {
            // Reply to command "06": the whole payload decoded to text is the status. Only "00"
            // and "01" have messages, and other values return an empty string.
            string strInfo = "";
            string strCheckContent = "";
            UtilConverter.HexToASCII(ref strCheckContentIn, out strCheckContent);
            switch (strCheckContent)
            {
                case "00":
                    strInfo = "配置成功";
                    break;

                case "01":
                    strInfo = "命令不完整";
                    break;

                

                default:
                    break;
            }
            return strInfo;
        }

        //从字符串获取设置通道的返回结果
        string GetResult_SetChannel(string strCheckContentIn)
        {
            string strInfo = "";
            string strCheckContent = "";
            // Like GetResult_Software, this skips four hex characters of the payload before
            // decoding the status, then maps "00" through "08" to messages; an unknown code
            // returns an empty string.
            string str = strCheckContentIn.Substring(4);
            UtilConverter.HexToASCII(ref str, out strCheckContent);
            switch (strCheckContent)
            {
                case "00":
                    strInfo = "配置成功";
                    break;
                case "01":
                    strInfo = "命令不完整";
                    break;

                case "02":
                    strInfo = "校验和失败";
                    break;

                case "03":
                    strInfo = "通道号不对，大于";
                    break;

                case "04":
                    strInfo = "通道开关不是5或A";
                    break;

                case "05":
                    strInfo = "工作模式错误";
                    break;

                case "06":
                    strInfo = "亮度控制有误";
                    break;

                case "07":
                    strInfo = "PWM周期有误，小于20";
                    break;

                case "08":
                    strInfo = "PWM脉宽小于周期";
                    break;

                default:
                    break;
            }
            return strInfo;
        }

        /// <summary>
        /// XORs the content two hex characters at a time and formats the result as two uppercase
        /// hex digits. Example: "3031" gives 0x30 ^ 0x31 = 0x01, so "01". An empty string gives
        /// "00", and an odd length or a non-hex pair ends in the catch with an empty result.
        /// </summary>
        internal static void GetCheckNum2(string checkNum, out string CheckNum)
       {
           try
           {

               List<string> lsGetAllTwoChar = new List<string>();
               for (int i = 0; i < checkNum.Length; i+=2)
               {
                   lsGetAllTwoChar.Add(checkNum.Substring(i,2));
               }
               int intCheck = 0;
               for (int i = 0; i < lsGetAllTwoChar.Count; i++)
               {
                   intCheck = intCheck ^ Convert.ToInt32(lsGetAllTwoChar[i],16);
               }
               CheckNum = intCheck.ToString("X2");

           }
           catch(Exception e)
           {
               CheckNum = "";
              
           }

           
       }

       /// <summary>
       /// Converts a string of binary digits to uppercase hex and left-pads it with zeros to
       /// resLength; "1010" with length 2 gives "0A". Input that is not binary, or longer than 32
       /// digits, throws, as there is no catch.
       /// </summary>
       private string Binary2Hex(string b,int resLength)
       {
           string a = String.Format("{0:X}", Convert.ToInt32(b, 2));
           return  a.PadLeft(resLength, '0');
       }
      
       /// <summary>
       /// Filter widths as decimal text, written only by a command "07" reply whose checksum
       /// matches.
       /// </summary>
       internal string strFilterWidth="";
        internal string strFangDouDongWidth="";
       internal string strStartWidth="";
       internal string strEndWidth="";
       internal string strMaxSimpleInter="";
       /// <summary>
       /// Updated by command "08" replies and read through getTriggerstatus.
       /// </summary>
       internal bool btriggerstatus = false;

       /// <summary>
       /// Updated together with lfreq by command "09" replies.
       /// </summary>
       internal bool btriggerstatus2 = false;
      internal long lfreq =0;
       /// <summary>
       /// Outcome of the last parse: bOK, the message in strInfo1, and the command in strComm.
       /// strComm is set as soon as the command matches, even if the checksum then fails.
       /// </summary>
       internal BX_struct_space._stuReturnRes2 stuResultRes = new BX_struct_space._stuReturnRes2(0);

       /// <summary>
       /// Read-back trigger parameters filled by getreadInfo from command "01" replies. The
       /// analysis methods pass these fields by ref, so a field the reply leaves unset keeps its
       /// previous value.
       /// </summary>
       internal int nCh = 0;
       internal BX_struct_space.eTriggerMode eMode = BX_struct_space.eTriggerMode.en;
    internal int nTriggerMode =0;
     internal int nSource =0;
     internal int nPhaseMode = 0;
     internal int nfreqMode =0;
     internal int ndisfreq =0;
     internal int nPolar = 0;
     internal int ninsourcefre =0;
     internal int nLinePulseWidth =0;
     internal int nFramePulseWidth =0;
     internal int nlinenum =0;
     internal int nlineperframe =0;
       internal int nFirstFrameDelay =0;
       internal int nLineDelay  =0;
    internal int nFrameDelay = 0;
      /// <summary>
      /// Only strCh and eMode of this struct are written here, by getreadInfo.
      /// </summary>
      internal BX_struct_space._stuTriggerParm stuTriggerParmRead = new BX_struct_space._stuTriggerParm();




       /// <summary>
       /// Decodes a command "01" reply given as the whole frame from the header, using a fixed
       /// offset for each field. It returns true when the checksum matches and the channel field
       /// decodes to a non-empty value. Single-byte fields decode to one character compared with
       /// "A" or "5" (and "B" for the trigger mode), and numeric fields decode to text read as
       /// hexadecimal.
       /// </summary>
       public bool getreadInfo(string str,
        ref int nCh, ref BX_struct_space.eTriggerMode eMode,
           ref int nTriggerMode, ref int nSource, ref int nPhaseMode,
            ref int nfreqMode, ref int ndisfreq, ref int nPolar,
            ref int ninsourcefre,
           ref int nLinePulseWidth, ref int nFramePulseWidth, ref int nlinenum,
           ref int nlineperframe, ref int nFirstFrameDelay,
           ref int nLineDelay, ref int nFrameDelay)
       {
           try
           {
               string strstart     //起始命令符
                   = UtilConverter.DivisonStr(str, 2, 4);

               string strchannel
                    = UtilConverter.DivisonStr(str, 6, 4);

               string strenable     //启用：0xAA-启用，0x55-禁用
                   = UtilConverter.DivisonStr(str, 10, 2);

               string strtriggermode     //(0xAA-连续触发，0x55-单次触发，0xBB-高速模式)
                   = UtilConverter.DivisonStr(str, 12, 2);
               string strsource
                   = UtilConverter.DivisonStr(str, 14, 2);
               string strphasemode     //(0xAA-保持相位，0x55-重置相位)
                   = UtilConverter.DivisonStr(str, 16, 2);

               string strfreqmode
                   = UtilConverter.DivisonStr(str, 18, 2);
               string strdisfreq
                   = UtilConverter.DivisonStr(str, 20, 8);
               string strpolar         //(0xAA-高有效，0x55-低有效)
                   = UtilConverter.DivisonStr(str, 28, 2);
               string stringoutfre
                   = UtilConverter.DivisonStr(str, 30, 12);
               string strLinePulseWidth
                   = UtilConverter.DivisonStr(str, 42, 8);
               string strFramePulseWidth
                   = UtilConverter.DivisonStr(str, 50, 8);
               string strlinenum
                   = UtilConverter.DivisonStr(str, 58, 16);
               string strlineperframe
                   = UtilConverter.DivisonStr(str, 74, 16);
               string strFirstFrameDelay
                   = UtilConverter.DivisonStr(str, 90, 12);
               string strlinedelay
                   = UtilConverter.DivisonStr(str, 102, 4);
               string strFramedelay
                   = UtilConverter.DivisonStr(str, 106, 4);


               // As in the other frames, offsets 110 and 111 are skipped, so the checksum starts
               // at 112, after the frame-delay field at 106 to 109.
               string strcheckNum
                    = UtilConverter.DivisonStr(str, 112, 4);

               // The checked content is rebuilt from the fields in order and covers offsets 2 to
               // 109, the same span as taking it in one piece.
               string strcheckContent
                   = strstart +
                   strchannel + strenable + strtriggermode + strsource + strphasemode + strfreqmode + strdisfreq + strpolar + stringoutfre +
                    strLinePulseWidth + strFramePulseWidth + 
                   strlinenum + strlineperframe + strFirstFrameDelay + 
                   strlinedelay + strFramedelay;


               string checkNum;
               UtilConverter.GetCheckNum(strcheckContent, out checkNum);
               if (checkNum .Equals( strcheckNum))
               {
                   
                   string stringTemp;
                 
                   UtilConverter.HexToASCII(ref strchannel, out stringTemp);
                   if(stringTemp !="")
                   {
                       // Channels "01" to "04" set nCh. Any other non-empty value leaves nCh as it
                       // was but is still stored in strCh.
                       switch (stringTemp)
                       {
                           case "01":
                           nCh= 1;
                           break;
           case "02":
                           nCh= 2;
                           break;
                       case "03":
                           nCh = 3;
                           break;
                       case "04":
                           nCh = 4;
                           break;

                       }
                       stuTriggerParmRead.strCh = stringTemp;

                       UtilConverter.HexToASCII(ref strenable, out stringTemp);
                       if (stringTemp.Equals(@"A"))
                       {
                           eMode = BX_struct_space.eTriggerMode.en;       //输出设置，开启
                           
                           stuTriggerParmRead.eMode = BX_struct_space.eTriggerMode.en;       //输出设置，开启
                       }
                       else if (stringTemp.Equals(@"5"))
                       {
                           eMode = BX_struct_space.eTriggerMode.dis;      //输出设置，关闭

                           stuTriggerParmRead.eMode = BX_struct_space.eTriggerMode.dis;      //输出设置，关闭
                       }
                       UtilConverter.HexToASCII(ref strtriggermode, out stringTemp);
                       // For each flag field, an unrecognised character leaves the ref value as it
                       // was.
                       if (stringTemp.Equals(@"A"))
                       {
                           nTriggerMode = 1;                    //连续触发方式

                       }
                       else if (stringTemp.Equals(@"5"))
                       {
                           nTriggerMode = 0;
                       }
                       else if (stringTemp.Equals(@"B"))//高速模式
                       {
                           nTriggerMode = 2;
                       }

                       UtilConverter.HexToASCII(ref strsource, out stringTemp);
                       if (stringTemp.Equals(@"A"))
                       {
                           nSource = 1;
                       }
                       else if (stringTemp.Equals(@"5"))
                       {
                           nSource = 0;
                       }
                       UtilConverter.HexToASCII(ref strphasemode, out stringTemp);
                       if (stringTemp.Equals(@"A"))
                       {
                           nPhaseMode = 1;
                       }
                       else if (stringTemp.Equals(@"5"))
                       {
                           nPhaseMode = 0;
                       }

                       UtilConverter.HexToASCII(ref strfreqmode, out stringTemp);
                       if (stringTemp.Equals(@"A"))
                       {
                           nfreqMode = 1;
                       }
                       else if (stringTemp.Equals(@"5"))
                       {
                           nfreqMode = 0;
                       }
                       UtilConverter.HexToASCII(ref  strdisfreq, out stringTemp);
                       // Example: a field that decodes to "03E8" gives 1000. Text that is not hex
                       // throws, and the catch returns false with the fields before it already
                       // updated.
                       ndisfreq = Convert .ToInt32( stringTemp,16);
              

                       UtilConverter.HexToASCII(ref  strpolar, out stringTemp);
                       if (stringTemp.Equals(@"A"))
                       {
                           nPolar = 1;  //正脉冲有效
                       }
                       else if (stringTemp.Equals(@"5"))
                       {
                           nPolar = 0;
                       }
                       UtilConverter.HexToASCII(ref  stringoutfre, out stringTemp);
                       ninsourcefre = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strLinePulseWidth, out stringTemp);

                       nLinePulseWidth = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strFramePulseWidth, out stringTemp);

                       nFramePulseWidth = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strlinenum, out stringTemp);
                       nlinenum = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strlineperframe, out stringTemp);
                       nlineperframe = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strFirstFrameDelay, out stringTemp);
                       nFirstFrameDelay  = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strlinedelay, out stringTemp);
                       nLineDelay = Convert.ToInt32(stringTemp, 16);

                       UtilConverter.HexToASCII(ref  strFramedelay, out stringTemp);
                      nFrameDelay = Convert.ToInt32(stringTemp, 16);

                       

                   }
                   else
                   {
                       return false;
                   }

               }
               else
               {
                   return false;
               }


           }
           catch(Exception e)
           {
               return false;
           }


           return true;

       }


        /// <summary>
        /// Copies out the flag last set by a command "08" reply.
        /// </summary>
        internal void getTriggerstatus(ref bool bstatus)
        {
            bstatus = btriggerstatus;
        }

       
    }
}
