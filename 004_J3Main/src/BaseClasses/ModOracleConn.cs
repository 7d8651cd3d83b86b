using System;
using System.Data;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// CJ택배 EDI 오라클 DB(OPENDBT) 연동. Outside-service stand-in: CJ's Oracle server is an outside
    /// service (and no Oracle client is served for net48 here), so it cannot be connected: opening fails,
    /// every waybill check answers "cannot connect" (the caller keeps that text on the row and issues no
    /// number), and nothing is saved.
    /// </summary>
    public static class ModOracleConn
    {
        /// <summary>연결할 수 없을 때의 안내</summary>
        public const string NOT_CONNECTED = "CJ택배 EDI 서버(OPENDBT)에 연결할 수 없습니다.";

        private static bool m_bOpened = false;

        /// <summary>OPENDBT 연결: 연결할 수 없다.</summary>
        public static bool OpenDb_OPENDBT()
        {
            m_bOpened = false;
            return m_bOpened;
        }

        /// <summary>OPENDBT 연결 닫기</summary>
        public static void CloseDb_OPENDBT()
        {
            m_bOpened = false;
        }

        /// <summary>이미 접수된 송장인지 확인: 빈 글이면 새로 접수할 수 있다; 연결이 없으니 그 안내를 돌려준다.</summary>
        public static string CheckCjinvc_No(DataRow _nRow)
        {
            return m_bOpened ? string.Empty : NOT_CONNECTED;
        }

        /// <summary>송장 접수 자료 저장: 연결이 없으니 저장하지 못한다.</summary>
        public static bool SaveCjRcpt(DataRow _nRow)
        {
            return m_bOpened;
        }

        /// <summary>송장번호를 쓸 수 있는지 (CJ 쪽에서 아직 채번되지 않았는지): 연결이 없으니 확인할 수 없다.</summary>
        public static bool GetInvcUseYn(string _sInvcNo)
        {
            throw new InvalidOperationException(NOT_CONNECTED);
        }
    }
}
