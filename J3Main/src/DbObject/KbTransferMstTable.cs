/*
 * Writes the master record of a KB firm-banking transfer request to kb_transfer_m, keyed by a
 * generated midx that the detail table uses as its link. New rows are given a creation time and
 * creator 0. On insert the database's NOW() is stored, and the generated midx is written back into
 * the DataRow before the row is committed. Updates leave the creation columns untouched, and
 * deletes go by midx after the inherited delete check.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 마스터
    /// </summary>
    class KbTransferMstTable : TableBase
    {
        // TABLE
        private const string TABLE_NAME = "kb_transfer_m";

        // KEY
        private const string KEY_FIELD = "midx";

        // 생성자 (TableName, KeyFieldName, IsIdentityKey)
        public KbTransferMstTable(Database _db)
            : base(_db, TABLE_NAME, KEY_FIELD, true)
        {
        }

        /// <summary>
        /// 마스터 레코드 추가
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // data_created is filled here only for the DataRow itself; the insert stores NOW()
            // instead, so the two times can differ slightly.
            DataRow dr = base.GetNewRow(_dtTable);

            // 등록일자
            dr["data_created"] = DateTime.Now;
            dr["data_creator"] = 0;     // 시스템 첫 등록자 NONE

            return dr;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 마스터 추가
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            System.Text.StringBuilder sbQry = new System.Text.StringBuilder();

            string sQry;
            // The append order must match this column list; midx is left out because it is
            // generated.
            sQry = "INSERT INTO kb_transfer_m (ocode, dealdate, bankbook_code, api_tran_cd, erpregno, rtn_code, rtn_msg, data_created, data_creator) VALUES (";
            m_db.InsertAppendN(sbQry, _dtRow["ocode"]);
            m_db.InsertAppendD(sbQry, _dtRow["dealdate"]);
            m_db.InsertAppendA(sbQry, _dtRow["bankbook_code"]);
            m_db.InsertAppendA(sbQry, _dtRow["api_tran_cd"]);
            m_db.InsertAppendA(sbQry, _dtRow["erpregno"]);
            m_db.InsertAppendA(sbQry, _dtRow["rtn_code"]);
            m_db.InsertAppendA(sbQry, _dtRow["rtn_msg"]);
            m_db.InsertAppendN(sbQry, "NOW()");     // 등록일자
            m_db.InsertAppendN(sbQry, _dtRow["data_creator"]);   // 등록자
            sbQry.Append(")");
            sQry += sbQry.ToString();

            // DB insert 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // 자동생성 코드>> 데이터셋에 반영
            int nCode = m_db.GetLastInsertID();
            // The new midx is stored in the row and AcceptChanges marks it Unchanged, so it can
            // now serve as the link for detail rows.
            _dtRow[this.KeyField] = nCode;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 마스터 수정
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
            // The creation columns are not part of this statement, so they keep their original
            // values.
            sQry = "UPDATE kb_transfer_m SET ";
            m_db.UpdateAppendN(sbQry, _dtRow, "ocode");
            m_db.UpdateAppendD(sbQry, _dtRow, "dealdate");
            m_db.UpdateAppendA(sbQry, _dtRow, "bankbook_code");
            m_db.UpdateAppendA(sbQry, _dtRow, "api_tran_cd");
            m_db.UpdateAppendA(sbQry, _dtRow, "erpregno");
            m_db.UpdateAppendA(sbQry, _dtRow, "rtn_code");
            m_db.UpdateAppendA(sbQry, _dtRow, "rtn_msg");
            // The key is quoted here, and false is returned when no row matches.
            sbQry.AppendFormat(" WHERE {0}='{1}'", KEY_FIELD, _dtRow[KEY_FIELD]);
            sQry += sbQry.ToString();

            // DB update 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 마스터 삭제
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 삭제제한 처리
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }

            // DB 처리
            if (m_db.ExecuteDeleteA(TABLE_NAME, KEY_FIELD, _code) <= 0)
            {
                // Shows the generic delete-failure message; the check above is the inherited
                // IsValidDelete.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 펌뱅킹 이체 상환 요청 마스터 입력값 검증처리
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The checks run in order (ocode, dealdate, api_tran_cd) and stop at the first missing
            // field; the inherited checks are not called.
            if (!this.IsValidCaseRequired("사업장코드", "ocode", _dtRow))
            {
                return false;
            }
            else if (!this.IsValidCaseRequired("요청일자", "dealdate", _dtRow))
            {
                return false;
            }
            else if (!this.IsValidCaseRequired("거래코드구분", "api_tran_cd", _dtRow))
            {
                return false;
            }

            return true;    // OK
        }
    }
}
