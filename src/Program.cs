namespace TriggerCh1_Dll_Space
{
    /// <summary>
    /// Scratch text and bytes that BX_TCPIP.getHexData converts in.
    /// </summary>
    internal static class Program
    {
        internal static string TempStr;
        internal static byte[] TempByte;
    }
}
