/*
 * Writes the detail lines of a KB firm-banking transfer request to kb_transfer_d, keyed by the
 * master's midx and a per-master seq. New rows start with a zero amount. On insert, seq is taken
 * from the row or generated when it is missing. Updates locate the row by both keys and never
 * change them, and deletes are never blocked by a validity check.
 */
using System;
using System.Data;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 상세
    /// </summary>
    class KbTransferDetTable : TableBase
    {
        // TABLE
        private const string TABLE_NAME = "kb_transfer_d";

        // KEY
        private const string MAST_KEY = "midx";
        /// <summary>
        /// Second half of the composite key. It is unique only within one midx.
        /// </summary>
        private const string DET_KEY = "seq";

        // 생성자 (TableName, KeyFieldName, IsIdentityKey)
        public KbTransferDetTable(Database _db) : base(_db, TABLE_NAME, MAST_KEY, true, DET_KEY, true)
        {
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // trans_amount starts at 0 so the numeric column never starts empty.
            DataRow dr = base.GetNewRow(_dtTable);

            // 자동입력
            dr["trans_amount"] = 0;

            return dr;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 상세 추가
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // 상세는 명시적 입력
            int nSeq = (_dtRow[DET_KEY] == DBNull.Value || (int)_dtRow[DET_KEY] <= 0) ?
                GetNewDtlSeq(_dtRow) : (int)_dtRow[DET_KEY];

            // The seq is chosen just above: a DBNull or a value ≤ 0 makes GetNewDtlSeq produce
            // one, while a value such as 3 is kept. The (int) cast unboxes, so the column must
            // hold an Int32. A result ≤ 0 stops the insert before any SQL runs.
            if (nSeq <= 0)
            {
                return false;
            }

            System.Text.StringBuilder sbQry = new System.Text.StringBuilder();

            string sQry;

            // The append order must match this column list. seq is written explicitly because it
            // is not generated by the database.
            sQry = "INSERT INTO kb_transfer_d (midx, seq, payment_id, ccode, trans_bankcd, trans_acct_nb, trans_amount, rtn_code, rtn_msg, errcd) VALUES (";
            m_db.InsertAppendN(sbQry, _dtRow[MAST_KEY]);
            m_db.InsertAppendN(sbQry, nSeq);
            m_db.InsertAppendN(sbQry, _dtRow["payment_id"]);
            m_db.InsertAppendN(sbQry, _dtRow["ccode"]);
            m_db.InsertAppendA(sbQry, _dtRow["trans_bankcd"]);
            m_db.InsertAppendA(sbQry, _dtRow["trans_acct_nb"]);
            m_db.InsertAppendN(sbQry, _dtRow["trans_amount"]);
            m_db.InsertAppendA(sbQry, _dtRow["rtn_code"]);
            m_db.InsertAppendA(sbQry, _dtRow["rtn_msg"]);
            m_db.InsertAppendA(sbQry, _dtRow["errcd"]);
            sbQry.Append(")");
            sQry += sbQry.ToString();

            // DB insert 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                // On failure the row's seq is left unchanged, because the chosen number is stored
                // into the row only after the insert succeeds.
                return false;
            }

            // 순번 자동입력
            _dtRow[DET_KEY] = nSeq;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 상세 수정
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            System.Text.StringBuilder sbQry = new System.Text.StringBuilder();

            string sQry;
            // midx and seq are left out of SET on purpose: they identify the row and cannot be
            // changed here.
            sQry = "UPDATE kb_transfer_d SET ";
            // 연결키는 수정 불가
            m_db.UpdateAppendN(sbQry, _dtRow, "payment_id");
            m_db.UpdateAppendN(sbQry, _dtRow, "ccode");
            m_db.UpdateAppendA(sbQry, _dtRow, "trans_bankcd");
            m_db.UpdateAppendA(sbQry, _dtRow, "trans_acct_nb");
            m_db.UpdateAppendN(sbQry, _dtRow, "trans_amount");
            m_db.UpdateAppendA(sbQry, _dtRow, "rtn_code");
            m_db.UpdateAppendA(sbQry, _dtRow, "rtn_msg");
            m_db.UpdateAppendA(sbQry, _dtRow, "errcd");
            // Both keys are quoted in the WHERE clause. If no row matches, ExecuteNonQuery reports
            // zero and false is returned.
            sbQry.AppendFormat(" WHERE {0}='{1}' AND {2}='{3}'", 
                MAST_KEY, _dtRow[MAST_KEY],
                DET_KEY, _dtRow[DET_KEY]);
            sQry += sbQry.ToString();

            // DB update 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 상세 삭제
        /// </summary>
        /// <param name="_mastCode"></param>
        /// <param name="_detSeq"></param>
        /// <returns></returns>
        public override bool DeleteRow(
            string _mastCode, string _detSeq,
            bool _isCheckedValidity = false)
        {
            // 삭제제한 처리
            if (!_isCheckedValidity && !this.IsValidDelete(_mastCode, _detSeq))
            {
                return false;
            }

            // DB 처리
            if (m_db.ExecuteDeleteN(this.TableName,
                    this.KeyField, _mastCode, this.KeyField2, _detSeq) <= 0)
            {
                // The delete targets exactly one line, using both key fields; failure shows the
                // generic message.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 상세 입력값 검증처리
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The inherited checks are not called here. Only these four fields are required, and
            // the first missing one stops validation.
            if (!this.IsValidCaseRequired("ERP연동키", MAST_KEY, _dtRow))
            {
                return false;
            }

            if (!this.IsValidCaseRequired("거래처코드", "ccode", _dtRow))
            {
                return false;
            }

            if (!this.IsValidCaseRequired("입금은행코드", "trans_bankcd", _dtRow))
            {
                return false;
            }

            if (!this.IsValidCaseRequired("입금계좌번호", "trans_acct_nb", _dtRow))
            {
                return false;
            }

            return true;    // OK
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 상세 삭제제한 조건처리
        /// </summary>
        /// <param name="_mastCode"></param>
        /// <param name="_detCode"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _mastCode, string _detCode = null)
        {
            // Always allows deletion, so DeleteRow depends only on the database result.
            return true;
        }
    }
}
