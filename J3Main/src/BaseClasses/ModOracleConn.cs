using System;
using System.Data;
using System.Text;

using MjLib;
using Oracle.ManagedDataAccess.Client;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// CJ택배 EDI 오라클 DB(OPENDBT) 연동: 송장 접수 자료를 CJ의 접수 테이블에 넣고, 같은 고객ID(CUST_ID)와
    /// 고객사용번호(CUST_USE_NO)로 이미 접수된 건과 CJ 쪽에서 이미 쓰인 송장번호를 확인한다. Written from its callers
    /// (AllalorOrderPickingConFirmManageUC.Edi_Cj_Print, ModGodo5.Getinvc_No) as its siblings ModTrieBankConn and
    /// ModMesLinkConn; the first commit has no file of it. The connection comes from the options CJ택배EDI서버 (the
    /// Oracle data source, host:port/service), CJ택배EDIID and CJ택배EDIPASS (encrypted as the siblings' passwords).
    /// Oracle.ManagedDataAccess is not served for net48: stubs/Oracle stands in for it and reaches no server.
    /// </summary>
    public static class ModOracleConn
    {
        /// <summary>CJ가 고객사에 여는 송장 접수 테이블</summary>
        private const string RCPT_TABLE = "V_RCPT_010";

        /// <summary>연결되어 있지 않을 때의 안내</summary>
        public const string NOT_CONNECTED = "CJ택배 EDI 서버(OPENDBT)에 연결되어 있지 않습니다.";

        private static OracleConnection m_conn = null;
        /// <summary>연결하지 못한 까닭 (연결되어 있으면 빈 글)</summary>
        private static string m_sLastErr = NOT_CONNECTED;

        /// <summary>OPENDBT 연결: 실패하면 false, 그 까닭은 CheckCjinvc_No가 돌려준다.</summary>
        public static bool OpenDb_OPENDBT()
        {
            CloseDb_OPENDBT();

            string sServer = GVar.ConfigDB.GetValue("CJ택배EDI서버", "");
            string sDbUser = GVar.ConfigDB.GetValue("CJ택배EDIID", "");
            string sDbPassword = GVar.ConfigDB.GetValue("CJ택배EDIPASS", "");

            if (sServer == "" || sDbUser == "" || sDbPassword == "")
            {
                m_sLastErr = "CJ택배 EDI DB접속정보를 가져오지 못하였습니다.";
                return false;
            }

            try
            {
                m_conn = new OracleConnection("Data Source=" + sServer + ";User Id=" + sDbUser + ";Password=" + Crypto.DecryptAES128(sDbPassword, GVar.CRYPT_KEY) + ";");
                m_conn.Open();
            }
            catch (Exception ex)
            {
                CloseDb_OPENDBT();
                m_sLastErr = "CJ택배 EDI DB접속에 실패하였습니다. " + ex.Message;
                return false;
            }

            m_sLastErr = string.Empty;
            return true;
        }

        /// <summary>OPENDBT 연결 닫기</summary>
        public static void CloseDb_OPENDBT()
        {
            if (m_conn != null)
            {
                m_conn.Dispose();
                m_conn = null;
            }
            m_sLastErr = NOT_CONNECTED;
        }

        /// <summary>
        /// 같은 고객ID·고객사용번호로 이미 접수된 건이면 그 송장번호, 아니면 빈 글 (새로 접수할 수 있다).
        /// 연결이 없거나 확인하지 못하면 그 까닭을 돌려준다.
        /// </summary>
        public static string CheckCjinvc_No(DataRow _nRow)
        {
            if (m_conn == null)
                return m_sLastErr;

            try
            {
                using (OracleCommand cmd = new OracleCommand("SELECT INVC_NO FROM " + RCPT_TABLE + " WHERE CUST_ID = :CUST_ID AND CUST_USE_NO = :CUST_USE_NO", m_conn))
                {
                    cmd.BindByName = true;
                    cmd.Parameters.Add("CUST_ID", _nRow["CUST_ID"].ToString());
                    cmd.Parameters.Add("CUST_USE_NO", _nRow["CUST_USE_NO"].ToString());
                    return Convert.ToString(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>송장 접수 자료 저장: 행의 대문자 열(CJ 접수 양식, ModGodo5.GetGodo5CjDeliveryEmptyTable)을 한 행으로 넣는다.</summary>
        public static bool SaveCjRcpt(DataRow _nRow)
        {
            if (m_conn == null)
                return false;

            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            foreach (DataColumn col in _nRow.Table.Columns)
            {
                if (col.ColumnName != col.ColumnName.ToUpperInvariant())
                    continue;
                sbFields.Append(sbFields.Length > 0 ? ", " : "").Append(col.ColumnName);
                sbValues.Append(sbValues.Length > 0 ? ", :" : ":").Append(col.ColumnName);
            }

            try
            {
                using (OracleCommand cmd = new OracleCommand("INSERT INTO " + RCPT_TABLE + " (" + sbFields + ") VALUES (" + sbValues + ")", m_conn))
                {
                    cmd.BindByName = true;
                    foreach (DataColumn col in _nRow.Table.Columns)
                    {
                        if (col.ColumnName == col.ColumnName.ToUpperInvariant())
                            cmd.Parameters.Add(col.ColumnName, _nRow[col]);
                    }
                    return cmd.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>송장번호를 쓸 수 있는지: CJ 접수 테이블에 아직 없는 번호면 true. 연결이 없으면 던진다 (채번을 멈춘다).</summary>
        public static bool GetInvcUseYn(string _sInvcNo)
        {
            if (m_conn == null)
                throw new InvalidOperationException(m_sLastErr);

            using (OracleCommand cmd = new OracleCommand("SELECT COUNT(*) FROM " + RCPT_TABLE + " WHERE INVC_NO = :INVC_NO", m_conn))
            {
                cmd.BindByName = true;
                cmd.Parameters.Add("INVC_NO", _sInvcNo);
                return Convert.ToInt32(cmd.ExecuteScalar()) == 0;
            }
        }
    }
}
