using System;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// POS 모니터링 수집: 결제 처리 하나의 시작(Proc_Init), 처리 중인 자료 번호(Proc_Updatekey), 끝(Proc_End).
    /// Written from its callers (the POS payment, refund and cash-receipt windows, each gated by the option
    /// "POS모니터링수집"). No file shows a table for it, so each step is written to the program's log as the
    /// screen-access log is (Database.MsgLogWrite, "#[POS]"), and the open process is kept so that Proc_End
    /// closes the one Proc_Init opened, with its elapsed time.
    /// </summary>
    public static class ModPosProc
    {
        private static bool m_bOpen = false;
        private static int m_iKey = 0;
        private static int m_iProcType = 0;
        private static int m_iKeyKind = 0;
        private static DateTime m_dtStart;

        /// <summary>
        /// 거래 시작. _iKey: 매출 번호(sale_m.midx) 또는 미수 입금이면 거래처 코드; _iProcType: 처리 구분 (호출부: 0 결제, 1 반품/취소, 2 복합결제);
        /// _iKeyKind: 키 구분 (1 거래처/입금 기준).
        /// </summary>
        public static void Proc_Init(int _iKey, int _iProcType = 0, int _iKeyKind = 0)
        {
            if (m_bOpen)
                Proc_End();

            m_bOpen = true;
            m_iKey = _iKey;
            m_iProcType = _iProcType;
            m_iKeyKind = _iKeyKind;
            m_dtStart = DateTime.Now;
            GVar.Db.MsgLogWrite(string.Format("#[POS] START key={0} type={1} kind={2}", _iKey, _iProcType, _iKeyKind));
        }

        /// <summary>처리 중인 자료 번호 (호출부: 2 입금 nidx, 3 반품 매출 midx, 4 취소 입금 nidx)</summary>
        public static void Proc_Updatekey(int _iKey, int _iKeyType)
        {
            GVar.Db.MsgLogWrite(string.Format("#[POS] KEY key={0} keytype={1} (start key={2}{3})", _iKey, _iKeyType, m_iKey, m_bOpen ? "" : ", not started"));
        }

        /// <summary>거래 끝</summary>
        public static void Proc_End()
        {
            if (!m_bOpen)
                return;

            m_bOpen = false;
            GVar.Db.MsgLogWrite(string.Format("#[POS] END key={0} type={1} kind={2} elapsed={3:0.000}s", m_iKey, m_iProcType, m_iKeyKind, (DateTime.Now - m_dtStart).TotalSeconds));
        }
    }
}
