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
        
    }
}
