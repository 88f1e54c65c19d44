namespace BX_struct_space
{
    /// <summary>
    /// en and dis are the output/input states as the parser reads them back, so they share the
    /// values of eOutput and eInput and a struct read back can be sent again.
    /// </summary>
    public enum eTriggerMode { eExtrig, eInintrig, Autotrig, eOutput, eInput, en = eOutput, dis = eInput }

    public enum EPhaseMode { eOff, eOn }

    public enum ESourceMode { eElectrical, eOptics }

    public enum EPloarMode { eNegative, ePositive }

    public enum EFreqMode { eManually, eAuto }

    /// <summary>
    /// One channel's parameters, as getData(_stuTriggerParm) sends them and getreadInfo reads
    /// them back.
    /// </summary>
    public struct _stuTriggerParm
    {
        public string strCh;
        public eTriggerMode eMode;
        public eTriggerMode eTriggerControl;
        public EPhaseMode ePhaseMode;
        public ESourceMode eSourceMode;
        public EPloarMode ePloarMode;
        public int nLineWidth;
        public int nFrameWidth;
        public int nInSourceFre;
        public int nLinePerframe;
        public int nLineNum;
        public EFreqMode eFrepMode;
        public int nFreq;
        public int nFirstFrameDelay;
        public int nLineDelay;
        public int nFrameDelay;
    }

    /// <summary>
    /// The outcome of the last parsed reply: its command, whether its checksum was good, and the
    /// parser's text.
    /// </summary>
    public struct _stuReturnRes2
    {
        public string strComm;
        public bool bOK;
        public string strInfo1;

        public _stuReturnRes2(int n)
        {
            strComm = "";
            bOK = false;
            strInfo1 = "";
        }

        public _stuReturnRes2 MyCopyTo()
        {
            return this;
        }
    }
}
