using System.Runtime.InteropServices;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 동글 클래스 모듈
    /// </summary>
    public static class ModKicc_Dongle
    {
        /// <summary>
        /// The byte[] parameters are output buffers the caller allocates; the native side writes
        /// into them, so they must be large enough for its reply.
        /// </summary>
        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KLoad")]
        public static extern int KLoad(int pPort, int pBaud, byte[] pErrMsg);

        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KUnLoad")]
        public static extern void KUnLoad();

        /// <summary>
        /// KGetEvent fills CMD, GCD, JCD and RCD by reference, along with the caller's RData and
        /// RHexData buffers.
        /// </summary>
        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KGetEvent")]
        public static extern int KGetEvent(ref int CMD, ref int GCD, ref int JCD, ref int RCD,          
                                            byte[] RData, byte[] RHexData);

        /// <summary>
        /// With no CharSet given, SendData is marshalled as an ANSI string.
        /// </summary>
        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KReqCmd")]
        public static extern int KReqCmd(int CMD, int GCD, int JCD,
                                           string SendData, byte[] ErrMsg);

        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KSetOPKey")]
        public static extern void KSetOPKey(int OkKey, int CancleKey, int SigneKey);

        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KOpen")]
        public static extern int KOpen();

        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KClose")]
        public static extern int KClose();

        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KReqReset")]
        public static extern int KReqReset();

        /// <summary>
        /// This is the waiting counterpart of KGetEvent; WaitTime and WaitType are passed to the
        /// native side unchanged.
        /// </summary>
        [DllImport("KiccPos.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KWaitCmdN")]
        public static extern int KWaitCmdN(ref int CMD, ref int GCD, ref int JCD, ref int RCD,
                                            byte[] RData, byte[] RHexData, int WaitTime, int WaitType, 
                                            string DispMsg, byte[] ErrMsg);        
        
        /// <summary>
        /// One request to the terminal on the POS port: KLoad opens it, KReqCmd sends the text as a
        /// command 253 (the command the cancel button sends "TM" with), KWaitCmdN waits up to
        /// 180 for the reply in RData, and KUnLoad closes it. Returns the reply's length up to its
        /// first 0 byte; a negative code means the terminal could not be opened or gave no reply.
        /// </summary>
        public static int Request(string SendData, byte[] RData)
        {
            byte[] ErrMsg = new byte[4096];
            byte[] RHexData = new byte[RData.Length * 2];
            int CMD = 0, GCD = 0, JCD = 0, RCD = 0;

            int nRtn = KLoad(System.Convert.ToInt32(Properties.Settings.Default.POS_KcpPort.Replace("COM", "")),
                int.Parse(Properties.Settings.Default.POS_KcpRate), ErrMsg);
            if (nRtn >= 0)
                nRtn = KReqCmd(253, 0, 0, SendData, ErrMsg);
            if (nRtn >= 0)
                nRtn = KWaitCmdN(ref CMD, ref GCD, ref JCD, ref RCD, RData, RHexData, 180, 0, "", ErrMsg);
            KUnLoad();
            if (nRtn < 0)
                return nRtn;

            int iLen = System.Array.IndexOf(RData, (byte)0);
            return iLen < 0 ? RData.Length : iLen;
        }
    }
}
