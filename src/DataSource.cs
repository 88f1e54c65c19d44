/*
 * Builds the request frames the library sends, as uppercase hex text of ASCII. The instance fields
 * hold one channel's settings in their wire form, and ToOrderString packs them into the parameter
 * block. The other builders frame a channel or filter values, and the static ones need no
 * settings. Every builder ends in ToFrame, which hex-encodes "$", command plus data, "*", the XOR
 * checksum of command plus data, and CR LF.
 */
namespace TriggerCh1_Dll_Space
{
    /// <summary>
    /// Builds the request frames as uppercase hex text: "$", command, data, "*", checksum of
    /// command and data, CR LF. Numbers in the data are hex digits padded to the field's width.
    /// </summary>
    internal class DataSource
    {
        /// <summary>
        /// The string fields go into the block unchanged, so keeping their width is the caller's
        /// job. Only the int fields are padded here.
        /// </summary>
        internal string CHNum;
        internal string strMode;
        internal string strTriggerMode;
        internal string strPhaseMode;
        internal string strSource;
        internal string strPolar;
        internal int nLinePulseWidth;
        internal int nInSourceFre;
        internal int nFramePulseWidth;
        internal int nLinePerFrame;
        internal int nLineNum;
        internal string strFreqMode;
        internal int nDisFreq;
        internal int nfirstFrameDelay;
        internal int nlineDelay;
        internal int nframeDelay;

        /// <summary>
        /// The parameter block in the order Class_MyJudgeString.getreadInfo reads it.
        /// </summary>
        internal string ToOrderString(string cmd)
        {
            // Each int is padded to its field: nInSourceFre 1000 gives "0003E8". X formats pad but
            // never cut, so 70000 in an X4 field gives "11170" and shifts every later field.
            return ToFrame(cmd, CHNum + strMode + strTriggerMode + strSource + strPhaseMode + strFreqMode
                + nDisFreq.ToString("X4") + strPolar + nInSourceFre.ToString("X6")
                + nLinePulseWidth.ToString("X4") + nFramePulseWidth.ToString("X4")
                + nLineNum.ToString("X8") + nLinePerFrame.ToString("X8")
                + nfirstFrameDelay.ToString("X6") + nlineDelay.ToString("X2") + nframeDelay.ToString("X2"));
        }

        internal string ToOrderString_softwareTrigger(string cmd)
        {
            return ToFrame(cmd, CHNum);
        }

        internal string ToOrderString_SetFilterDelay(string cmd, int nFilterDelay)
        {
            // 300 gives "012C", so the frame text is "$05012C*75".
            return ToFrame(cmd, nFilterDelay.ToString("X4"));
        }

        internal string ToOrderString_SetFilterData(string cmd, int nFilterWidth, int nFangDouDongWidth, int nStartPul, int nEndInter, int nMaxSimpleInter)
        {
            // Five four-digit fields, 20 characters of data in the order the arguments come.
            return ToFrame(cmd, nFilterWidth.ToString("X4") + nFangDouDongWidth.ToString("X4")
                + nStartPul.ToString("X4") + nEndInter.ToString("X4") + nMaxSimpleInter.ToString("X4"));
        }

        /// <summary>
        /// A frame with no data, for the filter read ("07") and the status queries ("08", "09").
        /// </summary>
        internal static void ToOrderReadFilter(string cmd, out string strOut)
        {
            strOut = ToFrame(cmd, "");
        }

        internal static void ToOrderRead(string cmd, ref string strCh, out string strOut)
        {
            strOut = ToFrame(cmd, strCh);
        }

        internal static void ToOrdersaveToEEPROM(string cmd, ref string strCh, out string strOut)
        {
            strOut = ToFrame(cmd, strCh);
        }

        private static string ToFrame(string cmd, string data)
        {
            // For cmd "03" and data "01": "24", then "30333031", then "2A", then the checksum
            // 0x30^0x33^0x30^0x31 = 0x02 as "3032", then "0D0A".
            string strbegin, strProt, starLast, strcheckNum;
            UtilConverter.ASCITOHex("$", out strbegin);
            UtilConverter.ASCITOHex(cmd + data, out strProt);
            UtilConverter.ASCITOHex("*", out starLast);
            // The checksum covers only command and data; "$" and "*" are left out.
            UtilConverter.GetCheckNum(strProt, out strcheckNum);
            return strbegin + strProt + starLast + strcheckNum + "0D0A";
        }
    }
}
