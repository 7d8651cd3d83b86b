/*
 * Declares P/Invoke bindings with no managed logic: each static extern method hands its arguments
 * straight to a native export and returns that export's int result unchanged. Term.dll, found
 * through the normal DLL search, supplies port setup, terminal checks, command exchange and
 * card-insert calls in blocking and non-blocking (N_) forms. A second library, loaded from a fixed
 * absolute path, supplies the request calls. Those take a caller-allocated byte[] reply buffer
 * followed by ANSI strings. The class holds no fields, so any state between calls lives only on
 * the native side.
 */
using System.Runtime.InteropServices;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 동글 클래스 모듈
    /// </summary>
    public static class ModKoces_Dongle
    {
        /// <summary>
        /// ExactSpelling is true, so the suffixed export names such as InitializeComA must match
        /// the DLL's exports exactly, or the first call throws EntryPointNotFoundException.
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "InitializeComA", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int InitializeCom(int nPort, int nBand);

        /// <summary>
        /// Bound to the suffixed CloseComA export with the same Ansi, StdCall and SetLastError
        /// settings as InitializeCom, so after a failing call Marshal.GetLastWin32Error can read
        /// the error code the native side set.
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "CloseComA", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int CloseCom();

        /// <summary>
        /// The C# name drops the A suffix, but EntryPoint still names CheckTermA, and with
        /// ExactSpelling set no other spelling is tried.
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "CheckTermA", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int CheckTerm();

        /// <summary>
        /// This is the blocking form of the exchange; the N_ functions further down are its
        /// non-blocking counterparts.
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "SendTotalCmd", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int SendTotal(string pReqAppr);

        /// <summary>
        /// pResAppr is a caller-allocated buffer that the native side fills with the reply.
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "TradeCmd", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int TradeCmdReq(byte[] pResAppr);

        /// <summary>
        /// 합성수지카드 정보요청 함수(Block)
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "InsertCardA", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int InsertCardReq(byte[] pResAppr);

        /// <summary>
        /// With no EntryPoint given and ExactSpelling set, the export must be named exactly
        /// SetServer.
        /// </summary>
        [DllImport("Term.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern void SetServer(string sIp, int nPort);


        //비동기 방식
        [DllImport("Term.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int N_CheckTerm();

        /// <summary>
        /// No EntryPoint is given here, so the C# method name itself must equal the export name.
        /// pReqAppr is marshalled as a null-terminated ANSI copy of the managed string.
        /// </summary>
        [DllImport("Term.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int N_SendTotalCmd(string pReqAppr);

        /// <summary>
        /// A byte[] is blittable, so the array is pinned and passed by pointer for the call; bytes
        /// the native side writes into pResAppr are therefore seen by the caller once the call
        /// returns.
        /// </summary>
        [DllImport("Term.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int N_TradeCmd(byte[] pResAppr);

        /// <summary>
        /// An explicit EntryPoint is needed because the C# name N_InsertCardReq differs from the
        /// N_InsertCard export.
        /// </summary>
        [DllImport("Term.dll", EntryPoint = "N_InsertCard", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int N_InsertCardReq(byte[] pResAppr);

        /// <summary>
        /// This is the only import here declared with a Unicode CharSet; it takes no arguments, so
        /// the setting changes no marshalling.
        /// </summary>
        [DllImport("Term.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int CancelCommand();


        /// <summary>
        /// The DLL is loaded from an absolute install path; if it is missing there, the first call
        /// throws DllNotFoundException. No CallingConvention is given, so the platform default
        /// (StdCall on Windows) applies.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SKPRequest(byte[] pResBuf, string pTrdType, string pAuData, string pMonth, string pToken, string pTrdAmt, string pSvcAmt,
                                            string pTaxAmt, string pTaxFreeAmt, string pAuNo, string pAuDate, string pTradeInfo, string pCardHolderNm,
                                            string pCardHBirth, string pCardHMobOrgCd, string pCardHTel, string pMchUserID, string pMchExtUserID,
                                            string pSubMallID, string pSubMallName, string pSubMallBusiNo, string pSubMallTel, string pSubMallAddr,
                                            string pSubMallResident, string pMchExtData, string pPinSkip);

        /// <summary>
        /// Every string argument is marshalled as ANSI and a null string arrives as a null pointer.
        /// Arguments bind by position, so here pAuNo must come before pAuDate.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int KocesICRequest(byte[] pResBuf, string pTrdType, string pAuData, string pMonth, string pTrdAmt, string pSvcAmt,
                                                string pTaxAmt, string pTaxFreeAmt, string pAuNo, string pAuDate, string pKeyYn, string pInsYn,
                                                string pCashNum, string pCancelReason, string pPtSvrCd, string pPtInsYn, string pPtCardCd);

        /// <summary>
        /// Unlike KocesICRequest, this signature puts pAuDate before pAuNo. Callers must follow
        /// each declaration's own order, since swapped strings still compile and reach the native
        /// side.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int CashICRequest(byte[] pResBuf, string pTrdType, string pAuData, string pCashIC, string pCardInfo, string pTrdAmt, string pSvcAmt,
                                               string pTaxAmt, string pTaxFreeAmt, string pAuDate, string pAuNo);

        /// <summary>
        /// pAuDate again precedes pAuNo here, and pHostInfo comes last. The native side cannot tell
        /// which string was meant for which slot.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int ZeroPayRequest(byte[] pResBuf, string pTrdType, string pAuData, string pAuData2, string pBarCode, string pMonth, string pTrdAmt, string pSvcAmt,
                                                string pTaxAmt, string pTaxFreeAmt, string pAuDate, string pAuNo, string pHostInfo);

        /// <summary>
        /// This signature returns to the pAuNo-then-pAuDate order of KocesICRequest, with pBarCode
        /// added at the end.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int AppCardRequest(byte[] pResBuf, string pTrdType, string pAuData, string pMonth, string pTrdAmt, string pSvcAmt,
                                                string pTaxAmt, string pTaxFreeAmt, string pAuNo, string pAuDate, string pBarCode);

        /// <summary>
        /// Takes 22 arguments: the reply buffer, then 21 strings. pAuDate comes before pAuNo,
        /// followed by the cancel and merchant fields, so a shift by one slot moves every later
        /// value.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int KakaoPayRequest(byte[] pResBuf, string pTrdType, string pAuData, string pMchData2, string pBarCd, string pOtcNo,
                                                 string pKeyIn, string pAuthType, string pMonth, string pTrdAmt, string pSvcAmt, string pTaxAmt,
                                                 string pTaxFreeAmt, string pAuDate, string pAuNo, string pCanSel, string pCanType, string pMchCode,
                                                 string pPEM, string pTrid, string pCardBin, string pAuUniNo);

        /// <summary>
        /// Takes no reply buffer; its int result is the only thing it returns to the caller.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SetMchData(string pAuData);

        /// <summary>
        /// Sends a key and value pair as two ANSI strings. Nothing here keeps or checks the pairs
        /// on the managed side.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SetEtcData(string pKey, string pValue);

        /// <summary>
        /// The three message strings are passed through unchanged, and any reply is written into
        /// pResBuf.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int BarCodeRequest(byte[] pResBuf, string Msg1, string Msg2, string Msg3);

        /// <summary>
        /// Here the reply buffer is named pResAppr, as in the calls that follow, but it still comes
        /// first and is allocated by the caller.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int Bin2Request(byte[] pResAppr, string pMchData, string pCardNo);

        /// <summary>
        /// Takes a single prebuilt request string instead of separate fields, so the caller must
        /// format the whole request text itself.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int Execute(byte[] pResAppr, string pReqAppr);

        /// <summary>
        /// Here pAuNo precedes pAuDate, and card-type and carrier strings come after the amount.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int MemberShipRequest(byte[] pResAppr, string pAuData, string pCardNo, string pTrdAmt, string pAuNo, string pAuDate, string pGoodCode, string pSvrCd, string pSigCd, string pMobOrgCd, string pCardType);

        /// <summary>
        /// pResLen is a byte buffer and pReqLen a string, so the lengths travel as text rather than
        /// as integers.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int PayRequest(byte[] pResAppr, byte[] pResLen, string pReqAppr, string pReqLen);

        /// <summary>
        /// Every identifying value, including pSftVer and pSerial, travels as an ANSI string, and
        /// any reply is written into the caller's pResAppr buffer.
        /// </summary>
        [DllImport(@"C:\Koces\KocesICPos\KocesICLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int DownLoadRequest(byte[] pResAppr, string pTermID, string pMchData, string pSftVer, string pSerial, string pBsnNo);
    }
}
