using System;
using System.Text;

namespace TriggerCh1_Dll_Space
{
    /// <summary>
    /// Conversions between ASCII text and the uppercase hex text that frames are kept in, two
    /// digits a byte: "$" is "24".
    /// </summary>
    internal static class UtilConverter
    {
        internal static void ASCITOHex(string text, out string hex)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            hex = BX_TCPIP.toHex(bytes, bytes.Length);
        }

        /// <summary>
        /// The hex is read wholly before the text is written, so both may be one variable.
        /// </summary>
        internal static void HexToASCII(ref string hex, out string text)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            text = Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// XOR of the bytes in the hex text as two uppercase digits, given as the hex of those two
        /// characters: "303235353535" ("025555") gives "02", so "3032".
        /// </summary>
        internal static void GetCheckNum(string hex, out string checkNum)
        {
            string strXor;
            Class_MyJudgeString.GetCheckNum2(hex, out strXor);
            ASCITOHex(strXor, out checkNum);
        }

        internal static string DivisonStr(string text, int start, int length)
        {
            return text.Substring(start, length);
        }
    }
}
