/*
 * Stores one set of Hanjin parcel connection details per row of hanjin_invoice_key: client id, API
 * and secret keys, contract number and an invoice number range with its current value. Each save
 * or delete first runs the matching check below, unless the caller passes _isCheckedValidity =
 * true to say it already ran it. After an insert, the generated code is copied into the DataRow
 * and the row is committed. Delete failures are reported to the user with a message box.
 */
using System.Linq;
using System.Text;
using System.Data;

using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 한진택배 연동Key
    /// </summary>
    class HanjinDeliveryKeyTable : TableBase
    {
        // TABLE
        private const string TABLE_NAME = "hanjin_invoice_key";

        // KEY
        private const string CODE_FIELD = "code";

        // 생성자 (TableName, KeyFieldName, IsIdentityKey)
        public HanjinDeliveryKeyTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// 한진택배 연동Key를 추가한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            // The key column code is left out because the database generates it. The append calls
            // must follow the same order as this column list.
            sQry = "INSERT INTO hanjin_invoice_key (ocode, client_id, api_key, secret_key, contract_no, start_no, end_no, current_no) VALUES (";
            m_db.InsertAppendN(sbQry, _dtRow["ocode"]);
            m_db.InsertAppendA(sbQry, _dtRow["client_id"]);
            m_db.InsertAppendA(sbQry, _dtRow["api_key"]);
            m_db.InsertAppendA(sbQry, _dtRow["secret_key"]);
            m_db.InsertAppendA(sbQry, _dtRow["contract_no"]);
            m_db.InsertAppendA(sbQry, _dtRow["start_no"]);
            m_db.InsertAppendA(sbQry, _dtRow["end_no"]);
            m_db.InsertAppendA(sbQry, _dtRow["current_no"]);
            sbQry.Append(")");
            sQry += sbQry.ToString();

            // DB insert 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                // On failure the row keeps its Added state and gets no key, so the caller can try
                // again.
                return false;
            }

            // 자동생성 코드>> 데이터셋에 반영
            int nCode = m_db.GetLastInsertID();
            // The generated id is fetched right after the insert and stored in the row.
            // AcceptChanges then marks the row Unchanged, so a later save does not treat it as new
            // again.
            _dtRow[this.KeyField] = nCode;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 한진택배 연동Key을 수정한다.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            sQry = "UPDATE hanjin_invoice_key SET ";

            // Every editable column is rewritten from the row's current values; the key is used
            // only in the WHERE clause.
            m_db.UpdateAppendN(sbQry, _dtRow, "ocode");
            m_db.UpdateAppendA(sbQry, _dtRow, "client_id");
            m_db.UpdateAppendA(sbQry, _dtRow, "api_key");
            m_db.UpdateAppendA(sbQry, _dtRow, "secret_key");
            m_db.UpdateAppendA(sbQry, _dtRow, "contract_no");
            m_db.UpdateAppendA(sbQry, _dtRow, "start_no");
            m_db.UpdateAppendA(sbQry, _dtRow, "end_no");
            m_db.UpdateAppendA(sbQry, _dtRow, "current_no");
            // The key value is placed without quotes. If the statement affects no rows, the method
            // returns false.
            sbQry.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);
            sQry += sbQry.ToString();

            // DB update 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 한진택배 연동Key을 삭제한다.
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
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code) <= 0)
            {
                // A failed delete shows the generic delete-failure message and returns false.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
   
            return true;
        }

        /// <summary>
        /// 입력값 검증처리
        /// </summary>
        /// <param name="_saveMode"></param>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // 기본 필수 체크
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                // The inherited checks run first; the length checks below run only if those pass.
                return false;
            }

            // MAX LENGTH 체크
            if (!this.IsValidCaseMaxLength("한진택배 Client ID", "client_id", _dtRow, 50))
            {
                return false;
            }

            if (!this.IsValidCaseMaxLength("한진택배 API Key", "api_key", _dtRow, 300))
            {
                return false;
            }

            if (!this.IsValidCaseMaxLength("한진택배 시크릿Key", "secret_key", _dtRow, 50))
            {
                return false;
            }

            if (!this.IsValidCaseMaxLength("한진택배 계약번호", "contract_no", _dtRow, 50))
            {
                return false;
            }

            if (!this.IsValidCaseMaxLength("한진택배 송장대역[시작]", "start_no", _dtRow, 11))
            {
                return false;
            }

            if (!this.IsValidCaseMaxLength("한진택배 송장대역[종료]", "end_no", _dtRow, 11))
            {
                return false;
            }

            return true;    // OK
        }

        /// <summary>
        /// 삭제제한 조건처리
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // 기본 참조테이블 검색
            if (!base.IsValidDelete(_code))
            {
                // Only the inherited reference check decides whether a row may be deleted.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 마스터 레코드 추가
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // The new row gets no defaults beyond those the inherited method sets.
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }
    }
}
